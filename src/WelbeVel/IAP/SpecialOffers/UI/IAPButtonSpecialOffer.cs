/*
 * OnEnable finds the offer by its ID, listens for new offers and applies the current one straight
 * away. Each offer sets the product, which reloads the texts through the base class, and shows or
 * hides the timer. SetMetadata adds the discount text on top of the base texts. Update refreshes
 * the countdown only while a daily offer is running.
 */
namespace WelbeVel.IAP.SpecialOffers.UI
{
    using System;
    using IAP.UI;
    using UnityEngine.Purchasing;
    using UnityEngine.UI;

    // Offers the special offer's product; while the offer runs its timer shows the time left.
    public class IAPButtonSpecialOffer : IAPButtonDefault
    {
        public string SpecialOfferId;
        public Text TimerText;
        public Text DiscountText;

        protected SpecialOfferBase specialOffer;
        protected bool isSpecialOffer;

        protected override void OnEnable()
        {
            base.OnEnable();
            specialOffer = IAPManager.Instance.GetSpecialOffer(SpecialOfferId);
            if (specialOffer != null)
            {
                specialOffer.OnNewOffer += OnNewOffer;
                // Applied at once so the button shows the current offer without waiting for the
                // next event.
                OnNewOffer(specialOffer, specialOffer.IsSpecialOffer);
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            if (specialOffer != null)
            {
                // Unhooks from the same offer instance that OnEnable found.
                specialOffer.OnNewOffer -= OnNewOffer;
            }
        }

        protected virtual void OnNewOffer(SpecialOfferBase offer, bool isSpecialOffer)
        {
            this.isSpecialOffer = isSpecialOffer;
            // Goes through IAPButtonDefault.SetProduct, which moves the metadata callback to the
            // new product.
            SetProduct(offer.GetProduct());
            if (TimerText != null)
                TimerText.gameObject.SetActive(isSpecialOffer);
        }

        protected override void SetMetadata(ProductMetadata metadata)
        {
            base.SetMetadata(metadata);
            ISpecialOffer offerProduct = IAPProduct as ISpecialOffer;
            if (DiscountText != null)
                DiscountText.text = offerProduct != null ? offerProduct.Discount : string.Empty;
        }

        protected virtual void Update()
        {
            // Only a daily offer has a countdown; for other offers the timer text is left as it
            // is.
            DailyOffer dailyOffer = specialOffer as DailyOffer;
            if (isSpecialOffer && dailyOffer != null)
            {
                TimeSpan time = dailyOffer.GetCountDownTime();
                // Hours come from TotalHours so they do not wrap at a day. For example, 1 day, 2
                // h, 5 min and 9 s shows as 26:05:09.
                SetTimeText(string.Format("{0:00}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds));
            }
        }

        protected virtual void SetTimeText(string time)
        {
            if (TimerText != null)
                TimerText.text = time;
        }
    }
}
