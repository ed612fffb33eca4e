using System;

namespace WelbeVel.Audio {
    /// <summary>
    /// Helper class for store Audio clip and settings.
    /// </summary> 
    [Serializable]
    public class SoundIdSettings : SoundClipSettings {
        /// <summary>
        /// Sound ID. Check AudioManager.SoundType list. 
        /// </summary>
        public string id;
    }
}
