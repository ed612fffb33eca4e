/*
 * Credits Amount of the chosen currency to the account through a reward video: a button click
 * requests the video and passes the crediting method as its callback.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel;
using WelbeVel.UI;
using WelbeVel.Ads;

[RequireComponent (typeof (UIButton))]
public class FreeMoneyButton : MonoBehaviour
{
    [Space]
    protected UIButton _button;
    public CurrencyType Type;
    public int Amount = 5;

    protected void Awake()
    {
        _button = GetComponent<UIButton>();
        _button.onClick.AddListener(Onclick);
    }
    protected void Onclick()
    {
        // Nothing is credited here; AddFreeMoney runs only if the ad handler invokes it.
        VideoAdHandler.Instance.ShowRewardVideo(AddFreeMoney);
    }
    protected void AddFreeMoney()
    {
        // Without an Account instance nothing is added, yet the analytics event still fires.
        if (Singleton<Account>.Instance != null)
        {
            // Any other CurrencyType value adds nothing.
            switch (Type)
            {
                case CurrencyType.HardCurrency:
                    Singleton<Account>.Instance.HardCurrency += Amount;
                    break;
                case CurrencyType.SoftCurrency:
                    Singleton<Account>.Instance.SoftCurrency += Amount;
                    break;
            }
        }
        WelbeVel.Analytics.AnalyticsManager.CreateEvent("VideoRewards", "Free Gold");
    }
}
