/*
 * Picks a string id for the current platform from a serialized list of per-platform entries, and
 * uses GlobalId when no entry matches.
 */
using System;
using UnityEngine;

namespace WelbeVel
{
    [Serializable]
    public class PlatformID
    {
        public string GlobalId;
        public ID[] platformID;

        public string GetId()
        {
            if (CurrentPlatform(out var platform))
            {
                // Array.Find returns the first match, so with duplicate platform entries the
                // earlier one wins. A null platformID array makes it throw.
                var id = Array.Find(platformID, p => p.Platform == platform);

                if (id != null)
                {
                    return id.Id;
                }
            }

            return GlobalId;
        }

        private bool CurrentPlatform(out Platform platform)
        {
            // The platform is set to Android and the method always reports success, so GetId looks
            // only for an Android entry.
            platform = Platform.Android;
            return true;
        }

        [Serializable]
        public class ID
        {
            public string Id;
            public Platform Platform;
        }

        public enum Platform
        {
            Android,
            Iphone,
            windowsPhone
        }
    }
}
