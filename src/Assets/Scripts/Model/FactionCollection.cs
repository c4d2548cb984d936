/*
 * Lists the faction sets and finds a set's position by faction.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Talrario
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "FactionCollection", menuName = "Game > Faction collection", order = 5)]
    public class FactionCollection : ScriptableObject
    {
        public enum Faction
        {
            VAMPIRE, WIZARD, WEREWOLF
        }

        [SerializeField] public List<FactionSet> items;

        public FactionCollection()
        {
            items = new List<FactionSet>();
        }

        /// <summary>
        /// The new instance's constructor has already created the empty items list that the copies
        /// are added to.
        /// </summary>
        public FactionCollection Clone()
        {
            FactionCollection clone = CreateInstance<FactionCollection>();
            foreach (FactionSet item in items)
            {
                clone.items.Add(item.Clone());
            }
            return clone;
        }

        /// <summary>
        /// Builds a temporary FactionSet only as a search key. Contains and IndexOf use
        /// FactionSet.Equals, which compares faction alone, and -1 means no stored set has that
        /// faction.
        /// </summary>
        public int IndexOf(Faction faction)
        {
            FactionSet factionSet = CreateInstance<FactionSet>();
            factionSet.faction = faction;
            if (!items.Contains(factionSet))
            {
                return -1;
            }
            return items.IndexOf(factionSet);
        }
    }
}
