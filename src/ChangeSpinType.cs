/*
 * Switches a spin-the-wheel screen between a free daily wheel and a paid wheel, with a two-stage
 * flip animation and sliding buttons. OnChangeSpinType toggles CurrentMode, enables only the
 * matching wheel script, swaps the sign and labels, and slides the buy buttons in or out.
 * RotateWheel records which wheel is shown and which is hidden, then sets flags that Update
 * advances frame by frame: it turns the front wheel edge-on, swaps which object is active, and
 * turns the back wheel face-on. While a flip runs, the change button is disabled, and the spin
 * button is enabled only once the flip ends and the current wheel has spins left.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WelbeVel.UI;
using UnityEngine.UI;
using DG.Tweening;
using WelbeVel.SpinTheWheel;
using WelbeVel.Serialize;

using I2.Loc;
using WelbeVel.Analytics;

public class ChangeSpinType : MonoBehaviour
{

    [Header("Wheels")]
    public DailySpin FreeWheelScript;
    public GameObject FreeWheel;
    public PaidSpin IAPWheelScript;
    public GameObject IAPWheel;

    public List<GameObject> IAPBuyButtons = new List<GameObject>();

    /// <summary>
    /// Decides which wheel RotateWheel treats as front and which script OnChangeSpinType enables.
    /// </summary>
    private WheelMode CurrentMode;
    /// <summary>
    /// The flip is a small state machine run by Update: FlipWheel keeps it running, frontrotation
    /// and backrotation each start one tween, and nextRotation marks that the active objects have
    /// been swapped.
    /// </summary>
    private bool FlipWheel = false;
    private bool frontrotation = false;
    private bool backrotation = false;
    private bool nextRotation = false;
    /// <summary>
    /// False from the start of a flip until Update sees the back tween stop; the spin button
    /// follows it only while isSpinButtonInteracableUpdate is set.
    /// </summary>
    private bool isSpinButtonInteracable = true;
    private Tween front;
    private Tween back;
    private GameObject frontWheel;
    private GameObject backWheel;
    /// <summary>
    /// Set when a flip's front tween starts, so Update keeps checking the spin button until it can
    /// enable it.
    /// </summary>
    private bool isSpinButtonInteracableUpdate = false;
    string premiumSpins = "PREMIUM SPINS";
    string dailySpins = "DAILY SPINS";

    [Header("Buttons and Objects")]
    public UIButton BackBtn;
    public UIButton ChangeWheelBtn;
    public UIButton SpinBtn;
    public Image IAPBtnGlow;
    public GameObject FreeSpinBtn;
    public GameObject BuyIAPSpins;
    public Sprite DailySpinSign;
    public Sprite IAPSpinSign;
    public Image Sign;
    public Text IAPSpinBtnText;
    public Text ChangeWheelText;

    [Header("Tween Positions")]
    public Transform TweenStartPos;
    public Transform TweenEndPos;

    public void Awake()
    {
        premiumSpins = ScriptLocalization.Get("Daily Spins/Premium Spins");
        dailySpins = ScriptLocalization.Get("Daily Spins/Daily Spins");

        // Falls back to the built-in English labels when the localization lookup returns an empty
        // string.
        if (dailySpins == string.Empty)
        {
            dailySpins = "DAILY SPINS";
        }
        if (premiumSpins == string.Empty)
        {
            premiumSpins = "PREMIUM SPINS";
        }

        IAPSpinBtnText.text = dailySpins;
        // Gives the paid wheel the free wheel's spin curve, so both wheels slow down the same way.
        IAPWheelScript.SpinCurve = FreeWheelScript.SpinCurve;
        BackBtn.onClick.AddListener(ResetWheelOnExit);
        ChangeWheelBtn.onClick.AddListener(OnChangeWheelButtonClicked);
        Sign.sprite = DailySpinSign;

    }

    public void OnChangeSpinType(bool rotatewheel = true)
    {
        // RotateWheel must run before CurrentMode changes, because it picks the wheel still on
        // screen as the front wheel.
        if (rotatewheel)
        {
            RotateWheel();
        }

        if (CurrentMode == WheelMode.Free)
        {
            CurrentMode = WheelMode.IAP;

            FreeWheelScript.enabled = false;
            IAPWheelScript.enabled = true;
            Sign.sprite = IAPSpinSign;
            IAPSpinBtnText.text = premiumSpins;
            // ChangeWheelText always names the other wheel, which the change button will switch
            // to, while IAPSpinBtnText names the current one.
            ChangeWheelText.text = dailySpins;
            IAPBtnGlow.enabled = false;


            ShowExtraButtons(true);
            IAPWheelScript.ResetAllItemEffects();

		}

        else
        {
            CurrentMode = WheelMode.Free;

            FreeWheelScript.enabled = true;
            IAPWheelScript.enabled = false;
            Sign.sprite = DailySpinSign;
            IAPSpinBtnText.text = dailySpins;
            ChangeWheelText.text = premiumSpins;
            IAPBtnGlow.enabled = true;

            ShowExtraButtons(false);
            FreeWheelScript.ResetAllItemEffects();

            // With no animation, as on exit, the wheels and buttons are set to their final state
            // at once instead of waiting for the tweens and the Update flip.
            if (!rotatewheel)
            {
                IAPWheel.SetActive(false);
                FreeWheel.SetActive(true);
                // Clears any edge-on angle left by an interrupted flip, so the free wheel faces
                // forward.
                FreeWheel.transform.eulerAngles = Vector3.zero;

                for (int i = 0; i < IAPBuyButtons.Count; i++)
                {
                    // Moves each buy button to the hidden X position now; only X changes, Y and Z
                    // are kept.
                    IAPBuyButtons[i].transform.position = new Vector3(TweenStartPos.position.x, IAPBuyButtons[i].transform.position.y, IAPBuyButtons[i].transform.position.z);
                }
            }
        }
    }

    public void RotateWheel()
	{


        // Finishing any running tweens first lets a new flip start from settled rotations.
        if (front != null)
        {
            front.Complete();
        }
        if (back != null)
        {
            back.Complete();
        }

		if (CurrentMode == WheelMode.Free)
		{
			frontWheel = FreeWheel;
			backWheel = IAPWheel;
		}
		else if (CurrentMode == WheelMode.IAP)
		{
			frontWheel = IAPWheel;
			backWheel = FreeWheel;
		}


        // Turns the incoming wheel edge-on at -90 degrees on Y and keeps its Z spin angle, so it
        // is hidden until Update turns it back to 0.
        backWheel.transform.eulerAngles = new Vector3(0, -90f, backWheel.transform.eulerAngles.z);

        FlipWheel = true;
        frontrotation = true;
        backrotation = false;
        nextRotation = false;
        ChangeWheelBtn.Interactable = false;
        isSpinButtonInteracable = false;


    }

    /// <summary>
    /// Both branches slide the free-spin button with a 1.5 s tween that ignores time scale: it
    /// moves out to the start X when the paid buttons show, and back to the end X when they hide.
    /// </summary>
    public void ShowExtraButtons(bool ShowIAPButtons)
    {
        if (ShowIAPButtons)
        {
            FreeSpinBtn.transform.DOMoveX(TweenStartPos.position.x, 1.5f).SetUpdate(true);
            StartCoroutine(MoveIAPButtons(ShowIAPButtons));
        }
        else
        {
            FreeSpinBtn.transform.DOMoveX(TweenEndPos.position.x, 1.5f).SetUpdate(true);
            StartCoroutine(MoveIAPButtons(ShowIAPButtons));
        }
    }

    /// <summary>
    /// Staggers the buy buttons 0.2 s apart in real time: when showing they slide in first to last,
    /// and when hiding last to first. For example, three buttons reach their targets at about 1.0,
    /// 1.2 and 1.4 s.
    /// </summary>
    IEnumerator MoveIAPButtons(bool show)
    {
        if (show)
        {
            for (int i = 0; i < IAPBuyButtons.Count; i++)
            {
                if (i != 0)
                {
                    yield return new WaitForSecondsRealtime(0.2f);
                }

                IAPBuyButtons[i].transform.DOMoveX(TweenEndPos.position.x, 1f).SetUpdate(true);
            }
        }
        else
        {
            for (int i = IAPBuyButtons.Count - 1; i > -1; i--)
            {
                if (i != IAPBuyButtons.Count - 1)
                {
                    yield return new WaitForSecondsRealtime(0.2f);
                }

                IAPBuyButtons[i].transform.DOMoveX(TweenStartPos.position.x, 1f).SetUpdate(true);
            }
        }
    }

    public void Update()
    {
        if (isSpinButtonInteracableUpdate)
        {
            // Checks the spin count of the wheel for the current mode only; with no spins, the
            // button stays disabled and polling continues.
            if ((CurrentMode == WheelMode.Free && FreeWheelScript.SpinCount > 0) || (CurrentMode == WheelMode.IAP && IAPWheelScript.SpinCount > 0))
            {
                // Enables the button once the flip has finished and then stops polling; during a
                // flip it forces the button off.
                if (isSpinButtonInteracable && !SpinBtn.Interactable)
                {
                    SpinBtn.Interactable = true;
                    isSpinButtonInteracableUpdate = false;
                }
                else if (!isSpinButtonInteracable && SpinBtn.Interactable)
                {
                    SpinBtn.Interactable = false;
                }
            }
            else
            {
                SpinBtn.Interactable = false;
            }
        }

        if (FlipWheel)
        {
            if (frontrotation)
            {
                // Turns the front wheel to -90 on Y over 0.75 s, ignoring time scale, and keeps
                // its Z angle.
                front = frontWheel.transform.DORotate(new Vector3(0, -90, frontWheel.transform.eulerAngles.z), 0.75f).SetUpdate(true);
                frontrotation = false;
                isSpinButtonInteracableUpdate = true;

            }

            // When the front tween has stopped, this runs once: nextRotation blocks repeats, and
            // the hidden wheel replaces the front one.
            if (!backrotation && !nextRotation && !front.IsPlaying())
            {
                backrotation = true;
                nextRotation = true;
                frontWheel.SetActive(false);
                backWheel.SetActive(true);
            }

            if (backrotation)
            {
                // Turns the now active wheel from -90 back to 0 on Y, which completes the flip.
                back = backWheel.transform.DORotate(new Vector3(0, 0, backWheel.transform.eulerAngles.z), 0.75f).SetUpdate(true);
                backrotation = false;
            }

            // The flip ends when the back tween has stopped; only then can the player change
            // wheels or spin again.
            if (!frontrotation && !backrotation && nextRotation && back != null && !back.IsPlaying())
            {
                FlipWheel = false;
                ChangeWheelBtn.Interactable = true;
                isSpinButtonInteracable = true;
            }
        }
    }


    public void ResetWheelOnExit()
    {
        // Forcing IAP mode first makes OnChangeSpinType(false) take its Free branch, so leaving
        // always resets to the daily wheel without animation.
        CurrentMode = WheelMode.IAP;
        OnChangeSpinType(false);
    }

    public void OnChangeWheelButtonClicked()
    {
        // Analytics events are sent only in player builds, and the label follows CurrentMode at
        // the moment this listener runs.
        if (!Application.isEditor)
        {
            if (CurrentMode == WheelMode.IAP)
            {
                AnalyticsManager.CreateEvent("SpinWheel Changed", " Premium spins");
            }
            else
            {
                AnalyticsManager.CreateEvent("SpinWheel Changed", " Daily Spins");
            }
        }
    }
}
