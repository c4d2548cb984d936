/*
 * Builds a three by three board of TileComponent GameObjects, plus one out-of-board tile, and
 * checks capture rules, scoring and the AI against it. xUnit runs the constructor again for each
 * test, so every test starts with new tiles and an emptied message queue. Each test calls
 * board.Init with its GameSpec before it places any card. Put only sets a tile's card, while Play
 * also runs ResolveAction on that tile, so the cards placed with Put are the neighbours a played
 * card can take. Tiles are indexed [x][y], and y 0 is the top row.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

namespace Talrario.Tests
{
    /// <summary>
    /// The rules the board rests on, through the project's components on tiles and cards as GameObjects.
    /// </summary>
    public class RuleTests
    {
        Player blue = new Player(Player.BLUEPLAYER, false);
        PlayerAI red = new PlayerAI(Player.REDPLAYER);
        BoardComponent board;
        TileComponent[][] tiles = new TileComponent[3][];

        public RuleTests()
        {
            // Reads and deletes queued scene messages until none is left, so nothing queued
            // earlier reaches these tests.
            while (SceneMessages.ReadAndDelete() != null)
            {
            }
            board = new GameObject("Board").AddComponent<BoardComponent>();
            // The plus-wall test puts a card on this tile to give the walls around the board their
            // values.
            board.outOfBoard = new GameObject("OutOfBoard").AddComponent<TileComponent>();
            for (int x = 0; x < 3; x++)
            {
                tiles[x] = new TileComponent[3];
                for (int y = 0; y < 3; y++)
                {
                    tiles[x][y] = new GameObject("Tile").AddComponent<TileComponent>();
                    tiles[x][y].x = x;
                    tiles[x][y].y = y;
                }
            }
        }

        CardComponent Card(Player player, int top, int right, int bottom, int left)
        {
            CardComponent card = new GameObject("Card").AddComponent<CardComponent>();
            // The AI test puts cards into a hand through GetComponent<UICardComponent>, so every
            // card needs this component.
            card.gameObject.AddComponent<UICardComponent>();
            // The name joins the four values in order top, right, bottom, left: 4, 5, 9, 5 gives
            // "card4595".
            card.spec = new CardSpec("card" + top + right + bottom + left, top, right, bottom, left);
            // Both owners start as the same player, and the asserts only read controllingPlayer.
            card.originalPlayer = card.controllingPlayer = player;
            return card;
        }

        CardComponent Put(int x, int y, CardComponent card)
        {
            tiles[x][y].card = card;
            return card;
        }

        void Play(int x, int y, CardComponent card)
        {
            Put(x, y, card);
            board.ResolveAction(tiles[x][y]);
        }

        [Fact]
        public void AHigherFacingValueTakesTheNeighbourAnEqualOrLowerOneDoesNot()
        {
            board.Init(new GameSpec(), tiles);
            CardComponent above = Put(1, 0, Card(red, 1, 1, 3, 1));
            CardComponent left = Put(0, 1, Card(red, 1, 5, 1, 1));
            CardComponent right = Put(2, 1, Card(red, 1, 1, 1, 6));
            CardComponent own = Put(1, 2, Card(blue, 1, 1, 1, 1));
            // Top 4 beats the bottom 3 above it. Left 5 equals the right 5 beside it, so that card
            // stays red. Right 5 is below the neighbouring left 6, so that card stays red too.
            Play(1, 1, Card(blue, 4, 5, 9, 5));
            Assert.Equal(blue, above.controllingPlayer);
            Assert.Equal(red, left.controllingPlayer);
            Assert.Equal(red, right.controllingPlayer);
            Assert.Equal(blue, own.controllingPlayer);
        }

        [Fact]
        public void TheSameRuleTakesTwoNeighboursWithEqualFacingValues()
        {
            board.Init(new GameSpec { same = true }, tiles);
            CardComponent above = Put(1, 0, Card(red, 9, 9, 4, 9));
            CardComponent left = Put(0, 1, Card(red, 9, 6, 9, 9));
            CardComponent alone = Put(2, 1, Card(red, 9, 9, 9, 2));
            // Each of the three sides matches its neighbour: top 4 with bottom 4, left 6 with
            // right 6, and right 2 with left 2. All three red cards are expected to turn blue.
            Play(1, 1, Card(blue, 4, 2, 1, 6));
            Assert.Equal(blue, above.controllingPlayer);
            Assert.Equal(blue, left.controllingPlayer);
            Assert.Equal(blue, alone.controllingPlayer);

            board.Init(new GameSpec { same = true }, tiles);
            CardComponent single = Put(0, 2, Card(red, 3, 9, 9, 9));
            Play(1, 2, Card(red, 9, 9, 9, 9));
            // Bottom 3 meets the top 3 of the card below it, but no other equal pair exists. One
            // match is not enough for Same, and 3 is not higher than 3, so that card stays red.
            Play(0, 1, Card(blue, 9, 9, 3, 9));
            Assert.Equal(red, single.controllingPlayer);
        }

        [Fact]
        public void UnderThePlusWallRuleAWallWhoseSumMatchesTakesTheNeighbour()
        {
            board.Init(new GameSpec { plusWall = true }, tiles);
            board.outOfBoard.card = Card(red, 5, 5, 5, 5);
            CardComponent right = Put(1, 1, Card(red, 9, 9, 9, 4));
            // Left 2 plus the wall's 5 gives 7, and right 3 plus the neighbour's left 4 also gives
            // 7. The normal rule fails here because 3 < 4, so only the plus-wall sum can take the
            // card.
            Play(0, 1, Card(blue, 1, 3, 1, 2));
            Assert.Equal(blue, right.controllingPlayer);
        }

        [Fact]
        public void TheScoresNameTheWinnerTheLoserOrADraw()
        {
            board.Init(new GameSpec(), tiles);
            Put(0, 0, Card(blue, 1, 1, 1, 1));
            Put(1, 0, Card(red, 1, 1, 1, 1));
            Put(2, 0, Card(red, 1, 1, 1, 1));
            // Scores count the cards each player controls on the board: one blue card and two red
            // cards.
            Dictionary<Player, int> scores = board.ComputeBoardScores();
            Assert.Equal(1, scores[blue]);
            Assert.Equal(2, scores[red]);

            GameStateComponent state = new GameObject("Game").AddComponent<GameStateComponent>();
            state.players = new List<Player> { blue, red };
            blue.score = 4;
            red.score = 6;
            Assert.Equal(red, state.GetWinningPlayer());
            Assert.Equal(blue, state.GetLosingPlayer());
            blue.score = 6;
            red.score = 4;
            Assert.Equal(blue, state.GetWinningPlayer());
            Assert.Equal(red, state.GetLosingPlayer());
            // With both scores at 6, neither a winner nor a loser is returned.
            red.score = 6;
            Assert.Null(state.GetWinningPlayer());
            Assert.Null(state.GetLosingPlayer());
        }

        [Fact]
        public void TheAITakesACapturingMoveWhenThereIsOneAndStillPlaysWhenNot()
        {
            board.Init(new GameSpec(), tiles);
            UIDeckComponent hand = new GameObject("Hand").AddComponent<UIDeckComponent>();
            CardComponent weak = Card(red, 1, 1, 1, 1);
            CardComponent strong = Card(red, 1, 1, 1, 8);
            hand.AddCard(weak.GetComponent<UICardComponent>());
            hand.AddCard(strong.GetComponent<UICardComponent>());
            red.InitIA(hand, board);

            PlayerAIAction first = red.Play();
            Assert.NotNull(first.card);
            // The chosen tile still has no card, so Play only picks a move and does not place the
            // card.
            Assert.Null(first.tile.card);

            // Only the strong card's left 8 can beat this card's right 5, and only from tile
            // (1,0). The weak card's values of 1 beat nothing.
            Put(0, 0, Card(blue, 1, 5, 1, 1));
            PlayerAIAction capture = red.Play();
            Assert.Equal(strong, capture.card);
            Assert.Equal(tiles[1][0], capture.tile);
        }

        [Fact]
        public void TheAIListsEachFreeNeighbourOnceAndOnlyTheNeighboursItCanSave()
        {
            board.Init(new GameSpec(), tiles);
            red.InitIA(new GameObject("Hand").AddComponent<UIDeckComponent>(), board);
            Put(0, 0, Card(red, 1, 1, 1, 1));
            Put(1, 0, Card(red, 1, 1, 1, 1));
            Put(2, 0, Card(red, 1, 1, 1, 1));
            // Of the neighbours of (0,1), tile (0,0) holds a card, so only (0,2) and (1,1) are
            // expected. They must come in this order, and each must appear once.
            Assert.Equal(new[] { tiles[0][2], tiles[1][1] }, red.aiTools.GetFreeTiles(tiles[0][1]).tiles.Select(t => t.tile));
            // Of the four neighbours of (1,1), only (1,0) holds a card.
            Assert.Equal(new[] { tiles[1][0] }, red.aiTools.GetSavableTiles(tiles[1][1]).tiles.Select(t => t.tile));
        }

        [Fact]
        public void TheAIDeckHasFiveCardsOfTheListAtEachDifficulty()
        {
            Scenes data = new Scenes(System.IO.Path.Combine(System.AppContext.BaseDirectory, "Data", "cards.tsv"));
            List<CardSpec> hand = data.initialCollection.items.Take(5).Select(item => item.cardSpec).ToList();
            foreach (AIDeckGenerator.Difficulty difficulty in new[] { AIDeckGenerator.Difficulty.EASY, AIDeckGenerator.Difficulty.NORMAL, AIDeckGenerator.Difficulty.HARD })
            {
                List<CardSpec> deck = AIDeckGenerator.Generate(data.allCards, data.initialCollection, hand, difficulty);
                Assert.Equal(5, deck.Count);
                Assert.All(deck, card => Assert.Contains(card, data.allCards.cards));
                // Counts distinct gold cards and distinct silver cards separately, and each count
                // must stay below the difficulty's integer value.
                Assert.All(new[] { RarityCollection.Rarity.GOLD, RarityCollection.Rarity.SILVER }, rarity => Assert.True(deck.Where(card => card.rarity == rarity).Distinct().Count() < (int)difficulty));
            }

            CardSpecList noCommons = ScriptableObject.CreateInstance<CardSpecList>();
            noCommons.cards = data.allCards.cards.Where(card => card.rarity != RarityCollection.Rarity.COMMON).ToList();
            // Runs the generator on a list that has no common card. Racing it against a ten-second
            // delay makes a generator that never returns fail the test instead of hanging the test
            // run.
            Task generate = Task.Run(() => AIDeckGenerator.Generate(noCommons, data.initialCollection, hand, AIDeckGenerator.Difficulty.EASY));
            Assert.Same(generate, Task.WhenAny(generate, Task.Delay(10000)).Result);
        }
    }
}
