/*
 * A DefaultProduct that implements ISpecialOffer and keeps a Discount string in a serialized
 * field.
 */
using WelbeVel.IAP.SpecialOffers;

namespace WelbeVel.IAP.Products
{
    using UnityEngine;

    public class SpecialOfferProduct : DefaultProduct, ISpecialOffer
    {
        [SerializeField]
        [HeaderAttribute("Special Offer Info")]
        protected string discount;

        public string Discount
        {
            get { return discount; }
            set { discount = value; }
        }
    }
}
