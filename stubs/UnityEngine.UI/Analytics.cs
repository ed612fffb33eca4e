// Stand-in for Unity Analytics (UnityEngine.Analytics): each event is printed, nothing is sent.
namespace UnityEngine.Analytics
{
    public enum Gender { Male, Female, Unknown }

    public static class Analytics
    {
        /// <summary>
        /// Returns void here; Unity's Analytics.Transaction returns an AnalyticsResult.
        /// </summary>
        public static void Transaction(string productId, decimal amount, string currency) =>
            Print(System.FormattableString.Invariant($"Transaction {productId} {amount} {currency}"));

        public static void SetUserGender(Gender gender) => Print($"SetUserGender {gender}");

        public static void SetUserBirthYear(int birthYear) => Print($"SetUserBirthYear {birthYear}");

        static void Print(string line) => System.Console.WriteLine("[Analytics] " + line);
    }
}
