/*
 * Base for a clickable purchase button bound to one catalog product. Awake resolves ProductId
 * through IAPManager. SetProduct binds a product and, while that product isn't purchased,
 * subscribes to IAPManager.OnPurchase. A click asks IAPManager to buy, and when OnPurchase reports
 * this button's product, the ProductPurchase hook runs.
 */
namespace WelbeVel.IAP.UI
{
    using Products;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.Events;

    [IAPProductMenu(typeof(IAPProduct))]
    [DisallowMultipleComponent]
    public abstract class IAPButton : MonoBehaviour, IPointerClickHandler
    {
        public enum ButtonState
        {
            None = 0,
            DisableObject,
            DisableInteractable
        }

        public IAPProduct IAPProduct { get; protected set; }
        /// <summary>
        /// Decides what a purchased product does to the button; DisableInteractable gets no
        /// handling in this class.
        /// </summary>
        public ButtonState ProductPurchaseState = ButtonState.None;
        public string ProductId = string.Empty;

        protected virtual void Awake()
        {
            // Skipped when the product was already set before Awake.
            if (IAPProduct == null)
            {
                SetProduct(ProductId);
            }
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }

        public virtual void SetButtonState(bool value)
        {
            // With DisableObject, the GameObject is hidden once the product is purchased; with the
            // other states, only the listener changes.
            switch (ProductPurchaseState)
            {
                case ButtonState.DisableObject:
                    gameObject.SetActive(value);
                    break;
            }

            if (value)
            {
                IAPManager.Instance.OnPurchase.AddListener(OnProductPurchase);
            }
            else
            {
                IAPManager.Instance.OnPurchase.RemoveListener(OnProductPurchase);
            }
        }

        protected virtual void OnProductPurchase(IAPProduct product)
        {
            if (product == null || IAPProduct == null)
                return;

            // Uses reference comparison, so purchases of other products raised on the same global
            // event are ignored.
            if (IAPProduct == product)
            {
                ProductPurchase();
            }
        }

        public virtual void SetProduct(string id)
        {
            if (IAPProduct != null)
            {
                // The old product's listener is removed first, so switching products doesn't leave
                // the previous subscription behind.
                SetButtonState(false);
            }

            ProductId = id;

            if (id == string.Empty)
                return;

            IAPProduct = IAPManager.Instance.GetProduct(id);

            if (IAPProduct != null)
            {
                // For example, a purchased product gives SetButtonState(false): with DisableObject
                // the button hides, and it stops listening either way.
                SetButtonState(!IAPProduct.IsPurchased && IAPProduct != null);
            }
        }

        public virtual void SetProduct(IAPProduct product)
        {
            if (IAPProduct != null)
            {
                SetButtonState(false);
            }

            if (product == null)
                return;

            ProductId = product.ID;
            IAPProduct = product;

            if (IAPProduct != null)
            {
                SetButtonState(!IAPProduct.IsPurchased && IAPProduct != null);
            }
        }

        public virtual void ProductPurchase()
        {
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IAPProduct == null)
                return;

            // With state None, the button can buy again even after a purchase; other states block
            // clicks on purchased products. The buy goes by catalog ID, so IAPManager looks the
            // product up again.
            if (!IAPProduct.IsPurchased || ProductPurchaseState == ButtonState.None)
            {
                IAPManager.Instance.BuyProduct(IAPProduct.ID);
            }
        }

        public virtual void OnDestroy()
        {
            // Unsubscribes so that the manager's event keeps no callback into a destroyed button.
            IAPManager.Instance.OnPurchase.RemoveListener(OnProductPurchase);
        }
    }
}
