/*
 * Plays whole matches by reading and clicking the printed screen. Accept starts a match,
 * optionally from a saved collection. Move plays one turn for whichever player's first hand card
 * highlights free tiles, choosing where to play by a capture count worked out from the printed
 * card sides. PlayToGameOver repeats Move, and PlayUntil retries seeds until a match ends with the
 * wanted outcome, so outcomes depend on the seeded randomness of Game.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Talrario.Tests
{
    /// <summary>
    /// Matches on the board, from the collection or alone, played through the example as a player would.
    /// </summary>
    public class BoardTests
    {
        /// <summary>
        /// When a collection is given, it is written through a fresh CollectionPersistanceComponent
        /// and the game restarts on the same save folder, so the collection scene loads it. The
        /// hand then takes the first five cards available, and the named button starts the match.
        /// </summary>
        static Game Accept(string button = "Accept", int seed = 0, params (string label, int count)[] collection)
        {
            Game game = new Game(seed: seed);
            if (collection.Length > 0)
            {
                CollectionPersistanceComponent persistance = new GameObject("Save").AddComponent<CollectionPersistanceComponent>();
                CardCollection saved = ScriptableObject.CreateInstance<CardCollection>();
                saved.items = collection.Select(i => new CardCollectionItem(game.program.scenes.allCards.FindByLabel(i.label), i.count)).ToList();
                persistance.SaveCollection(saved);
                game = game.Restart();
            }
            game.TakeHand();
            game.Click(button);
            return game;
        }

        // The move of the player whose turn it is: the card and free tile that take the most cards.
        // Returns that player's name.
        static string Move(Game game)
        {
            foreach (string deck in new[] { "Player1Deck:", "Player2Deck:" })
            {
                string[] hand = game.Section(deck);
                // Clicking the first card highlights free tiles only when it is that player's
                // turn, which is how the current player is found. A player with an empty hand is
                // skipped.
                if (hand.Length == 0 || !game.Click(hand[0]).Contains("(highlighted)"))
                {
                    continue;
                }
                string[] lines = game.screen.Split(Environment.NewLine);
                // Each tile line ends in "tile x y" with one-digit coordinates, read at offsets 5
                // and 7 past "tile". The next line holds the card on that tile when it begins with
                // "  ["; otherwise the tile is free and card is null.
                var tiles = lines.Select((line, i) => (line, i)).Where(t => t.line.Contains("] tile")).Select(t => (
                    t.line,
                    x: t.line[t.line.IndexOf("tile") + 5] - '0',
                    y: t.line[t.line.IndexOf("tile") + 7] - '0',
                    card: t.i + 1 < lines.Length && lines[t.i + 1].StartsWith("  [") ? lines[t.i + 1] : null)).ToList();
                // Sides are the four tokens after "card", numbered 0 to 3, with "A" counted as 10.
                // For "card 1 2 4 1 blue ...", side 2 is 4.
                int Side(string card, int side) => card.Split(' ')[card.Split(' ').ToList().IndexOf("card") + 1 + side] is var v && v == "A" ? 10 : int.Parse(v);
                string Colour(string card) => card.Contains(" blue") ? "blue" : "red";
                // Each tuple is (dx, dy, own side, facing side): the neighbour above (y-1) meets
                // own side 0 with its side 2, below meets 2 with 0, left meets 3 with 1, and right
                // meets 1 with 3. A neighbour counts when it holds a card of the other colour with
                // a lower facing side. For example, own side 2 = 4 against a red card below whose
                // side 0 is 3 adds one. A missing tile yields a default tuple with a null card and
                // counts nothing.
                int Captures(string card, int x, int y) => new[] { (0, -1, 0, 2), (0, 1, 2, 0), (-1, 0, 3, 1), (1, 0, 1, 3) }.Count(n =>
                    tiles.FirstOrDefault(t => t.x == x + n.Item1 && t.y == y + n.Item2).card is string other
                    && Colour(other) != Colour(card) && Side(card, n.Item3) > Side(other, n.Item4));
                // Every hand card is tried on every free tile. The sort is stable, so among equal
                // gains the earliest card, then the earliest tile, wins.
                var best = hand.SelectMany(card => tiles.Where(t => t.card == null).Select(t => (card, t.line, gain: Captures(card, t.x, t.y))))
                    .OrderByDescending(m => m.gain).First();
                game.Click(best.card);
                game.Click(best.line);
                // This turns "Player1Deck:" into "Player1", the name the turn indicator shows. A
                // null result means no hand could highlight a tile.
                return deck.Replace("Deck:", "");
            }
            return null;
        }

        static Game PlayToGameOver(Game game)
        {
            for (int turn = 0; turn < 10 && game.Line("VictoryLabel") == null; turn++)
            {
                Move(game);
            }
            return game;
        }

        static Game PlayUntil(string outcome, Func<int, Game> start, string shown = "VictoryLabel")
        {
            for (int seed = 1; seed <= 50; seed++)
            {
                Game game = PlayToGameOver(start(seed));
                // The default shown text is VictoryLabel itself, so only the outcome is checked
                // unless a caller asks for another line, such as " new".
                if (game.Line("VictoryLabel") == "VictoryLabel: " + outcome && game.Line(shown) != null)
                {
                    return game;
                }
            }
            throw new Exception("No match ended in " + outcome);
        }

        static string Values(string card)
        {
            return string.Join(" ", card.Substring(card.IndexOf("card")).Split(' ').Take(5));
        }

        // The lines of the board: its tiles and the cards on them.
        static string[] Board(Game game)
        {
            return game.screen.Split(Environment.NewLine).SkipWhile(l => !l.Contains("] tile")).ToArray();
        }

        static int Count(Game game, string text)
        {
            return game.Lines(text).Length;
        }

        [Fact]
        public void AcceptOpensTheBoardWithBothHandsAndARandomFirstPlayer()
        {
            Game game = Accept();
            Assert.Equal("Player1Score: 5", game.Line("Player1Score"));
            Assert.Equal("Player2Score: 5", game.Line("Player2Score"));
            Assert.Equal(5, Count(game, "blue"));
            Assert.Equal(5, Count(game, "red"));
            Assert.Equal(9, Count(game, "] tile"));
            Assert.Equal(5, game.Section("Player1Deck:").Length);
            // A hand of 4 means the AI moved first and has already placed a card, so across seeds
            // 1 to 8 both first players must occur.
            Assert.Equal(new[] { 4, 5 }, Enumerable.Range(1, 8).Select(seed => Accept(seed: seed).Section("Player2Deck:").Length).Distinct().Order());
        }

        [Fact]
        public void ATurnPlacesThePickedCardOnAFreeTileAndTheAIAnswers()
        {
            Game game = Accept(seed: 2);
            int placed = Board(game).Count(l => l.Contains("card"));
            // Clicking an opponent's card highlights nothing. The second such click below must
            // also leave the picked card and its highlighted tiles in place, since the tile is
            // read after that click.
            game.Click(game.Section("Player2Deck:")[0]);
            Assert.Null(game.Line("(highlighted)"));
            game.Click(game.Section("Player1Deck:")[0]);
            Assert.Equal(9 - placed, Count(game, "(highlighted)"));
            string picked = game.Section("Player1Deck:")[1];
            game.Click(picked);
            game.Click(game.Section("Player2Deck:")[0]);
            string tile = game.Line("(highlighted)");
            game.Click(tile);

            string[] board = Board(game);
            Assert.Equal(placed + 2, board.Count(l => l.Contains("card")));
            // The card line right after the clicked tile's "tile x y" line must carry the picked
            // card's values.
            Assert.Equal(Values(picked), Values(board.SkipWhile(l => !l.EndsWith(tile.Substring(tile.IndexOf("tile"), 8))).ElementAt(1)));
            Assert.Equal(4, game.Section("Player1Deck:").Length);
            Assert.Equal("Player1Score: " + Count(game, "blue"), game.Line("Player1Score"));
            Assert.Equal("Player2Score: " + Count(game, "red"), game.Line("Player2Score"));
            Assert.Null(game.Line("(highlighted)"));
        }

        [Fact]
        public void AWonCardIsChosenAndAddedToTheSavedCollection()
        {
            Game game = PlayUntil("Victory!", seed => Accept("Accept", seed, ("Apprentice", 1), ("Bat Swarm", 2), ("Wolf Cub", 1), ("Hedge Witch", 1)), " new");
            Assert.Equal("ChooseCardLabel: Choose a card", game.Line("ChooseCardLabel"));
            string[] board = Board(game);
            game.Click(board.First(l => l.Contains("card")));
            Assert.Null(game.Line("ContinueButton"));

            string won = game.Section("GameOverDeck:").First(l => l.EndsWith(" new"));
            game.Click(won);
            Assert.NotNull(game.Line("ContinueButton"));
            // After the choice, the won card is read as the first blue one in the game-over deck.
            // Its ending of 1/1 shows it joined the collection with one copy, and the restart
            // shows that this was saved.
            won = game.Section("GameOverDeck:").First(l => l.Contains(" blue \""));
            string label = won.Split('"')[1];
            game.Click("ContinueButton");
            Assert.EndsWith("\"" + label + "\" 1/1", game.Line(label));
            Assert.EndsWith("\"" + label + "\" 1/1", game.Restart().Line(label));
        }

        [Fact]
        public void TheAITakesALostCardOutOfTheSavedCollection()
        {
            Game game = PlayUntil("Defeat!", seed => Accept(seed: seed));
            Assert.Null(game.Line("ChooseCardLabel"));
            // Exactly one red card is listed after a defeat. The count after the slash starts at
            // the starting collection's count and must drop by one, both on screen and after a
            // restart.
            string label = Assert.Single(game.Section("GameOverDeck:"), l => l.Contains(" red \"")).Split('"')[1];
            int total = game.program.scenes.initialCollection.GetCardCount(game.program.scenes.allCards.FindByLabel(label));
            game.Click("ContinueButton");
            Assert.EndsWith("/" + (total - 1), game.Line(label));
            Assert.EndsWith("/" + (total - 1), game.Restart().Line(label));
        }

        [Fact]
        public void AHotSeatMatchIsPlayedByClicksAndLeavesTheCollection()
        {
            Game game = new Game();
            string[] collection = game.Section("CollectionDeck:");
            game.TakeHand();
            game.Click("AcceptHotSeat");
            Assert.Equal(game.Section("Player1Deck:").Select(Values).Order(), game.Section("Player2Deck:").Select(Values).Order());
            while (game.Line("VictoryLabel") == null)
            {
                string indicator = game.Line("TurnIndicator");
                // Move returns the player whose card highlighted tiles, and this must be the
                // player the indicator named before the move.
                Assert.Equal("TurnIndicator: " + Move(game), indicator);
            }
            Assert.Equal("TurnIndicator: none", game.Line("TurnIndicator"));
            if (game.Line("Draw!") == null)
            {
                Assert.Equal("VictoryLabel: Victory!", game.Line("VictoryLabel"));
                game.Click(game.Section("GameOverDeck:")[0]);
            }
            game.Click("ContinueButton");
            Assert.Equal(collection, game.Section("CollectionDeck:"));
        }

        [Fact]
        public void RestartStartsANewMatch()
        {
            Game game = PlayUntil("Defeat!", seed => Accept(seed: seed));
            game.Click("RestartButton");
            Assert.Equal("Player1Score: 5", game.Line("Player1Score"));
            Assert.Null(game.Line("VictoryLabel"));
            Assert.Equal(5, game.Section("Player1Deck:").Length);
            // Ten cards fill nine tiles, so exactly one card is left across the two hands at game
            // over.
            Assert.Equal(0, PlayToGameOver(game).Section("Player1Deck:").Length + game.Section("Player2Deck:").Length - 1);
        }

        [Fact]
        public void TheBoardSceneAlonePlaysTheHumanAgainstTheAIWithTheSameRule()
        {
            Game game = new Game("BoardScene");
            Assert.True(UnityEngine.Object.FindObjectOfType<GameStateComponent>().specs.same);
            Assert.Equal(5, Count(game, "blue"));
            Assert.Equal(5, Count(game, "red"));
            Assert.NotNull(PlayToGameOver(game).Line("VictoryLabel"));
        }
    }
}
