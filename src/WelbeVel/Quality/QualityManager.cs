/*
 * Persists the anti-aliasing level and texture limit as XML in PlayerPrefs under one key, and
 * applies them to Unity's QualitySettings. Every static property loads the data lazily before use,
 * so reads and writes work even before Start runs. Setters apply a change at once but write it to
 * disk only when Save is called.
 */
using UnityEngine;
using WelbeVel.Serialize;

namespace WelbeVel.Quality
{
    public class QualityManager : Singleton<QualityManager>
    {
        [System.Serializable]
        public class QualityData
        {
            public int AntiAliasing;
            public int TextureQuality;
        }

        /// <summary>
        /// Null until the first load. LoadIfNotLoaded uses that as its loaded flag.
        /// </summary>
        protected QualityData qualityData;

        public static int AntiAliasing
        {
            get
            {
                Instance.LoadIfNotLoaded();
                return Instance.qualityData.AntiAliasing;
            }

            set
            {
                Instance.LoadIfNotLoaded();
                Instance.qualityData.AntiAliasing = value;
                // The stored level is mapped to MSAA samples: 1 gives 2, 2 gives 4, 3 gives 8, and
                // 0 keeps it off. Load uses the same mapping.
                QualitySettings.antiAliasing = value == 0 ? 0 : 1 << value;
            }
        }

        public static int TextureQuality
        {
            get
            {
                Instance.LoadIfNotLoaded();
                return Instance.qualityData.TextureQuality;
            }

            set
            {
                Instance.LoadIfNotLoaded();
                Instance.qualityData.TextureQuality = value;
                // Unity's texture limit drops mip levels: 0 is full resolution, 1 half and 2
                // quarter.
                QualitySettings.masterTextureLimit = value;
            }
        }

        private void Start()
        {
            Load();
        }

        public static void Save()
        {
            // Skips writing when nothing was ever loaded, so no default record is stored.
            if(Instance.qualityData != null)
            {
                PlayerPrefs.SetString("QualityData", SerializeToString.XmlSerializeToString(Instance.qualityData));
                PlayerPrefs.Save();
            }
        }

        public static void Load()
        {
            // When deserialising yields null, a fresh QualityData with both fields zero is used,
            // which turns anti-aliasing off and keeps full-resolution textures.
            Instance.qualityData = SerializeToString.XmlDeserializeFromString<QualityData>(PlayerPrefs.GetString("QualityData", string.Empty)) ?? new QualityData();

            var antiAliasing = Instance.qualityData.AntiAliasing;
            QualitySettings.antiAliasing = antiAliasing == 0 ? 0 : 1 << antiAliasing;
            QualitySettings.masterTextureLimit = Instance.qualityData.TextureQuality;
        }

        protected void LoadIfNotLoaded()
        {
            if(qualityData == null)
            {
                Load();
            }
        }
    }
}
