/*
 * Drives one reward slot in the gem mine panel. Setstate switches which child texts, icons and
 * overlays are visible for the locked, unlocked and collected states, and the Set methods fill in
 * the gem cost, gold, item name, amount and icon. The UI button is wired on enable and unwired on
 * disable. A click is passed to the OnClick delegate only while the slot is unlocked, after a
 * short glow. Every setter skips an unassigned target, and the glow animation runs on unscaled
 * time.
 */
using System;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using WelbeVel.IAP.UI;

namespace WelbeVel.GemMine
{
    public class GemMineCollectButton : MonoBehaviour
    {
        #region Button Field
        [Header("Text")]
        public Text CollectText;
        public Text CollectedText;
        public Text GemAmountText;
        public Text ItemNameText;
        public Text ItemAmountText;
        public Text GoldAmountText;

        [Header("Image")]
        public Image BlackAndWhiteOverlay;
        public Image LockImage;
        public Image GemIcon;
        public Image Icon;
        public Image Glow;

        [Header("Button")]
        public UI.UIButton Button;

        protected Tween _animTween;
        protected Tween _glowTween;
        #endregion

        [Header("Animtion")]
        public Animator Animator;

        public float UnlockDelay { get; set; }
        /// <summary>
        /// Last state given to Setstate; OnButtonClick reads it to decide whether a tap counts.
        /// </summary>
        public RewardState CurrentState { get; protected set; }
        /// <summary>
        /// Invoked by OnButtonClick, so the owner subscribes here rather than on Button directly.
        /// </summary>
        public Action OnClick;
        public int ButtonIndex { get; set; }

        #region Fucntion
        /// <summary>
        /// Hides the glow so a re-enabled slot starts without a leftover highlight, then subscribes
        /// the click handler; OnDisable removes it again, so enable/disable cycles never stack
        /// duplicate listeners.
        /// </summary>
        protected virtual void OnEnable()
        {
            if (Glow != null)
            {
                Glow.gameObject.SetActive(false);
            }

            if (Button != null)
            {
                Button.onClick.AddListener(OnButtonClick);
            }
        }
        protected virtual void OnDisable()
        {
            if (Button != null)
            {
                Button.onClick.RemoveListener(OnButtonClick);
            }
        }
        /// <summary>
        /// Applies the visuals first, then records the state; a value outside the three handled
        /// cases changes no visuals but is still stored.
        /// </summary>
        public void Setstate(RewardState state)
        {
            switch (state)
            {
                case RewardState.Locked:
                    stateLocked();
                    break;
                case RewardState.UnLocked:
                    stateUnlocked();
                    break;
                case RewardState.Collected:
                    stateCollected();
                    break;
                default:
                    break;
            }
            CurrentState = state;
        }

        /// <summary>
        /// Locked shows the collect text, lock, grayscale overlay and gem cost icon, and hides the
        /// item name, collected text and glow.
        /// </summary>
        private void stateLocked()
        {
            setGameobjectState(CollectedText.gameObject, false);
            setGameobjectState(ItemNameText.gameObject, false);
            setGameobjectState(Glow.gameObject, false);
            setGameobjectState(CollectText.gameObject, true);
            setGameobjectState(Icon.gameObject, true);
            setGameobjectState(LockImage.gameObject, true);
            setGameobjectState(BlackAndWhiteOverlay.gameObject, true);
            setGameobjectState(GemIcon.gameObject, true);
        }
        private void stateUnlocked()
        {
            setGameobjectState(CollectedText.gameObject, false);
            setGameobjectState(ItemNameText.gameObject, true);
            setGameobjectState(Glow.gameObject, true);
            setGameobjectState(CollectText.gameObject, false);
            setGameobjectState(Icon.gameObject, true);
            setGameobjectState(LockImage.gameObject, false);
            setGameobjectState(BlackAndWhiteOverlay.gameObject, false);
            setGameobjectState(GemIcon.gameObject, false);




        }
        private void stateCollected()
        {
            setGameobjectState(CollectedText.gameObject, true);
            setGameobjectState(ItemNameText.gameObject, false);
            setGameobjectState(Glow.gameObject, true);
            setGameobjectState(CollectText.gameObject, false);
            setGameobjectState(Icon.gameObject, true);
            setGameobjectState(LockImage.gameObject, false);
            setGameobjectState(BlackAndWhiteOverlay.gameObject, false);
            setGameobjectState(GemIcon.gameObject, false);

        }
        /// <summary>
        /// Null-tolerant SetActive shared by the three state methods.
        /// </summary>
        void setGameobjectState(GameObject obj, bool state)
        {
            if (obj != null)
            {
                obj.SetActive(state);
            }
        }
        /// <summary>
        /// Fades the glow from transparent to alpha 0.7 in 0.1s, then chains a 0.75s fade to 0 that
        /// deactivates it. The chained tween replaces _glowTween, so a new call kills whichever
        /// stage is running. SetUpdate(true) puts it on unscaled time, so it plays while the time
        /// scale is zero.
        /// </summary>
        public void PlayGlowEffect()
        {
            if (Glow == null)
            {
                return;
            }

            if (_glowTween != null)
            {
                _glowTween.Kill();
            }

            Glow.gameObject.SetActive(true);
            Glow.color = new Color(1, 1, 1, 0);
            _glowTween = Glow.DOFade(0.7f, 0.1f).SetUpdate(true).OnComplete(() => { _glowTween = Glow.DOFade(0, 0.75f).OnComplete(() => Glow.gameObject.SetActive(false)).SetUpdate(true); });
        }

        public void SetGemAmount(int value)
        {
            if (GemAmountText != null)
            {
                GemAmountText.text = value.ToString();
            }
        }

        public void SetItemAmountText(string value)
        {
            if (ItemAmountText != null)
            {
                ItemAmountText.text = value;
            }
        }

        public void SetName(string value)
        {
            if (ItemNameText != null)
            {
                ItemNameText.text = value;
            }
        }

        public void SetIcon(Sprite icon)
        {
            if (Icon != null)
            {
                Icon.sprite = icon;
            }
            else
            {
                Debug.Log("<color=yellow>Logo == null ?= true</color>");
            }
        }

        public void SetGoldAmount(int value)
        {
            if (GoldAmountText != null)
            {
                // Prefixes a plus sign, so 25 shows as +25.
                GoldAmountText.text = "+" + value.ToString();
            }
        }

        /// <summary>
        /// Plays the glow before invoking OnClick; a locked or collected slot, or one with no
        /// subscriber, ignores the tap.
        /// </summary>
        protected void OnButtonClick()
        {
            if (CurrentState == RewardState.UnLocked && OnClick != null)
            {
                PlayGlowEffect();
                OnClick();
            }
        }
        #endregion
    }
}
