/*
 * Stores the reward day and last reward time through an ILoadSave backend, which must be assigned
 * before use. Times are written and parsed in the en-GB culture. It can also report connectivity
 * by fetching a fixed web page and looking for a known marker in the first 80 characters of the
 * reply.
 */
using System;
using UnityEngine;
using WelbeVel.Utility;
using System.Globalization;
using System.Net;

namespace WelbeVel.GamerServices.DailyReward.Service {
    [Serializable]
    public class DailyRewardService : IDailyRewardService {
        private const string REWARDED_DAY_PREFIX = "REWARDED_DAY_PREFIX";
        private const string LAST_REWARDED_TIME_PREFIX = "LAST_REWARDED_TIME_PREFIX";

        private ILoadSave loadSave;

        #region IDailyRewardService implementation

        public ILoadSave LoadSave { get { return loadSave; } set { loadSave = value; } }

        public int LoadCurrentDay() {
            // A missing key gives day 0, which the controller treats as a first run.
            return loadSave.GetInt(REWARDED_DAY_PREFIX, 0);
        }

        public DateTime LoadLastRewardedDay() {
            CultureInfo culture = CultureInfo.CreateSpecificCulture("en-GB");
            // With no saved time the fallback is the text of DateTime.MinValue, which the
            // controller treats as no reward recorded.
            return DateTime.Parse(loadSave.GetString(LAST_REWARDED_TIME_PREFIX, DateTime.MinValue.ToString()), culture);
        }

        public void SaveCurrentDay(int day) {
            loadSave.SetInt(REWARDED_DAY_PREFIX, day);
        }

        public void SaveLastRewardedDay(DateTime time) {
            CultureInfo culture = CultureInfo.CreateSpecificCulture("en-GB");
            loadSave.SetString(LAST_REWARDED_TIME_PREFIX, time.ToString(culture));
        }

        public DateTime GetSecureTime() {
            return DateTime.Now;
        }

        public bool CheckInternetConnectivity() {
            string htmlText = GetHtmlFromUrl("http://google.com");
            // Any failure in the request comes back as an empty string, so it reads as offline.
            if (htmlText == string.Empty) {
                return false;
            }
            if (!htmlText.Contains("schema.org/WebPage")) {
                return false;
            }
            return true;
        }
        #endregion

        private string GetHtmlFromUrl(string resource) {
            string html = string.Empty;
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(resource);

            // Both the connection and the stream read give up after 4.5 seconds.
            req.Timeout = 4500;
            req.ReadWriteTimeout = 4500;

            try {
                using (HttpWebResponse response = (HttpWebResponse)req.GetResponse()) {
                    // Status codes 200 to 298 count as success, and any other status yields an
                    // empty string.
                    bool isSuccess = (int)response.StatusCode < 299 && (int)response.StatusCode >= 200;

                    if (isSuccess) {
                        using (System.IO.StreamReader sr = new System.IO.StreamReader(response.GetResponseStream())) {

                            char[] cs = new char[80];
                            sr.Read(cs, 0, cs.Length);

                            foreach (char ch in cs) {
                                html += ch;
                            }
                        }
                    }
                }

            } catch {
                return string.Empty;
            }
            return html;
        }
    }
}
