/*
 * A popup for a new unlock: open shows the tab and adds a checkout callback. Cancel and close hide
 * it and log a Cancel analytics event, and checkout hides it and logs a Checkout event before
 * invoking the callbacks.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.UI;
using System;
using WelbeVel.Analytics;

public class UnlockMessageLayout : MonoBehaviour
{

    [Header("Main")]
    [SerializeField]
    private GameObject tab;

    [Header("Layout")]
    [SerializeField]
    private Text text_description;
    [SerializeField]
    private UIButton bt_cancel;
    [SerializeField]
    private UIButton bt_checkout;
    [SerializeField]
    private UIButton bt_close;


    private Action checkoutCallback;

    private void Start()
    {
        bt_cancel.onClick.AddListener(close);
        bt_checkout.onClick.AddListener(checkOut);
        bt_close.onClick.AddListener(close);
    }

    public void open(Action checkoutCallback)
    {
        tab.SetActive(true);
        // Uses += so that each call adds another delegate, and checkOut invokes every one that was
        // added.
        this.checkoutCallback += checkoutCallback;
    }

    public void close()
    {
        AnalyticsManager.CreateEvent("New_Unlock", "Cancel");
        tab.SetActive(false);
    }

    public void checkOut()
    {
        AnalyticsManager.CreateEvent("New_Unlock", "Checkout");
        tab.SetActive(false);
        if(checkoutCallback != null)
        {
            checkoutCallback();
        }
    }
}
