/*
 * Sends app analytics to two backends: events and screen names go to Firebase, user gender and
 * birth year go to Unity Analytics, and purchases go to both.
 */
using UnityEngine;
using UnityEngine.Analytics;

namespace WelbeVel.Analytics
{
    public static class AnalyticsManager
    {
        public static void CreateEvent(string Category, string Name)
        {
            // With no name, the event is logged with an empty parameter name and value; otherwise
            // the name becomes a parameter with value 1.
            if (string.IsNullOrEmpty(Name))
                Firebase.Analytics.FirebaseAnalytics.LogEvent(Category, string.Empty, string.Empty);
            else
                Firebase.Analytics.FirebaseAnalytics.LogEvent(Category, new Firebase.Analytics.Parameter(Name,1));
        }

        public static void Transaction(string productID, decimal amount, string currency)
        {
            UnityEngine.Analytics.Analytics.Transaction(productID, amount, currency);
            // Firebase gets product ID and amount joined as the parameter name and currency as its
            // value, e.g. "gem 4.99" and "USD".
            Firebase.Analytics.FirebaseAnalytics.LogEvent("Transaction", productID + " " +decimal.ToDouble(amount), currency);
        }

        public static void SetGender(Gender gender)
        {
            UnityEngine.Analytics.Analytics.SetUserGender(gender);
        }

        public static void SetUserBirthYear(int birthYear)
        {
            UnityEngine.Analytics.Analytics.SetUserBirthYear(birthYear);
        }

        public static void CreateScreen(string Name)
        {
            Firebase.Analytics.FirebaseAnalytics.SetCurrentScreen(string.Empty, Name);
        }
    }
}
