// Stand-in for I2 Localization (I2.Loc): terms come from Resources/I2Languages.json ({"term": "text"}) when it ships, else each term reads as "".
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace I2.Loc
{
    public static class ScriptLocalization
    {
        public static string Get(string Term) => LocalizationManager.GetTranslation(Term);
    }

    public static class LocalizationManager
    {
        static string loadedFrom;
        static Dictionary<string, string> terms = new Dictionary<string, string>();

        /// <summary>
        /// Nothing in this stub raises OnLocalizeEvent, whereas I2 raises it when the current
        /// language changes and localized texts are refreshed.
        /// </summary>
        public static event Action OnLocalizeEvent;

        public static string GetTranslation(string Term)
        {
            string path = Path.Combine(StandIn.Engine.ResourcesPath, "I2Languages.json");
            if (path != loadedFrom)
            {
                loadedFrom = path;
                terms = File.Exists(path)
                    ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>()
                    : new Dictionary<string, string>();
            }
            return Term != null && terms.TryGetValue(Term, out var text) ? text : "";
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TermsPopup : Attribute
    {
    }
}
