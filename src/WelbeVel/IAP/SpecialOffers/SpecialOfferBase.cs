/*
 * Provides the abstract base for special-offer assets: an ID, an IAPInfo catalogue assigned at
 * runtime, and an OnNewOffer event that subclasses raise through CallNewOfferEvent. Subclasses
 * supply Initialize and GetProduct and may override the per-frame Update. The product-disabled
 * checks look up IDs in IAPInfo, so it must be set before they run.
 */
using UnityEngine;
using WelbeVel.IAP.Products;
using System;

namespace WelbeVel.IAP.SpecialOffers
{
	public abstract class SpecialOfferBase : ScriptableObject, IProduct
	{
        [SerializeField]
		protected string id;
        public string ID { get { return id; } set { id = value; } }
		
		/// <summary>
		/// Not serialized with the asset, so it stays null until code assigns it after loading.
		/// </summary>
		[NonSerialized]
		public IAPInfo IAPInfo;
		
		public abstract bool IsSpecialOffer { get; protected set; }
		
		public delegate void OfferEventHandler(SpecialOfferBase specialOffer, bool isSpecialOffer);
		protected event OfferEventHandler onNewOffer;
		public event OfferEventHandler OnNewOffer
		{
			// A handler already in the invocation list is not added again, so subscribing twice
			// still gives one call per raise.
			add { if(onNewOffer == null || !System.Linq.Enumerable.Contains(onNewOffer.GetInvocationList(), value)) onNewOffer += value; }
			remove { onNewOffer -= value; }
		}

		//IAPProduct disabled
		protected bool IsProductDisabled(System.Collections.Generic.List<string> ProductIds)
		{
			// A null list counts as disabled, and so does an empty one, because allFail starts
			// true.
			if(ProductIds == null) return true;
			bool allFail = true;
			foreach(var productID in ProductIds)
			{
				// The result is true only if every ID is disabled: one unpurchased, known product
				// makes it false.
				if(!IsProductDisabled(productID) && allFail)
					allFail = false;
			}
			return allFail;
		}
		protected bool IsProductDisabled(string ProductId)
		{
			IAPProduct iapProduct = IAPInfo.GetIAPProduct(ProductId);
			// An ID unknown to IAPInfo counts as disabled, just like a purchased product.
			if(iapProduct == null)
				return true;
			return iapProduct.IsPurchased;
		}
		
		//Call new offer event
		protected void CallNewOfferEvent(SpecialOfferBase specialOffer, bool isSpecialOffer)
		{ 
			if (onNewOffer != null) onNewOffer(specialOffer, isSpecialOffer); 
		}

		/*
		 * These functions are implemented child classes
		 * 
		 * */
		public abstract void Initialize();
		
		public virtual void Update() {}

		public abstract IAPProduct GetProduct();
		/// <summary>
		/// A non-null product that is not a T throws InvalidCastException; a null product comes
		/// back as null.
		/// </summary>
		public IAPProduct GetProduct<T>() where T : IAPProduct { return (T)GetProduct(); }
	}
}
