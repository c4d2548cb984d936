/*
 * Defines card specs, each with a label, art, faction, rarity and four side values, plus
 * CardSpecList, the catalogue of all specs. Specs order by the sum of their four values and then
 * by object name, which is the order collections sort by. The list can be searched by label,
 * sorted in place by power or by label, and copied with new spec objects.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Talrario
{

    [CreateAssetMenu(fileName = "Cards", menuName = "Game > Cards", order = 0)]
    public class CardSpecList : ScriptableObject
    {
        [SerializeField] public List<CardSpec> cards;

        internal int Count
        {
            get
            {
                return this.cards.Count;
            }
        }

        /// <summary>
        /// Linear search that returns the first spec with an equal label, or null.
        /// </summary>
        public CardSpec FindByLabel(string label)
        {
            foreach (CardSpec card in this.cards)
            {
                if (card.label == label)
                {
                    return card;
                }
            }
            return null;
        }

        private void Swap(int i)
        {
            CardSpec tmp = this.cards[i];
            this.cards[i] = this.cards[i + 1];
            this.cards[i + 1] = tmp;
        }

        /// <summary>
        /// One bubble pass in ascending value-sum order, repeated recursively until a pass makes no
        /// swap. Sums 9, 7, 6 become 7, 6, 9 after the first pass and 6, 7, 9 after the second; the
        /// third pass swaps nothing and ends.
        /// </summary>
        public void SortPower()
        {
            bool swap = false;
            for (int i = 0; i < this.cards.Count - 1; i++)
            {
                if (this.cards[i].GetValueSum() > this.cards[i + 1].GetValueSum())
                {
                    this.Swap(i);
                    swap = true;
                }
            }
            if (swap)
            {
                this.SortPower();
            }
        }

        /// <summary>
        /// Same scheme, ordered by label with string.CompareTo.
        /// </summary>
        public void SortName()
        {
            bool swap = false;
            for (int i = 0; i < this.cards.Count - 1; i++)
            {
                if (this.cards[i].label.CompareTo(this.cards[i + 1].label) > 0)
                {
                    this.Swap(i);
                    swap = true;
                }
            }
            if (swap)
            {
                this.SortName();
            }
        }

        public CardSpecList Clone()
        {
            CardSpecList clone = CreateInstance<CardSpecList>();
            clone.cards = new List<CardSpec>();
            foreach (CardSpec current in this.cards)
            {
                CardSpec card = Instantiate(current);
                // Instantiate adds a clone suffix to the name, and CompareTo relies on the name,
                // so the original name is restored.
                card.name = current.name;
                clone.cards.Add(card);
            }
            return clone;
        }
    }

    [System.Serializable]
    [CreateAssetMenu(fileName = "Card", menuName = "Game > Card", order = 1)]
    public class CardSpec : ScriptableObject, IComparable
    {
        [SerializeField] public string label;
        [SerializeField] public Texture illustration;
        [SerializeField] public FactionCollection.Faction faction;
        [SerializeField] public RarityCollection.Rarity rarity;
        [SerializeField] public int valueTop;
        [SerializeField] public int valueRight;
        [SerializeField] public int valueBottom;
        [SerializeField] public int valueLeft;

        public CardSpec() { }

        public CardSpec(string name, int top, int right, int bottom, int left) : this(top, right, bottom, left)
        {
            this.name = name;
        }

        public CardSpec(int top, int right, int bottom, int left)
        {
            this.valueTop = top;
            this.valueRight = right;
            this.valueBottom = bottom;
            this.valueLeft = left;
        }

        /// <summary>
        /// Example: sides 3, 5, 2 and 7 sum to 17.
        /// </summary>
        public int GetValueSum()
        {
            int sum = 0;
            foreach (int val in this.GetValues())
            {
                sum += val;
            }
            return sum;
        }

        public int[] GetValues()
        {
            return new int[] { valueTop, valueRight, valueBottom, valueLeft };
        }

        public int GetMaxValue()
        {
            return Mathf.Max(valueTop, Mathf.Max(valueRight, Mathf.Max(valueBottom, valueLeft)));
        }

        public string[] GetValueStrings()
        {
            return new string[] { ValueToString(valueTop), ValueToString(valueRight), ValueToString(valueBottom), ValueToString(valueLeft) };
        }

        /// <summary>
        /// A side value of 10 is shown as "A"; any other value is shown as its digits.
        /// </summary>
        public string ValueToString(int i)
        {
            return (i == 10) ? "A" : i.ToString();
        }

        /// <summary>
        /// The sign follows the value-sum difference, with ties broken by name; sums 17 and 15 give
        /// 2. A null argument or another type returns 1.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj != null && obj.GetType() == this.GetType())
            {
                int comp = this.GetValueSum() - ((CardSpec)obj).GetValueSum();
                return (comp != 0) ? comp : this.name.CompareTo(((CardSpec)obj).name);
            }
            return 1;
        }
    }

}
