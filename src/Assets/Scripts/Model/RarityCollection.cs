/*
 * Lists the rarity sets and finds a set's position by rarity.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Talrario
{

    [Serializable]
    [CreateAssetMenu(fileName = "RarityCollection", menuName = "Game > Rarity collection", order = 3)]
    public class RarityCollection : ScriptableObject
    {

        public enum Rarity
        {
            GOLD, SILVER, COMMON
        }

        [SerializeField] public List<RaritySet> items;

        public RarityCollection()
        {
            items = new List<RaritySet>();
        }

        /// <summary>
        /// Relies on the new instance's constructor having created the empty items list.
        /// </summary>
        public RarityCollection Clone()
        {
            RarityCollection clone = CreateInstance<RarityCollection>();
            foreach (RaritySet item in items)
            {
                clone.items.Add(item.Clone());
            }
            return clone;
        }
        
        /// <summary>
        /// Searches with a temporary key set. RaritySet.Equals compares rarity alone, so any stored
        /// set with that rarity matches, and -1 means none does.
        /// </summary>
        public int IndexOf(Rarity rarity)
        {
            RaritySet raritySet = CreateInstance<RaritySet>();
            raritySet.rarity = rarity;
            if (!items.Contains(raritySet))
            {
                return -1;
            }
            return items.IndexOf(raritySet);
        }
    }
}
