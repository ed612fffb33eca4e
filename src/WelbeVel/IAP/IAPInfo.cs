/*
 * Holds the in-app purchase catalog as a ScriptableObject asset loaded from Resources. It also
 * provides the lookups that managers use to find products and special offers by ID or by exact
 * runtime type. PlatformId and IAPIds pair store-specific IDs with a platform.
 */
namespace WelbeVel.IAP
{
    using System;
    using Products;
    using SpecialOffers;
    using UnityEngine;
    using System.Collections.Generic;
    using UnityEngine.Purchasing;

    [Serializable]
    public class PlatformId
    {
        public string Id;
        public Platform Platform;
    }

    [Serializable]
    public class IAPIds
    {
        public string GlobalId;
        public PlatformId[] PlatformIds;

        public IAPIds(string globalId, PlatformId[] platformIds)
        {
            GlobalId = globalId;
            PlatformIds = platformIds;
        }

        public IAPIds()
        {
        }

        /// <summary>
        /// Always returns Android, whatever device is running.
        /// </summary>
        public static Platform GetPlatform()
        {
            return Platform.Android;
        }
    }

    [Serializable]
    public class IAPInfo : ScriptableObject
    {
        public const string FileName = "IAP";
        public const string SavePath = "Assets/Resources/WelbeVel/";

        public bool ShowDebugLogs;
        public bool TestMode;

        public IAPProduct[] IAPProducts = new IAPProduct[0];
        public SpecialOfferBase[] SpecialOffers = new SpecialOfferBase[0];

        public static IAPInfo LoadIAPInfo()
        {
            // The path is relative to a Resources folder and matches FileName under SavePath.
            // Resources.Load returns null when no asset exists there.
            return (IAPInfo)Resources.Load("WelbeVel/" + FileName, typeof(IAPInfo));
        }

        public IAPProduct GetIAPProduct(string id)
        {
            if (IAPProducts == null)
                return null;

            // Array.Find returns the first entry whose ID matches, or null when none does, so
            // duplicate IDs resolve to the earlier entry.
            return Array.Find(IAPProducts, a => a.ID == id);
        }

        public T[] GetIAPProducts<T>() where T : IAPProduct
        {
            if (IAPProducts == null)
                return null;

            List<T> products = new List<T>();

            foreach (IAPProduct product in IAPProducts)
            {
                // This is an exact type comparison, so subclasses of T are left out: asking for
                // DefaultProduct won't return a SpecialOfferProduct.
                if (product.GetType() == typeof(T))
                {
                    products.Add((T)product);
                }
            }

            return products.ToArray();
        }

        public SpecialOfferBase GetSpecialOffer(string id)
        {
            if (SpecialOffers == null)
                return null;

            return Array.Find(SpecialOffers, a => a.ID == id);
        }

        public T[] GetSpecialOffers<T>() where T : SpecialOfferBase
        {
            if (SpecialOffers == null)
                return null;

            List<T> products = new List<T>();

            foreach (SpecialOfferBase specialOffer in SpecialOffers)
            {
                // Uses the same exact-type filter as GetIAPProducts. An empty array comes back
                // when nothing matches, and null only when the array itself is missing.
                if (specialOffer.GetType() == typeof(T))
                {
                    products.Add((T)specialOffer);
                }
            }

            return products.ToArray();
        }
    }
}
