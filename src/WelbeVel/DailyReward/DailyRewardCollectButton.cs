/*
 * Drives one reward tile in the daily reward menu. Setstate is the entry point: it switches which
 * of the close, open and done objects is active and plays the matching Animator clip. For UnLocked
 * it plays the locked clip first and then Unlock after UnlockDelay seconds through a DOTween call.
 * It also staggers the clip by ButtonIndex and shows the claim button or cross. Clicks on the
 * buttons registered in OnEnable reach OnClick only while the tile is UnLocked, after a glow fade
 * and a Claim trigger. The Set* methods fill the texts and icons.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using WelbeVel.UI;


namespace WelbeVel.DailyReward
{
    public class DailyRewardCollectButton : MonoBehaviour
    {
        [Header("No Animation")]
        public GameObject close;
        public GameObject open;
        public GameObject done;

        [Header("Text")]
        public Text CollectedText;
        public Text ItemNameText;
        public Text ItemAmountText;
        public Text DayText;

        [Header("Image")]
        public Image BlackAndWhiteOverlay;
        public Image LockImage;
        public Image Glow;
        public Image[] Icons;
        public Image Cross;

        [Header("Button")]
        public UIButton[] Buttons;
        public GameObject ClaimButton;

        [Header("Animtion")]
        public Animator Animator;
        /// <summary>
        /// Invoked by OnButtonClick; DailyRewardsUI.SetupButton adds a handler that claims this
        /// tile's reward.
        /// </summary>
        public Action OnClick;

        /// <summary>
        /// Seconds before the Unlock clip plays in the UnLocked state; DailyRewardsUI sets it to
        /// 0.8 × the tile's place among uncollected rewards.
        /// </summary>
        public float UnlockDelay { get; set; }

        public RewardState CurrentState
        {
            get { return _currentState; }
        }

        /// <summary>
        /// Index in DailyRewardsUI's button array, also used to stagger the Animator through
        /// AnimOffset.
        /// </summary>
        public int ButtonIndex { get; set; }

        /// <summary>
        /// Backing value for CurrentState; reset to None in OnDisable.
        /// </summary>
        public RewardState _currentState;
        protected Tween _animTween;
        protected Tween _glowTween;

        /// <summary>
        /// True only when all three state objects are assigned; Close, Open and Done change nothing
        /// otherwise.
        /// </summary>
        private bool Check()
        {
            if (close == null || open == null || done == null)
            {
                return false;
            }
            else
            {
                return true;
            }
        }


        /// <summary>
        /// None matches no case, so the active state objects stay as they are.
        /// </summary>
        private void Change(RewardState state)
        {
            switch (state)
            {
                case RewardState.Locked:
                    Close();
                    break;
                case RewardState.UnLocked:
                    Open();
                    break;
                case RewardState.Collected:
                    Done();
                    break;
            }
        }

        private void Close()
        {
            if (!Check())
            {
                return;
            }

            close.SetActive(true);
            open.SetActive(false);
            done.SetActive(false);
        }

        private void Open()
        {
            if (!Check())
            {
                return;
            }

            close.SetActive(false);
            open.SetActive(true);
            done.SetActive(false);
        }

        private void Done()
        {
            if (!Check())
            {
                return;
            }

            close.SetActive(false);
            open.SetActive(false);
            done.SetActive(true);
        }


        protected virtual void OnEnable()
        {
            if (Glow != null)
            {
                Glow.gameObject.SetActive(false);
            }

            foreach (UIButton button in Buttons)
            {
                if (button != null)
                {
                    // Paired with the removal in OnDisable, so each enable adds one listener;
                    // without the removal, a click after several enable cycles would run
                    // OnButtonClick several times.
                    button.onClick.AddListener(OnButtonClick);
                }
            }
        }

        protected virtual void OnDisable()
        {
            foreach (UIButton button in Buttons)
            {
                if (button != null)
                {
                    button.onClick.RemoveListener(OnButtonClick);
                }
            }

            // Clearing the state means the next Setstate after re-enabling is not skipped by its
            // same-state check, so the clip plays again.
            _currentState = RewardState.None;
        }

        public void Setstate(RewardState state)
        {
            // Setting the same state again would restart its clip, so it is ignored.
            if (_currentState == state)
            {
                return;
            }

            Change(state);

            // Kills a pending Unlock call so it cannot play over the clip of the new state.
            if (_animTween != null)
            {
                _animTween.Kill();
            }

            Animator.StopPlayback();

            switch (state)
            {
                case RewardState.Locked:
                    Animator.Play("LockedButtonAnim", -1, 0);
                    break;
                case RewardState.UnLocked:
                    Animator.Play("LockedButtonAnim", -1, 0);
                    // SetUpdate(true) runs the delay on unscaled time, so it still fires while
                    // Time.timeScale is 0.
                    _animTween = DOVirtual.DelayedCall(UnlockDelay, () => { Animator.Play("Unlock", -1, 0); }).SetUpdate(true);
                    break;
                case RewardState.Collected:
                    Animator.Play("CollectedButtonAnim", -1, 0);
                    break;
            }

            // Staggers the tiles by 0.2 per index, e.g. 0.6 for ButtonIndex 3.
            Animator.SetFloat("AnimOffset", ButtonIndex * 0.2f);

            if(ClaimButton != null)
            {
                ClaimButton.SetActive(state == RewardState.UnLocked);
            }

            if (Cross != null)
            {
                Cross.gameObject.SetActive(state == RewardState.Collected);
            }

            _currentState = state;
        }

        /// <summary>
        /// Fades the glow alpha from 0 to 0.7 in 0.1 s, then back to 0 over 0.75 s, and hides it;
        /// killing the earlier tween lets a new call restart the sequence.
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
            _glowTween = Glow.DOFade(0.7f, 0.1f).SetUpdate(true).OnComplete(() =>
            {
                _glowTween = Glow.DOFade(0, 0.75f).SetUpdate(true).OnComplete(() =>
                {
                    Glow.gameObject.SetActive(false);
                });
            });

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

        public void SetIcon(Sprite icon, float scale = 1)
        {
            foreach (Image image in Icons)
            {
                if (image != null)
                {
                    Debug.Log("logo name: " + icon.name);
                    // icon must not be null when Icons holds any image, since its name is read for
                    // the log line before the sprite is set.
                    image.sprite = icon;
                }
            }
        }

        public void SetDay(int value)
        {
            if (DayText != null)
            {
                // Shows the localized day term, a space and the number, e.g. the term followed by
                // " 3".
                DayText.text =I2.Loc.ScriptLocalization.Get("Daily Rewards/Day Button") +" "+ value;
            }
        }

        protected void OnButtonClick()
        {
            // Clicks do nothing unless the tile is UnLocked and a handler is set; the glow and
            // Claim trigger run before the handler.
            if (CurrentState == RewardState.UnLocked && OnClick != null)
            {
                PlayGlowEffect();
                Animator.SetTrigger("Claim");
                OnClick();
            }
        }      
    }
}
