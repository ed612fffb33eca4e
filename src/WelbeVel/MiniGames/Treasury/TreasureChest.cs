/*
 * Describes a serializable chest type: display data, rarity and weight, item count bounds, unlock
 * type and wait time, plus the names of the item types it can hold.
 */
using System;
using UnityEngine;

namespace WelbeVel.MiniGames.Treasury
{
    [Serializable]
    public class TreasureChest : IRarity
    {
        [Header("Treasure UI")]
        public string Id;
        [SerializeField][I2.Loc.TermsPopup] protected string NameLocalization;
        /// <summary>
        /// The localization lookup runs on every read, so the name follows the current language.
        /// </summary>
        public string ItemName { get { return I2.Loc.ScriptLocalization.Get(NameLocalization); } }
        public Sprite Icon;
        public GameObject MeshPrefab;

        [SerializeField]
        [Header("Treasure Info")]
        protected int _rarity;
        public int Rarity { get { return _rarity; } }

        protected int _Weight;
        public int Weight { get { return _Weight; } }

        public string[] SupportedTypes;
        public int RarityMinItems;
        public int RarityMaxItems;

        public UnlockType UnlockType;
        public Color TextColor = Color.white;

        [Range(1, 4)]
        public int TotalTreasureItems = 4;
        public int WaitTime = 60;

        [SerializeField]
        protected bool _isRandomItem = true;
        public bool IsRandomItem { get { return _isRandomItem; } }

        /// <summary>
        /// Resolves each name with Type.GetType; a name that cannot be resolved leaves null in its
        /// slot, and the array keeps the length and order of SupportedTypes.
        /// </summary>
        public Type[] GetSupportedTypes()
        {
            Type[] types = new Type[SupportedTypes.Length];
            for (int i = 0; i < SupportedTypes.Length; i++)
                types[i] = Type.GetType(SupportedTypes[i]);

            return types;
        }
    }
}
