/*
 * Pairs a faction with its glow and sphere textures; equality depends on the faction alone.
 */
using UnityEngine;
using System;

namespace Talrario
{

    [System.Serializable]
    [CreateAssetMenu(fileName = "FactionSet", menuName = "Game > Faction set", order = 6)]
    public class FactionSet : ScriptableObject
    {
        [SerializeField] public FactionCollection.Faction faction;
        [SerializeField] public Texture glow;
        [SerializeField] public Texture sphere;

        public FactionSet()
        {
        }

        public FactionSet(FactionCollection.Faction faction)
        {
            this.faction = faction;
        }

        public FactionSet(FactionCollection.Faction faction, Texture glow, Texture sphere)
        {
            this.faction = faction;
            this.glow = glow;
            this.sphere = sphere;
        }

        public FactionSet Clone()
        {
            // Instantiate makes a new asset whose textures point to the same Texture objects.
            return Instantiate(this);
        }

        /// <summary>
        /// Sets with the same faction but different textures count as equal, which
        /// FactionCollection.IndexOf relies on when it searches with a bare key.
        /// </summary>
        public override bool Equals(object o)
        {
            if (o != null)
            {
                FactionSet other = (FactionSet)o;
                return this.faction == other.faction;
            }
            return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
