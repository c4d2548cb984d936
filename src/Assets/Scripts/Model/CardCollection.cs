/*
 * Stores CardSpec entries with counts as a ScriptableObject and answers count and membership
 * queries. Lookups match with CardSpec.CompareTo, so a card is found when its value sum and name
 * are equal.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Talrario
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "CardCollection", menuName = "Game > Card collection", order = 2)]
    public class CardCollection : ScriptableObject
    {

        [SerializeField] public List<CardCollectionItem> items;

        /// <summary>
        /// The new item objects share the same CardSpec references, so count changes on the clone
        /// leave the original's counts untouched.
        /// </summary>
        public CardCollection Clone()
        {
            CardCollection clone = CreateInstance<CardCollection>();
            clone.items = new List<CardCollectionItem>();
            foreach (CardCollectionItem item in this.items)
            {
                clone.items.Add(item.Clone());
            }
            return clone;
        }

        public int GetAllCardCount()
        {
            int count = 0;
            foreach(CardCollectionItem item in items)
            {
                count += item.count;
            }
            return count;
        }

        /// <summary>
        /// Returns the count of the first match, or 0 when no entry matches.
        /// </summary>
        public int GetCardCount(CardSpec card)
        {
            foreach (CardCollectionItem item in items)
            {
                if(item.cardSpec.CompareTo(card) == 0)
                {
                    return item.count;
                }
            }
            return 0;
        }

        /// <summary>
        /// Counts list entries, including any whose count has dropped to zero.
        /// </summary>
        public int GetDistinctCardCount()
        {
            return items.Count;
        }

        /// <summary>
        /// A null items list yields false, and an entry only counts if its count is above zero.
        /// </summary>
        public bool ContainsCard(CardSpec card)
        {
            if (items == null) return false;
            foreach (CardCollectionItem item in items)
            {
                if (item.cardSpec.CompareTo(card) == 0 && item.count > 0)
                {
                    return true;
                }
            }
            return false;
        }
        
    }

    [System.Serializable]
    public class CardCollectionItem : System.IComparable {

        [SerializeField] public CardSpec cardSpec;
        [SerializeField] public int count = 1;

        public CardCollectionItem() { }

        public CardCollectionItem(CardSpec cardSpec, int count)
        {
            this.cardSpec = cardSpec;
            this.count = count;
        }

        public CardCollectionItem Clone()
        {
            return new CardCollectionItem(this.cardSpec, this.count);
        }

        /// <summary>
        /// Orders by the card spec. A null spec or a non-item argument returns 1, placing this item
        /// after the other.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (cardSpec != null && obj!= null && obj.GetType() == this.GetType())
            {
                return cardSpec.CompareTo(((CardCollectionItem)obj).cardSpec);
            }
            else return 1;
        }
    }
}
