/*
 * Shows the localized next-reward label followed by collected gems over the gems required for the
 * next reward. Whenever the collected-gem count changes, it plays a grow-and-fade pulse on a copy
 * of the icon. While enabled it listens to GemMineCollectedGems updates and to language changes.
 */
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace WelbeVel.GemMine
{
    public class GemMineNextRewardUI : MonoBehaviour
    {
        public Text NextRewardText;
        public Image Icon;

        protected Image _icon;
        protected int _collectedGems;
        protected Tween[] _iconTween = new Tween[2];

        /// <summary>
        /// Clones Icon as its own child, hidden and reset to unit scale at the local origin, so the
        /// pulse animates the copy while the original stays put.
        /// </summary>
        protected void Awake()
        {
            if (Icon != null)
            {
                GameObject iconCopy = Instantiate(Icon.gameObject, Icon.transform);
                _icon = iconCopy.GetComponent<Image>();
                iconCopy.SetActive(false);
                iconCopy.transform.localScale = Vector3.one;
                iconCopy.transform.localPosition = Vector3.zero;
            }
        }

        protected virtual void OnEnable()
        {
            GemMineCollectedGems.OnCollectedGemsUpdate += UpdateUIFx;
            LocalizationManager.OnLocalizeEvent += UpdateUI;
            // Refreshes at once because updates raised while disabled were missed.
            UpdateUI();
        }
        protected virtual void OnDisable()
        {
            GemMineCollectedGems.OnCollectedGemsUpdate -= UpdateUIFx;
            LocalizationManager.OnLocalizeEvent -= UpdateUI;
        }

        protected virtual void UpdateUIFx()
        {
            if (_icon != null)
            {
                // Kills both running tweens so a rapid second update restarts the pulse from full
                // size and full opacity.
                foreach (var item in _iconTween)
                {
                    if (item != null)
                    {
                        item.Kill();
                    }
                }

                _icon.gameObject.SetActive(true);
                _icon.transform.localScale = Vector3.one;
                _icon.color = Color.white;
                _iconTween[0] = _icon.transform.DOScale(2f, 1f).SetUpdate(true);
                // Fades linearly over the same second as the 2x scale-up, then hides the copy.
                _iconTween[1] = _icon.DOFade(0, 1f).SetEase(Ease.Linear).SetUpdate(true).OnComplete(() =>
                {
                    _icon.gameObject.SetActive(false);
                });
            }


            UpdateUI();
        }

        protected virtual void UpdateUI()
        {
            if (NextRewardText == null)
            {
                return;
            }
            int collectedGems = GemMineCollectedGems.CollectedGems;
            // With 7 gems collected and 10 required, the text reads the localized label followed
            // by 7/10.
            NextRewardText.text = $"{ScriptLocalization.Get("GemMine/Next Reward")} {collectedGems}/{GemMineCollectedGems.GetNextRequiredGems(collectedGems)}";
        }
    }
}
