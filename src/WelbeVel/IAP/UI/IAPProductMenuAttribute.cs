using System;

namespace WelbeVel.IAP.UI
{
    // The product type an IAP button offers.
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class IAPProductMenuAttribute : Attribute
    {
        public readonly Type ProductType;

        public IAPProductMenuAttribute(Type productType)
        {
            ProductType = productType;
        }
    }
}
