/*
 * Converts collections and hands to and from a form BinaryFormatter can write, storing each card
 * only as its label and a count rather than as a CardSpec asset. A hand becomes one entry with
 * count 1 per card, so two copies of a card give two entries.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;

namespace Talrario
{
    [System.Serializable]
    public class SavedCardCollection
    {
        public List<SavedCardCollectionItem> items;

        public SavedCardCollection()
        {
            items = new List<SavedCardCollectionItem>();
        }

        public static SavedCardCollection Create(CardCollection collection)
        {
            SavedCardCollection save = new SavedCardCollection();
            foreach (CardCollectionItem item in collection.items)
            {
                save.items.Add(new SavedCardCollectionItem(item.cardSpec.label, item.count));
            }
            return save;
        }

        public static SavedCardCollection Create(UIDeckComponent deck)
        {
            SavedCardCollection save = new SavedCardCollection();
            foreach (UICardComponent card in deck.cards)
            {
                CardComponent cmp = card.GetComponent<CardComponent>();
                save.items.Add(new SavedCardCollectionItem(cmp.spec.label, 1));
            }
            return save;
        }

        /// <summary>
        /// Labels are resolved by FindByLabel, which takes the first spec with that label. Unknown
        /// labels are skipped with a warning, so a collection can come back shorter than it was
        /// saved.
        /// </summary>
        public CardCollection ToCardCollection(CardSpecList allCards)
        {
            CardCollection collection = ScriptableObject.CreateInstance<CardCollection>();
            collection.items = new List<CardCollectionItem>();
            foreach (SavedCardCollectionItem saveItem in items)
            {
                CardSpec spec = allCards.FindByLabel(saveItem.label);
                if (spec != null)
                {
                    collection.items.Add(new CardCollectionItem(spec, saveItem.count));
                }
                else
                {
                    Debug.LogWarning("Card not found while loading saved collection: " + saveItem.label);
                }
            }
            return collection;
        }
    }

    [System.Serializable]
    public class SavedCardCollectionItem
    {
        /// <summary>
        /// Matched against CardSpec.label on load, so changing a card's label makes older saves
        /// drop it.
        /// </summary>
        public string label;
        public int count;

        public SavedCardCollectionItem(string label, int count)
        {
            this.label = label;
            this.count = count;
        }
    }
}
