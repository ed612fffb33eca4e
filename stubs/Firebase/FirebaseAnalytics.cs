// Stand-in for Firebase Analytics (Firebase.Analytics): each event and screen is printed as "[Analytics] ...".
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string name;
        internal readonly long value;

        /// <summary>
        /// Firebase's Parameter also takes string and double values, but this stub takes only long.
        /// </summary>
        public Parameter(string parameterName, long parameterValue)
        {
            name = parameterName;
            value = parameterValue;
        }
    }

    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name, string parameterName, string parameterValue)
            => Debug.Log("[Analytics] event " + name + " {" + parameterName + "=" + parameterValue + "}");

        public static void LogEvent(string name, params Parameter[] parameters)
            => Debug.Log("[Analytics] event " + name + " {" + string.Join(", ", parameters.Select(p => p.name + "=" + p.value)) + "}");

        public static void SetCurrentScreen(string screenName, string screenClass)
            => Debug.Log("[Analytics] screen " + screenName + " (" + screenClass + ")");
    }
}
