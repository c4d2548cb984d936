/*
 * Builds the game's content in code. The constructor reads the tab-separated card file into
 * CardSpec assets and a starting collection, and fills the rarity and faction tables with one
 * placeholder entry per enum value. It then builds the card and tile prefabs and registers a
 * builder method for each of the three scene names with SceneManager. Each builder creates its
 * scene's objects, points the components' fields at each other and at the shared assets, and binds
 * buttons to component methods; the board scene also sets up the Animator's turn state machine.
 * Object names are looked up by name elsewhere, for example by Program.Show and Describe, so
 * renaming a child can break those lookups.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Talrario
{
    /// <summary>
    /// The engine's part: the card assets read from the data file, the card and tile prefabs,
    /// and the scenes built from the project's components as the game's scene files would hold them.
    /// </summary>
    public class Scenes
    {
        /// <summary>
        /// These assets are made once, and the same instances are assigned in every scene built
        /// rather than new ones per load.
        /// </summary>
        public CardSpecList allCards = ScriptableObject.CreateInstance<CardSpecList>();
        public CardCollection initialCollection = ScriptableObject.CreateInstance<CardCollection>();
        public CardCollection savedHand = ScriptableObject.CreateInstance<CardCollection>();
        public RarityCollection rarities = ScriptableObject.CreateInstance<RarityCollection>();
        public FactionCollection factions = ScriptableObject.CreateInstance<FactionCollection>();

        GameObject cardPrefab;
        GameObject tilePrefab;

        public Scenes(string cardsPath)
        {
            allCards.cards = new List<CardSpec>();
            initialCollection.items = new List<CardCollectionItem>();
            savedHand.items = new List<CardCollectionItem>();
            // [1..] skips the header row; an empty file throws, because the range starts past its
            // end.
            foreach (string line in File.ReadAllLines(cardsPath)[1..])
            {
                string[] column = line.Split('\t');
                // Columns: 0 is the name, 1 to 4 go to CardSpec's constructor in order, 5 is the
                // faction, 6 the rarity and 7 the starting count. A short row, a non-number or an
                // unknown enum name throws and stops the constructor.
                CardSpec spec = new CardSpec(column[0], int.Parse(column[1]), int.Parse(column[2]), int.Parse(column[3]), int.Parse(column[4]));
                spec.label = column[0];
                spec.faction = Enum.Parse<FactionCollection.Faction>(column[5]);
                spec.rarity = Enum.Parse<RarityCollection.Rarity>(column[6]);
                allCards.cards.Add(spec);
                int count = int.Parse(column[7]);
                // A count of 0 keeps the card in allCards but leaves it out of the starting
                // collection.
                if (count > 0)
                {
                    initialCollection.items.Add(new CardCollectionItem(spec, count));
                }
            }
            // Blank textures, one set per enum value, so every rarity and faction a card can have
            // gets an entry.
            foreach (RarityCollection.Rarity rarity in Enum.GetValues<RarityCollection.Rarity>())
            {
                rarities.items.Add(new RaritySet(rarity, new Texture(), new Texture(), new Texture(), new Texture()));
            }
            foreach (FactionCollection.Faction faction in Enum.GetValues<FactionCollection.Faction>())
            {
                factions.items.Add(new FactionSet(faction, new Texture(), new Texture()));
            }
            cardPrefab = BuildCardPrefab();
            tilePrefab = BuildTilePrefab();

            // Program.Start loads CollectionScene when no argument is given.
            SceneManager.AddScene("CollectionScene", BuildCollectionScene);
            SceneManager.AddScene("RulesScene", BuildRulesScene);
            SceneManager.AddScene("BoardScene", BuildBoardScene);
        }

        /// <summary>
        /// The child names here are the paths Program.Describe follows, such as Values/TopValue,
        /// Backgrounds/BlueBackGround and OptionalInfo/CardCount/CountValue. ToAsset takes the
        /// whole tree out of the scene, so only copies made from it appear in play.
        /// </summary>
        GameObject BuildCardPrefab()
        {
            GameObject card = new GameObject("Card");
            CardComponent component = card.AddComponent<CardComponent>();
            component.rarityCollection = rarities;
            component.factionCollection = factions;
            component.greenCount = new Texture { name = "GreenCount" };
            component.redCount = new Texture { name = "RedCount" };
            card.AddComponent<UICardComponent>();
            Child("Illustration", card.transform).AddComponent<MeshRenderer>();
            Child("Border", card.transform).AddComponent<MeshRenderer>();
            Transform decorations = Child("Decorations", card.transform).transform;
            foreach (string name in new[] { "Cross", "Glow", "Sphere" })
            {
                Child(name, decorations).AddComponent<MeshRenderer>();
            }
            Transform backgrounds = Child("Backgrounds", card.transform).transform;
            Child("BlueBackGround", backgrounds);
            Child("RedBackGround", backgrounds);
            Transform values = Child("Values", card.transform).transform;
            foreach (string name in new[] { "TopValue", "RightValue", "BottomValue", "LeftValue" })
            {
                Child(name, values).AddComponent<TextMesh>();
            }
            Transform info = Child("OptionalInfo", card.transform).transform;
            GameObject count = Child("CardCount", info);
            count.AddComponent<MeshRenderer>();
            Child("CountValue", count.transform).AddComponent<TextMesh>();
            Child("CardLabel", info).AddComponent<TextMesh>();
            Child("New", info);
            PlayerLoop.ToAsset(card);
            return card;
        }

        GameObject BuildTilePrefab()
        {
            GameObject tile = new GameObject("Tile");
            tile.AddComponent<TileComponent>();
            // Program.Show reads this child's active flag on every tile.
            Child("TileHighlight", tile.transform);
            PlayerLoop.ToAsset(tile);
            return tile;
        }

        void BuildCollectionScene()
        {
            GameObject boardObject = new GameObject("CollectionBoard");
            CollectionBoardComponent board = boardObject.AddComponent<CollectionBoardComponent>();
            // The persistence component gets the three card assets; it shares one object with the
            // board component.
            CollectionPersistanceComponent persistance = boardObject.AddComponent<CollectionPersistanceComponent>();
            persistance.allCards = allCards;
            persistance.initialCollection = initialCollection;
            persistance.savedHand = savedHand;
            board.cardPrefab = cardPrefab;
            board.playerDeck = Deck("HandDeck", UIDeckComponent.LayoutType.ROW, new Vector3(-2, -3, 0));

            CollectionPageComponent page = new GameObject("CollectionPage").AddComponent<CollectionPageComponent>();
            page.collectionDeck = Deck("CollectionDeck", UIDeckComponent.LayoutType.TABLE, new Vector3(-2.2f, 1.6f, 0));
            page.pageLabel = Label("PageLabel", page.transform);
            page.collectionProgressValueLabel = Label("ProgressLabel", page.transform);
            page.previousButton = MakeButton("Previous", page.PreviousPage);
            page.nextButton = MakeButton("Next", page.NextPage);
            page.collectionBoard = board;
            // Board and page hold references to each other.
            board.collection = page;

            board.acceptButton = MakeButton("Accept", board.Accept);
            board.acceptHotSeatButton = MakeButton("AcceptHotSeat", board.AcceptHotSeat);
            // Reset, Cancel and Rules are kept in no field; they are reached only through their
            // click listeners.
            MakeButton("Reset", board.Reset);
            MakeButton("Cancel", board.Cancel);
            MakeButton("Rules", board.LoadRulesScene);
            MakeCamera();
        }

        void BuildRulesScene()
        {
            RulesSceneComponent rules = new GameObject("Rules").AddComponent<RulesSceneComponent>();
            // The rules scene has no camera, only a button bound to the rules component.
            MakeButton("Back", rules.LoadCollectionScene);
        }

        void BuildBoardScene()
        {
            GameObject game = new GameObject("Game");
            Animator animator = game.AddComponent<Animator>();
            GameStateComponent gameState = game.AddComponent<GameStateComponent>();
            gameState.players = new List<Player>();
            // Two hand-layout decks at mirrored x of -2.7 and 2.7; the player list starts empty.
            gameState.playerDecks = new UIDeckComponent[] {
                Deck("Player1Deck", UIDeckComponent.LayoutType.HAND, new Vector3(-2.7f, 1.5f, 0)),
                Deck("Player2Deck", UIDeckComponent.LayoutType.HAND, new Vector3(2.7f, 1.5f, 0))
            };

            BoardComponent board = new GameObject("Board").AddComponent<BoardComponent>();
            // A null parent makes a root object. The off-board tile is inactive but gets a
            // TileHighlight child like the tile prefab, to match code that looks up tiles by name.
            GameObject outOfBoard = Child("OutOfBoard", null);
            outOfBoard.SetActive(false);
            board.outOfBoard = outOfBoard.AddComponent<TileComponent>();
            Child("TileHighlight", outOfBoard.transform);

            HudComponent hud = new GameObject("Hud").AddComponent<HudComponent>();
            gameState.board = hud.transform;
            // Both scores start as the text 5.
            Child("Player1Score", hud.transform).AddComponent<TextMesh>().text = "5";
            Child("Player2Score", hud.transform).AddComponent<TextMesh>().text = "5";
            hud.gameOver = Child("GameOver", hud.transform).AddComponent<GameOverComponent>();
            Transform panel = hud.gameOver.transform;
            Label("VictoryLabel", panel);
            Label("ChooseCardLabel", panel).text = "Choose a card";
            // These buttons and the game-over deck are made as roots and then moved under the
            // game-over panel, so they follow its active state.
            MakeButton("ContinueButton", hud.BackToMenu).transform.SetParent(panel);
            MakeButton("RestartButton", hud.RestartGame).transform.SetParent(panel);
            hud.gameOver.gameOverDeck = Deck("GameOverDeck", UIDeckComponent.LayoutType.ROW, new Vector3(-2, -2, -1));
            hud.gameOver.gameOverDeck.transform.SetParent(panel);

            GameObject indicator = new GameObject("TurnIndicator");
            // x 0 lies in the band Program.Show reports as none.
            indicator.transform.position = new Vector3(0, -1.77f, -1.5f);
            indicator.AddComponent<TurnIndicatorComponent>();
            MakeCamera();

            GameInitBehaviour init = ScriptableObject.CreateInstance<GameInitBehaviour>();
            init.allCardSpecs = allCards;
            init.cardPrefab = cardPrefab;
            init.tilePrefab = tilePrefab;
            // GameInit is added first, so it is the state entered on the animator's first tick.
            animator.AddState("GameInit", init);
            animator.AddState("NextPlayer", new NextPlayerBehaviour());
            animator.AddState("PickCard", new PickCardBehaviour());
            animator.AddState("PickTile", new PickTileBehaviour());
            animator.AddState("ResolveAction", new ResolveActionBehaviour());
            animator.AddState("GameOver", new GameOverBehaviour());
            // Transitions are checked in the order added, and every one waits for the nextState
            // trigger. The flow runs GameInit, NextPlayer, PickCard, PickTile. PickTile repeats
            // while changedCard is true and otherwise goes to ResolveAction. ResolveAction returns
            // to NextPlayer while noTilesLeft is false and ends in GameOver when it is true. A
            // bool never set reads as false.
            animator.AddTransition("GameInit", "NextPlayer", "nextState");
            animator.AddTransition("NextPlayer", "PickCard", "nextState");
            animator.AddTransition("PickCard", "PickTile", "nextState");
            animator.AddTransition("PickTile", "PickTile", "nextState", ("changedCard", true));
            animator.AddTransition("PickTile", "ResolveAction", "nextState", ("changedCard", false));
            animator.AddTransition("ResolveAction", "NextPlayer", "nextState", ("noTilesLeft", false));
            animator.AddTransition("ResolveAction", "GameOver", "nextState", ("noTilesLeft", true));
        }

        static GameObject Child(string name, Transform parent)
        {
            GameObject child = new GameObject(name);
            child.transform.SetParent(parent);
            return child;
        }

        static UIDeckComponent Deck(string name, UIDeckComponent.LayoutType layout, Vector3 position)
        {
            GameObject deckObject = new GameObject(name);
            deckObject.transform.position = position;
            UIDeckComponent deck = deckObject.AddComponent<UIDeckComponent>();
            deck.layoutType = layout;
            deck.visibilityType = UIDeckComponent.VisibilityType.VISIBLE;
            return deck;
        }

        static Text Label(string name, Transform parent)
        {
            return Child(name, parent).AddComponent<Text>();
        }

        static Button MakeButton(string name, Action onClick)
        {
            // The button is a root object; callers that want it under a panel reparent it.
            Button button = new GameObject(name).AddComponent<Button>();
            button.onClick.AddListener(onClick);
            return button;
        }

        static void MakeCamera()
        {
            // Called by the collection and board scenes, so each gets its own camera.
            GameObject camera = new GameObject("Main Camera");
            camera.AddComponent<Camera>();
            camera.AddComponent<CameraComponent>();
        }
    }
}
