/*
 * Supplies display data for a store product. The title, price and description come either from the
 * store's localized metadata or from inspector fields, as LocalizationSettings chooses. Callers
 * that ask before the store binds a Product get inspector values at once and are kept, to be
 * called again from Initialize.
 */
using System;
using UnityEngine.Purchasing;

namespace WelbeVel.IAP.Products
{
    using UnityEngine;

    [Serializable]
    public class LocalizationSettings
    {
        public bool UseLocalizedTitel = true;
        public bool UseLocalizedPrice = true;
        public bool UseLocalizedDescription = true;
    }

    public class DefaultProduct : IAPProduct
    {
        public string Titel;
        public float Price;
        public Sprite Sprite;

        [HeaderAttribute("Product Info")]
        [SerializeField]
        protected LocalizationSettings localisationSettings = new LocalizationSettings();

        [TextAreaAttribute(minLines: 5, maxLines: 5)]
        public string Description;

        public LocalizationSettings LocalisationSettings
        {
            get { return localisationSettings; }
        }

        protected Action<ProductMetadata> metadataCallBack;

        public override void GetProductMetadata(Action<ProductMetadata> callback)
        {
            if (product != null)
            {
                string isoCurrencyCode = product.metadata.isoCurrencyCode;
                string newDescription = localisationSettings.UseLocalizedDescription ? product.metadata.localizedDescription : Description;
                // Each field is chosen separately. For example, with UseLocalizedPrice false and
                // Price 1.99, the price is 1.99 and the string is "€ 1.99", while the title and
                // description may still come from the store.
                decimal localizedPrice = localisationSettings.UseLocalizedPrice ? product.metadata.localizedPrice : (decimal)Price;
                string priceString = (localisationSettings.UseLocalizedPrice ? product.metadata.localizedPriceString : "€ " + Price);
                string titel = localisationSettings.UseLocalizedTitel ? product.metadata.localizedTitle : Titel;

                callback(new ProductMetadata(priceString, titel, newDescription, isoCurrencyCode, localizedPrice));
            }
            else
            {
                // The callback is stored so that Initialize can call it again once the store
                // Product is bound; RemoveProductMetadata drops it.
                metadataCallBack += callback;
                // Before binding, the price string is the plain Price.ToString() with no currency
                // symbol, and the ISO code is empty.
                callback(new ProductMetadata(Price.ToString(), Titel, Description, string.Empty, (decimal)Price));
            }
        }

        public void RemoveProductMetadata(Action<ProductMetadata> callback)
        {
            metadataCallBack -= callback;
        }

        public override void Initialize()
        {
            base.Initialize();

            if (metadataCallBack != null)
            {
                // Pending callbacks receive the store's metadata as it is, without the
                // LocalizationSettings choices, and they stay registered afterwards.
                metadataCallBack(product.metadata);
            }
        }

        protected override void ProductPurchase()
        {
        }
    }
}
