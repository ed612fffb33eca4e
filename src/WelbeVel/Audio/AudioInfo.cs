using System;
using System.Collections.Generic;
using UnityEngine;

namespace WelbeVel.Audio {
    /// <summary>
    /// This class finds all variations of the SoundType and make a list, so you can get a sound with ID and SoundType.
    /// </summary>
    public class AudioInfo : ScriptableObject {
        public SoundTypeList[] soundTypeList;

        /// <summary>
        /// Initialize SoundTypeList if it empty from SoundTypeList
        /// </summary>
        private AudioInfo() {
            // Unity deserialises saved field values after construction, so this default only
            // stands for a fresh asset.
            if (soundTypeList == null) {// If not exists create one
                var names = Enum.GetNames(typeof(SoundType));
                Array.Resize(ref soundTypeList, names.Length);
                for (int i = 0; i < names.Length; i++) {
                    SoundTypeList item = new SoundTypeList();
                    // Casting the index to SoundType assumes the enum values run 0..n-1 in
                    // declaration order.
                    item.SoundType = (SoundType)i;
                    soundTypeList[i] = item;
                }
            }
        }

        /// <summary>
        /// Audio the settings.
        /// </summary>
        /// <param name="id">Identifier.</param>
        /// <param name="soundType">Sound type.</param>
        /// <returns> Returns SoundIdSettings from SoundTypeList or new one</returns>
        public List<SoundIdSettings> GetAudioSettings(string id, SoundType soundType) {
            List<SoundIdSettings> list = new List<SoundIdSettings>();//Set default list
            // Array.Find returns the first list whose type matches.
            SoundTypeList typeList = Array.Find(soundTypeList, s => { return s.SoundType == soundType; });
            if (typeList == null) { return list; }
            if (typeList.AudioSettings == null) { return list; }
            // Every entry with a matching id is returned, which lets callers pick one of them at
            // random.
            foreach (SoundIdSettings settings in typeList.AudioSettings) {
                if (settings.id == id)
                    list.Add(settings);
            }
            return list;//Set default
        }
    }
}
