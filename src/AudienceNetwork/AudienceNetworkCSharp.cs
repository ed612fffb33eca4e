/*
 * Runs work on Unity's main thread: executeOnMainThread queues an action in one queue shared by
 * every AdHandler, and each Update drains it in order. AdSettings forwards test-device and
 * URL-prefix settings to the bridge instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AudienceNetwork
{
    public class AdHandler : MonoBehaviour
    {
        private static readonly Queue<Action> executeOnMainThreadQueue = new Queue<Action>();

        public void executeOnMainThread(Action action)
        {
            executeOnMainThreadQueue.Enqueue(action);
        }

        public void Update()
        {
            while (executeOnMainThreadQueue.Count > 0)
            {
                executeOnMainThreadQueue.Dequeue().Invoke();
            }
        }

        public void removeFromParent()
        {
            // Destroys only this component; its GameObject stays.
            Destroy(this);
        }
    }

    public class AdSettings
    {
        public static void AddTestDevice(string deviceID)
        {
            AdSettingsBridge.Instance.addTestDevice(deviceID);
        }

        public static void SetUrlPrefix(string urlPrefix)
        {
            AdSettingsBridge.Instance.setUrlPrefix(urlPrefix);
        }
    }
}
