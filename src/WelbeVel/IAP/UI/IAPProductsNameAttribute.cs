using UnityEngine;

namespace WelbeVel.IAP.UI
{
    // Marks a string (or list of strings) holding IAPProduct ids.
    public class IAPProductsNameAttribute : PropertyAttribute
    {
    }
}
