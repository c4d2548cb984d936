/*
 * Pairs a rarity with its cross, banner and border textures; equality depends on the rarity alone.
 */
using System;
using UnityEngine;

namespace Talrario
{

    [System.Serializable]
    [CreateAssetMenu(fileName = "RaritySet", menuName = "Game > Rarity set", order = 4)]
    public class RaritySet : ScriptableObject
    {
        [SerializeField] public RarityCollection.Rarity rarity;
        [SerializeField] public Texture cross;
        [SerializeField] public Texture longBanner;
        [SerializeField] public Texture shortBanner;
        [SerializeField] public Texture border;

        public RaritySet()
        {
        }

        public RaritySet(RarityCollection.Rarity rarity)
        {
            this.rarity = rarity;
        }

        /// <summary>
        /// Chains to the rarity constructor, then sets the four textures.
        /// </summary>
        public RaritySet(RarityCollection.Rarity rarity, Texture cross, Texture longBanner, Texture shortBanner, Texture border) : this(rarity)
        {
            this.cross = cross;
            this.longBanner = longBanner;
            this.shortBanner = shortBanner;
            this.border = border;
        }

        public RaritySet Clone()
        {
            // Instantiate makes a new asset whose textures point to the same Texture objects.
            return Instantiate(this);
        }

        /// <summary>
        /// Only rarity is compared, so sets that differ in textures are equal. This lets
        /// RarityCollection.IndexOf find a set from a key holding just the rarity.
        /// </summary>
        public override bool Equals(object o)
        {
            if (o != null)
            {
                RaritySet other = (RaritySet)o;
                return this.rarity == other.rarity;
            }
            return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
