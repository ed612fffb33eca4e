/*
 * Drives a treasure button that swaps between active and inactive sprite sets, shows elapsed time
 * as an image fill, and can play a one-time pulse effect. Clicks reach OnClick only while the
 * button is active.
 */
using System;
using DG.Tweening;
using WelbeVel.Audio;
using WelbeVel.Hub;
using WelbeVel.UI;
using UnityEngine;
using UnityEngine.UI;

namespace WelbeVel.Hub
{
	[RequireComponent(typeof(UIButton))]
	public class GemMineTreasureButton : MonoBehaviour
	{
		[Header("Button")]
		public UIButton UIButton;

		[Header("Image")]
		public Image BackGroundImage;
		public Image TreasureImage;
		public Image TimeImage;
		public Image PulseImage;

		[Header("Sprite")]
		public TreasureInfo Active;
		public TreasureInfo InActive;

		[Header("Audio")]
		public AudioClip PulseSound;

		public bool IsActive { get; protected set; }
		public bool Pulsed { get; set; }

		protected virtual void OnEnable()
		{
			UIButton.onClick.AddListener(OnButtonClick);

			if (PulseImage != null)
				PulseImage.gameObject.SetActive(false);
		}
		protected virtual void OnDisable()
		{
			UIButton.onClick.RemoveListener(OnButtonClick);
		}
		public void SetActive(bool value)
		{
			if (value)
				SetTreasureInfo(Active);
			else
			{
				SetTreasureInfo(InActive);
				// The inactive state clears the timer fill so a stale value is not left showing.
				TimeImage.fillAmount = 0;
			}
			IsActive = value;
		}
		public void SetTime(float value)
		{
			TimeImage.fillAmount = value;
		}
		public void DoPulse(float delay)
		{
			// Pulsed latches the effect, so later calls do nothing until a caller sets it back to
			// false.
			if (Pulsed) return;

			if (PulseImage != null)
			{
				PulseImage.gameObject.SetActive(true);
				// The sound and the fade wait for the scale tween to start, so both honour the
				// delay; SetUpdate(true) keeps the tweens running when the time scale is zero.
				PulseImage.transform.DOScale(2.0f, 1f).SetUpdate(true).SetDelay(delay).OnStart(() =>
				{
					AudioManager.Instance.PlayOneShot(PulseSound, 1f, SoundType.UI, 1f);
					PulseImage.DOFade(0f, 1f).SetUpdate(true);
				});
			}
			Pulsed = true;
		}

		protected void SetTreasureInfo(TreasureInfo info)
		{
			if (BackGroundImage != null)
				BackGroundImage.sprite = info.BackGroundSprite;

			if (TreasureImage != null)
				TreasureImage.sprite = info.TreasureSprite;
		}
		protected virtual void OnButtonClick()
		{
			if (IsActive)
				OnClick?.Invoke();
		}

		[Serializable]
		public class TreasureInfo
		{
			public Sprite BackGroundSprite;
			public Sprite TreasureSprite;
		}

		public Action OnClick;
	}
}
