/*
 * Tests CollectionPersistanceComponent and the card data directly, without running the program.
 * Each test gets a component on its own temporary save folder, wired to the card list, starting
 * collection and saved hand read from Data/cards.tsv. Collections are built from labels and
 * compared as "label count" strings, so both order and counts are checked.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

namespace Talrario.Tests
{
    public class PersistenceTests
    {
        Scenes data = new Scenes(Path.Combine(AppContext.BaseDirectory, "Data", "cards.tsv"));
        CollectionPersistanceComponent persistance;

        /// <summary>
        /// xUnit builds the class for each test, so every test writes to its own new folder.
        /// </summary>
        public PersistenceTests()
        {
            Application.persistentDataPath = Directory.CreateTempSubdirectory("talrario").FullName;
            persistance = new GameObject("Collection").AddComponent<CollectionPersistanceComponent>();
            persistance.allCards = data.allCards;
            persistance.initialCollection = data.initialCollection;
            persistance.savedHand = data.savedHand;
        }

        CardCollection Collection(params (string label, int count)[] items)
        {
            CardCollection collection = ScriptableObject.CreateInstance<CardCollection>();
            collection.items = items.Select(i => new CardCollectionItem(data.allCards.FindByLabel(i.label), i.count)).ToList();
            return collection;
        }

        static string Describe(CardCollection collection)
        {
            return string.Join(", ", collection.items.Select(i => i.cardSpec.label + " " + i.count));
        }

        [Fact]
        public void ACollectionAndAHandAreSavedAndLoadedBackByLabel()
        {
            persistance.SaveCollection(Collection(("Thrall", 2), ("Elder Lich", 1)));
            UIDeckComponent hand = new GameObject("Hand").AddComponent<UIDeckComponent>();
            // The hand holds two copies of the same card.
            foreach (string label in new[] { "Alpha", "Alpha" })
            {
                CardComponent card = new GameObject("Card").AddComponent<CardComponent>();
                card.spec = data.allCards.FindByLabel(label);
                hand.AddCard(card.gameObject.AddComponent<UICardComponent>());
            }
            persistance.SaveHand(hand);

            Assert.Equal("Thrall 2, Elder Lich 1", Describe(persistance.LoadCollection()));
            CardCollection loadedHand = persistance.LoadHand();
            // A loaded hand has one item per card with count 1, not merged, and each item refers
            // to the same spec object as the card list.
            Assert.Equal("Alpha 1, Alpha 1", Describe(loadedHand));
            Assert.Same(data.allCards.FindByLabel("Alpha"), loadedHand.items[0].cardSpec);
        }

        [Fact]
        public void AForeignSaveFileIsReportedAndTheStartingCollectionUsed()
        {
            using (FileStream file = File.Create(Path.Combine(Application.persistentDataPath, "collection.gd")))
            {
                // This writes a valid BinaryFormatter stream that holds a list of strings rather
                // than a collection.
                new BinaryFormatter().Serialize(file, new List<string> { "Thrall" });
            }
            StringWriter errors = new StringWriter();
            TextWriter standardError = Console.Error;
            Console.SetError(errors);
            CardCollection loaded = persistance.LoadCollection();
            Console.SetError(standardError);

            Assert.Contains("Error: Failed to load saved collection", errors.ToString());
            Assert.Equal(Describe(data.initialCollection), Describe(loaded));
            // The fallback has the starting collection's contents but is a different object.
            Assert.NotSame(data.initialCollection, loaded);
        }

        [Fact]
        public void ACloneOfTheCardListKeepsEachCardsLabelAndData()
        {
            CardSpec original = data.allCards.FindByLabel("Bat Swarm");
            CardSpec clone = data.allCards.Clone().FindByLabel("Bat Swarm");
            Assert.NotSame(original, clone);
            // The clone keeps faction and rarity and compares equal to the original.
            Assert.Equal((FactionCollection.Faction.VAMPIRE, RarityCollection.Rarity.GOLD, 0), (clone.faction, clone.rarity, clone.CompareTo(original)));
        }

        [Fact]
        public void ChangingACardCountAddsRemovesAndNeverGoesBelowZero()
        {
            CollectionBoardComponent board = persistance.gameObject.AddComponent<CollectionBoardComponent>();
            CardCollection collection = Collection(("Alpha", 1));
            board.ChangeCardCountInCollection(collection, data.allCards.FindByLabel("Alpha"), 1);
            Assert.Equal("Alpha 2", Describe(collection));
            // Counts go down to zero and stay there: -2 from 2 gives 0, and a further -1 keeps 0.
            board.ChangeCardCountInCollection(collection, data.allCards.FindByLabel("Alpha"), -2);
            Assert.Equal("Alpha 0", Describe(collection));
            board.ChangeCardCountInCollection(collection, data.allCards.FindByLabel("Alpha"), -1);
            Assert.Equal("Alpha 0", Describe(collection));
            // Removing an absent card adds nothing, while adding one appends it with the given
            // count after the existing items.
            board.ChangeCardCountInCollection(collection, data.allCards.FindByLabel("Thrall"), -1);
            Assert.Equal("Alpha 0", Describe(collection));
            board.ChangeCardCountInCollection(collection, data.allCards.FindByLabel("Elder Lich"), 1);
            Assert.Equal("Alpha 0, Elder Lich 1", Describe(collection));
        }
    }
}
