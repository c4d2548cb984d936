/*
 * Checks the collection scene through a new Game for each test, since xUnit builds the class per
 * test: paging by buttons, by axis and by held input, moving cards between the collection and a
 * five-card hand, saving and reset, the rules screen, quitting and camera fitting. Card lines read
 * "card", four sides, a colour, the quoted label and a count of copies left over copies owned.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Talrario.Tests
{
    /// <summary>
    /// The collection and rules screens, played through the example as a player would.
    /// </summary>
    public class CollectionTests
    {
        Game game = new Game();

        [Fact]
        public void TheCollectionOpensOnItsFirstPage()
        {
            Assert.Equal("PageLabel: 1 / 2", game.Line("PageLabel"));
            // The twelve listed cards fill ten on this page and two on the next.
            Assert.Equal("ProgressLabel: 12 / 15", game.Line("ProgressLabel"));
            Assert.Equal(10, game.Section("CollectionDeck:").Length);
            Assert.EndsWith("card 1 2 4 1 blue \"Bat Swarm\" 2/2", game.Line("Bat Swarm"));
            Assert.EndsWith("Accept (disabled)", game.Line("Accept"));
            Assert.EndsWith("AcceptHotSeat (disabled)", game.Line("AcceptHotSeat"));
            Assert.Empty(game.Section("HandDeck:"));
        }

        [Fact]
        public void TheButtonsAndTheAxisTurnThePages()
        {
            Assert.EndsWith("Previous (disabled)", game.Line("Previous"));
            game.Click("Next");
            Assert.Equal("PageLabel: 2 / 2", game.Line("PageLabel"));
            Assert.Equal(new[] { "Elder Lich", "Pack Lord" }, game.Section("CollectionDeck:").Select(l => l.Split('"')[1]));
            Assert.EndsWith("Next (disabled)", game.Line("Next"));
            game.Click("Previous");
            Assert.Equal("PageLabel: 1 / 2", game.Line("PageLabel"));
            game.Do("right");
            Assert.Equal("PageLabel: 2 / 2", game.Line("PageLabel"));
            game.Do("right");
            // A further right on the last page keeps it there; the pages do not wrap.
            Assert.Equal("PageLabel: 2 / 2", game.Line("PageLabel"));
            game.Do("left");
            Assert.Equal("PageLabel: 1 / 2", game.Line("PageLabel"));
            // An unknown item number answers with an error text and changes nothing. The page
            // label is the screen's second line.
            Assert.StartsWith("Unknown", game.Do("click 99"));
            Assert.Equal("PageLabel: 1 / 2", game.Do("left").Split(Environment.NewLine)[1]);

            // Four per page makes three pages. Holding the axis at 1 for twenty frames moves only
            // one page, from 1 to 2, and Show reprints the screen without a command.
            CollectionPageComponent.CARDS_PER_PAGE = 4;
            for (int frame = 0; frame < 20; frame++)
            {
                Input.SetAxis("Horizontal", 1);
                PlayerLoop.Frame();
            }
            Assert.Equal("PageLabel: 2 / 3", game.program.Show().Split(Environment.NewLine)[1]);
        }

        [Fact]
        public void CardsMoveBetweenTheCollectionAndAHandOfFive()
        {
            game.Click("\"Apprentice\"");
            // The first number counts copies still in the collection; the only copy is now in the
            // hand.
            Assert.EndsWith("\"Apprentice\" 0/1", game.Line("Apprentice"));
            Assert.Equal(1, game.HandCount());
            // With no copy left, a further click adds nothing.
            game.Click("\"Apprentice\"");
            Assert.Equal(1, game.HandCount());
            game.Click(game.Section("HandDeck:")[0]);
            Assert.EndsWith("\"Apprentice\" 1/1", game.Line("Apprentice"));
            Assert.Equal(0, game.HandCount());

            game.TakeHand();
            Assert.EndsWith("] Accept", game.Line("Accept"));
            Assert.EndsWith("AcceptHotSeat", game.Line("AcceptHotSeat"));
            // A full hand refuses a sixth card, and the copy stays in the collection.
            game.Click("\"Countess\" 1/1");
            Assert.Equal(5, game.HandCount());
            Assert.EndsWith("\"Countess\" 1/1", game.Line("Countess"));
            game.Click(game.Section("HandDeck:")[0]);
            Assert.EndsWith("Accept (disabled)", game.Line("Accept"));
        }

        [Fact]
        public void TheHandIsSavedOnAcceptAndADamagedSaveIsReported()
        {
            game.TakeHand();
            // Item numbers can differ after a restart, so hand lines are compared from the closing
            // bracket on.
            string[] hand = game.Section("HandDeck:").Select(l => l.Substring(l.IndexOf(']'))).ToArray();
            game.Click("Accept");
            Assert.True(File.Exists(Path.Combine(game.dataPath, "hand.gd")));
            // Only the collection save is damaged; the hand save stays valid.
            File.WriteAllText(Path.Combine(game.dataPath, "collection.gd"), "not a save");

            StringWriter errors = new StringWriter();
            TextWriter standardError = Console.Error;
            Console.SetError(errors);
            // Console.Error is swapped only around the restart, to capture the load error.
            game = game.Restart();
            Console.SetError(standardError);

            Assert.Contains("Error: Failed to load saved collection", errors.ToString());
            Assert.Equal(hand, game.Section("HandDeck:").Select(l => l.Substring(l.IndexOf(']'))));
            // Bat Swarm at 0/2 shows that the restored hand's copies are taken out of the starting
            // collection.
            Assert.EndsWith("\"Bat Swarm\" 0/2", game.Line("Bat Swarm"));
        }

        [Fact]
        public void ResetRestoresTheStartingCollectionAndAnEmptyHand()
        {
            game.TakeHand();
            game.Click("Accept");
            CollectionPersistanceComponent persistance = new GameObject("Save").AddComponent<CollectionPersistanceComponent>();
            CardCollection collection = ScriptableObject.CreateInstance<CardCollection>();
            collection.items = new[] { new CardCollectionItem(game.program.scenes.allCards.FindByLabel("Thrall"), 3) }.ToList();
            persistance.SaveCollection(collection);
            game = game.Restart();
            // A saved collection replaces the starting one entirely: Thrall is the only card
            // listed.
            Assert.EndsWith("\"Thrall\" 3/3", Assert.Single(game.Section("CollectionDeck:")));

            game.Click("Reset");
            Assert.Empty(game.Section("HandDeck:"));
            Assert.Equal(10, game.Section("CollectionDeck:").Length);
            Assert.EndsWith("\"Apprentice\" 1/1", game.Line("Apprentice"));
            // Reset also clears the saved hand, so a restart still has none.
            Assert.Equal(0, game.Restart().HandCount());
        }

        [Fact]
        public void RulesOpensAndBackReturnsToACollectionWhoseClicksWorkOnce()
        {
            game.Click("Rules");
            Assert.Equal(new[] { "== RulesScene", "[1] Back" }, game.screen.Split(Environment.NewLine));
            game.Click("Back");
            // After Back, one click must move exactly one card: collection clicks are handled
            // once, not once per visit.
            game.Click("\"Bat Swarm\"");
            Assert.Equal(1, game.HandCount());
            Assert.EndsWith("\"Bat Swarm\" 1/2", game.Line("Bat Swarm"));
        }

        [Fact]
        public void CancelEndsTheProgram()
        {
            Assert.Equal("Quit.", game.Click("Cancel"));
            Assert.True(PlayerLoop.quitRequested);
        }

        [Fact]
        public void TheCameraFitsTheScreen()
        {
            Camera camera = UnityEngine.Object.FindObjectOfType<Camera>();
            Assert.Equal(2.36f, camera.orthographicSize);
            Screen.width = 720;
            Screen.height = 1280;
            // Ten frames let the camera fit the portrait screen. The landscape values set
            // afterwards get no frame, so the checked size, 4.16 times height over width (about
            // 7.396), is still the portrait one; they put the shared Screen back.
            PlayerLoop.Frames(10);
            Screen.width = 1280;
            Screen.height = 720;
            Assert.Equal(4.16f * 1280 / 720, camera.orthographicSize, 3);
        }
    }
}
