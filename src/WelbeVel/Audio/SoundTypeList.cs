using System;

namespace WelbeVel.Audio {
    /// <summary>
    /// Helper class
    ///  store audio settings by SoundType.
    /// </summary>
    [Serializable]
    public class SoundTypeList {
        /// <summary>
        /// AudioInfo uses only the first SoundTypeList for each SoundType.
        /// </summary>
        public SoundType SoundType;
        public SoundIdSettings[] AudioSettings;
    }
}
