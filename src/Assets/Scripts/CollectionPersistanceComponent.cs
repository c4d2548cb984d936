/*
 * Loads and saves the player's collection and hand as binary files under
 * Application.persistentDataPath, and holds the card catalogue plus the default collection and
 * hand assets. Saving converts to SavedCardCollection label and count pairs. Loading turns labels
 * back into specs through allCards and falls back to a clone of the default asset when there is no
 * file or it cannot be read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Talrario {
    public class CollectionPersistanceComponent : MonoBehaviour
    {

        [SerializeField] public CardSpecList allCards;

        [SerializeField] public CardCollection initialCollection;

        [SerializeField] public CardCollection savedHand;

        public CardCollection LoadCollection()
        {
            // Sorts the default asset in place, so the fallback clone comes out in
            // CardCollectionItem order.
            initialCollection.items.Sort();
            return Load(initialCollection, GetCollectionPath());
        }

        public CardCollection LoadHand()
        {
            return Load(savedHand, GetHandPath());
        }

        /// <summary>
        /// Any failure while opening or deserializing is logged and the default clone is returned,
        /// and the finally block closes the stream on both paths. Returning a clone keeps callers
        /// from editing the asset's items list.
        /// </summary>
        private CardCollection Load(CardCollection collection, string path)
        {
            if (File.Exists(path))
            {
                FileStream file = null;
                try
                {
                    BinaryFormatter bf = new BinaryFormatter();
                    bf.Binder = new SavedCollectionBinder();
                    file = File.Open(path, FileMode.Open);
                    SavedCardCollection save = (SavedCardCollection)bf.Deserialize(file);
                    return save.ToCardCollection(allCards);
                }
                catch (System.Exception e)
                {
                    Debug.LogError("Failed to load saved collection : " + e.Message);
                }
                finally
                {
                    if (file != null)
                        file.Close();
                }
            }
            return collection.Clone();
        }

        public void SaveCollection(CardCollection collection)
        {
            BinaryFormatter bf = new BinaryFormatter();
            // File.Create overwrites an existing save.
            FileStream file = File.Create(GetCollectionPath());
            bf.Serialize(file, SavedCardCollection.Create(collection));
            file.Close();
        }

        public void SaveHand(UIDeckComponent deck)
        {
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Create(GetHandPath());
            bf.Serialize(file, SavedCardCollection.Create(deck));
            file.Close();
        }

        string GetCollectionPath()
        {
            return Application.persistentDataPath + "/collection.gd";
        }

        string GetHandPath()
        {
            return Application.persistentDataPath + "/hand.gd";
        }

        /// <summary>
        /// Limits the formatter to the save types: the top object, its item class, an item array,
        /// and a List of items whose generic argument is the item's full name. Any other type name
        /// throws, and Load catches that and returns the default.
        /// </summary>
        private class SavedCollectionBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                string itemName = typeof(SavedCardCollectionItem).FullName;
                if (typeName == typeof(SavedCardCollection).FullName)
                    return typeof(SavedCardCollection);
                if (typeName == itemName)
                    return typeof(SavedCardCollectionItem);
                if (typeName == itemName + "[]")
                    return typeof(SavedCardCollectionItem[]);
                if (typeName.StartsWith("System.Collections.Generic.List`1[[" + itemName + ","))
                    return typeof(List<SavedCardCollectionItem>);
                throw new SerializationException("Unexpected type in saved collection: " + typeName);
            }
        }
    }
}
