using System;
using System.Globalization;
using System.IO;
using System.Net;
using UnityEngine;

namespace WelbeVel.Services.Impl
{
    /// <summary>
    /// Asks the time server for the UTC time. The server answers a GET with that time as text (ISO
    /// 8601); its address is the TIME_SERVER_URL setting (environment), else Url's default.
    /// </summary>
    public class ServerTimeChecker
    {
        public static string Url = Environment.GetEnvironmentVariable("TIME_SERVER_URL") ?? "http://127.0.0.1:8089/";

        /// <summary>
        /// Calls back with the server's time and true, or with DateTime.MinValue and false when the
        /// server can't be reached or its answer is no time.
        /// </summary>
        public void GetServerTime(Action<DateTime, bool> callback)
        {
            DateTime result = DateTime.MinValue;
            bool succeed = false;

            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
                request.Timeout = 3000;
                request.ReadWriteTimeout = 3000;

                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    succeed = DateTime.TryParse(reader.ReadToEnd().Trim(), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out result);
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("No server time from " + Url + ": " + e.Message);
            }

            callback(result, succeed);
        }
    }
}
