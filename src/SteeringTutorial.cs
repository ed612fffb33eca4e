/*
 * Steps a tutorial page sequence: it hides most HUD elements on Start, waits until the player has
 * travelled 300 units, then shows the rotate or tilt page according to the control type. While
 * that page is up, acceleration events mark the screen as moving. After three seconds of
 * accumulated movement time, ShowRadar reveals Target and the radar, advances the pages, and waits
 * for mission completion to go one page further. OnDisable removes all handlers in case the object
 * is disabled partway through.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class SteeringTutorial : UIPageSequence
{
    private Player player;
    private TouchPanel touchPanel;
    private float DistanceChecker;
    public GameObject Target;
    private bool IsMovingScreen;
    private float ScreenTimer;
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
        if(GUIInputController.Instance != null)
        {
            GUIInputController.Instance.TurnOffByName("Radar");
            GUIInputController.Instance.TurnOffByName("MissionObjectives");
            GUIInputController.Instance.TurnOffByName("Status");
            GUIInputController.Instance.TurnOffByName("Targetting");
            GUIInputController.Instance.TurnOffByName("NewControls/Fire");
            GUIInputController.Instance.TurnOffByName("NewControls/Power-Ups");
            GUIInputController.Instance.TurnOffByName("NewControls/Pauze");

            var touchScreen = GUIInputController.Instance.transform.Find("NewControls/TouchScreen");
            if(touchScreen != null)
            {
                touchPanel = touchScreen.GetComponent< TouchPanel>();
            }
        }
        Target.SetActive(false);
    }
    void Update()
    {
        if (player != null && player.CurrentSpeed > 0f && DistanceChecker < 300f)
        {
            DistanceChecker += player.CurrentSpeed * Time.deltaTime;
            if (DistanceChecker > 300f)
            {
                Rotation();
            }
        }
        if (IsMovingScreen)
        {
            ScreenTimer += Time.deltaTime;
            if(ScreenTimer > 3f)
            {
                ShowRadar();
                IsMovingScreen = false;
            }
        }
    }
    private void Rotation()
    {
        EventManager.OnYAccelerationChanged += OnTilt;
        EventManager.OnXAccelerationChanged += OnTilt;
        switch (WelbeVel.Singleton<Account>.Instance.RotateControls)
        {
            case ControlType.Touch:
                SkipTo(UIPage.Rotate);
                break;
            case ControlType.Tilt:
                SkipTo(UIPage.Tilt);
                break;
        }

    }

    private void OnTilt(float v)
    {
        // Any nonzero reading on either axis sets the flag, and a zero reading clears it, pausing
        // the timer in Update.
        IsMovingScreen = Mathf.Abs(v) > 0;
    }

    private void ShowRadar()
    {
        Target.SetActive(true);
        EventManager.OnYAccelerationChanged -= OnTilt;
        EventManager.OnXAccelerationChanged -= OnTilt;

        // Touch users skip straight to the targetting page, while tilt users move to the next
        // page.
        switch (WelbeVel.Singleton<Account>.Instance.RotateControls)
        {
            case ControlType.Touch:
                SkipTo(UIPage.Targetting);
                break;
            case ControlType.Tilt:
                Next();
                break;
        }


       if (GUIInputController.Instance != null)
       {
           GUIInputController.Instance.TurnOnByName("Radar");
       }
       MissionEvents.OnMissionComplete += OnComplete;
    }

    private void OnComplete()
    {
        Next();
        // Unsubscribes after the first completion so that Next runs only once.
        MissionEvents.OnMissionComplete -= OnComplete;
    }

    void OnDisable()
    {
        MissionEvents.OnMissionComplete -= OnComplete;
        EventManager.OnYAccelerationChanged -= OnTilt;
        EventManager.OnXAccelerationChanged -= OnTilt;
    }
}
