/*
 * Changing the product unhooks SetMetadata from the old product, lets the base class set the new
 * one, and then hooks SetMetadata onto it so the texts fill in. Disabling the button unhooks it as
 * well. Only a DefaultProduct supplies metadata. A purchase sets the button state to the opposite
 * of IsPurchased. The Selectable follows that state only when ProductPurchaseState is
 * DisableInteractable.
 */
namespace WelbeVel.IAP.UI
{
    using Products;
    using UnityEngine.Purchasing;
    using UnityEngine.UI;

    // Shows its product's title, price and description; a bought product disables the button when
    // ProductPurchaseState says so.
    public class IAPButtonDefault : IAPButton
    {
        public Text TitelText;
        public Text PriceText;
        public Text DescriptionText;

        public override void SetProduct(string id)
        {
            // Unhooked first, while IAPProduct is still the product being replaced.
            RemoveMetadata();
            base.SetProduct(id);
            ShowMetadata();
        }

        public override void SetProduct(IAPProduct product)
        {
            RemoveMetadata();
            base.SetProduct(product);
            ShowMetadata();
        }

        public override void SetButtonState(bool value)
        {
            base.SetButtonState(value);

            Selectable selectable = GetComponent<Selectable>();
            // With no Selectable, or with any other state, interactable is left alone.
            if (ProductPurchaseState == ButtonState.DisableInteractable && selectable != null)
            {
                selectable.interactable = value;
            }
        }

        public override void ProductPurchase()
        {
            // A product already bought passes false.
            SetButtonState(!IAPProduct.IsPurchased);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            RemoveMetadata();
        }

        protected void ShowMetadata()
        {
            DefaultProduct product = IAPProduct as DefaultProduct;
            if (product != null)
            {
                // SetMetadata is handed over as the callback that receives the metadata.
                product.GetProductMetadata(SetMetadata);
            }
        }

        protected void RemoveMetadata()
        {
            DefaultProduct product = IAPProduct as DefaultProduct;
            if (product != null)
            {
                product.RemoveProductMetadata(SetMetadata);
            }
        }

        protected virtual void SetMetadata(ProductMetadata metadata)
        {
            // Each text is optional and is skipped when unset.
            if (TitelText != null)
                TitelText.text = metadata.localizedTitle;
            if (PriceText != null)
                PriceText.text = metadata.localizedPriceString;
            if (DescriptionText != null)
                DescriptionText.text = metadata.localizedDescription;
        }
    }
}
