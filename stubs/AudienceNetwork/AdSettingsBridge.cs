// Stand-in for the Facebook Audience Network settings bridge (AudienceNetwork): keeps the test devices and URL prefix that the game gives it.
using System.Collections.Generic;
using UnityEngine;

namespace AudienceNetwork
{
    public class AdSettingsBridge
    {
        public static readonly AdSettingsBridge Instance = new AdSettingsBridge();
        readonly List<string> testDevices = new List<string>();
        string urlPrefix;

        public void addTestDevice(string deviceID)
        {
            if (!testDevices.Contains(deviceID)) testDevices.Add(deviceID);
            Debug.Log("[AudienceNetwork] test devices: " + string.Join(", ", testDevices));
        }

        public void setUrlPrefix(string urlPrefix)
        {
            this.urlPrefix = urlPrefix;
            Debug.Log("[AudienceNetwork] URL prefix: " + this.urlPrefix);
        }
    }
}
