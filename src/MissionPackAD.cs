/*
 * A popup offering the oil rig mission pack for hard currency or a rewarded video, which hides
 * itself at start if the mission is already unlocked. Both paths set the same unlock flags as the
 * in-app product and then close the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel;
using WelbeVel.UI;
using WelbeVel.Ads;
using WelbeVel.Analytics;


public class MissionPackAD : MonoBehaviour
{
    bool show;
    public int HardCurrencyPrice;
    public UIButton HardCurrencyButton;

    void Start()
    {
        // if not unlocked, then show popup
        if (PlayerPrefs.GetInt("OilRigMission_Unlocked", 0) == 1)
        {
            show = false;
        }
        else
        {
            show = true;
        }

        // Closing here deactivates the object, but the rest of Start still runs and wires up the
        // button.
        if (!show)
        {
            OnClickClose();
        }

        if (HardCurrencyButton != null)
        {
            if (HardCurrencyButton.Text != null)
            {
                HardCurrencyButton.Text.text = HardCurrencyPrice.ToString();
            }

            HardCurrencyButton.onClick.AddListener(
                () =>
                {
                    OnPurchase(HardCurrencyPrice, CurrencyType.HardCurrency);
                }
            );
        }
    }

    public void OnClickClose()
    {
        gameObject.SetActive(false);
    }

    public void UnlockWithVideoAd()
    {
        // OnUnLockMissions is passed as the reward callback, so the unlock happens only when the
        // video handler invokes it.
        VideoAdHandler.Instance.ShowRewardVideo(OnUnLockMissions);
    }

    protected void OnUnLockMissions()
    {
        PlayerPrefs.SetInt("OilRigPopUp", 1);
        PlayerPrefs.SetInt("OilRigMission_Unlocked", 1);
        OnClickClose();
    }

    public void OnPurchase(int value, CurrencyType currencyType)
    {
        // The unlock happens only when the account accepts the charge.
        if (Account.Instance.PurchaseItem(value, currencyType))
        {
            OnUnLockMissions();
        }

        AnalyticsManager.CreateEvent("OilRigMission Unlocked", "Purchase type: " + currencyType.ToString());
    }
}
