/*
 * Runs the collection scene, where the player builds a hand of DECK_SIZE cards from an owned
 * collection and then starts a game. Start loads the saved collection and applies and saves any
 * count change passed in a scene message. It then gives a copy to the CollectionPageComponent and
 * rebuilds the saved hand by moving each card from that copy into playerDeck. Clicks arrive
 * through the static UICardComponent.OnCardClick event and move single cards between the page copy
 * and the hand, while initialCardCollection keeps the full owned counts. Accept, AcceptHotSeat,
 * Reset, Cancel and LoadRulesScene each remove the click handler before leaving.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Talrario
{
    public class CollectionBoardComponent : MonoBehaviour
    {

        public static int DECK_SIZE = 5;
        public static bool DEBUG_LOG = false;
        [SerializeField] public GameObject cardPrefab;
        [SerializeField] public UIDeckComponent playerDeck;
        [SerializeField] public Button acceptButton;
        [SerializeField] public Button acceptHotSeatButton;

        [SerializeField] public CollectionPersistanceComponent persistance;

        [SerializeField] public CollectionPageComponent collection;

        /// <summary>
        /// Full owned counts, including cards now in the hand. The page works on a clone that loses
        /// one card for each card moved into the hand.
        /// </summary>
        private CardCollection initialCardCollection;

        public CardCollection InitialCollection { get { return this.initialCardCollection; } }

        Player player = new Player(Player.BLUEPLAYER, false);

        // Use this for initialization
        void Start()
        {

            if (persistance == null)
            {
                persistance = GetComponent<CollectionPersistanceComponent>();
            }

            initialCardCollection = persistance.LoadCollection();

            // ReadAndDelete consumes the pending message. A collectionChange in it shifts one
            // card's count by its offset, and the result is written back to disk at once.
            SceneMessageComponent msg = SceneMessages.ReadAndDelete();
            if (msg != null && msg.collectionChange != null)
            {
                ChangeCardCountInCollection(initialCardCollection, msg.collectionChange.cardSpec, msg.collectionChange.count);
                persistance.SaveCollection(initialCardCollection);
            }
            
            // Must run before RefreshHand, because AddHandCard asks the page whether a card is
            // available, and the page needs this copy to answer.
            collection.InitCollectionPage(initialCardCollection);

            // The event is static, so it would keep calling this component after the scene is gone
            // unless the handler is removed on the way out.
            UICardComponent.OnCardClick += OnCardClick;

            RefreshHand();

            Refresh();
        }

        List<CardSpec> GetSelectedCardSpecs()
        {
            List<CardSpec> cards = new List<CardSpec>();
            foreach (UICardComponent child in playerDeck.cards)
            {
                cards.Add(child.GetComponent<CardComponent>().spec);
            }
            return cards;
        }

        /// <summary>
        /// Saves the hand, then builds a GameSpec with the blue human holding the selected cards
        /// and a red AI holding a NORMAL hand. That hand is generated from all cards, the owned
        /// collection and the player's hand. player1Collection gets the full owned collection, not
        /// the reduced page copy.
        /// </summary>
        public void Accept()
        {
            UICardComponent.OnCardClick -= OnCardClick;

            persistance.SaveHand(this.playerDeck);

            List<CardSpec> playerHand = this.GetSelectedCardSpecs();

            if (DEBUG_LOG)
            {
                DebugIAHand(playerHand);
            }

            List<CardSpec> AIHand = AIDeckGenerator.Generate(GetComponent<CollectionPersistanceComponent>().allCards, this.initialCardCollection, playerHand, AIDeckGenerator.Difficulty.NORMAL);
            SceneMessageComponent msg = SceneMessages.Create();
            msg.gameSpec = new GameSpec();
            msg.gameSpec.initialPlayerCards.Add(new Player(Player.BLUEPLAYER, false), playerHand);
            msg.gameSpec.initialPlayerCards.Add(new PlayerAI(Player.REDPLAYER), AIHand);
            msg.gameSpec.player1Collection = initialCardCollection;
            UnityEngine.SceneManagement.SceneManager.LoadScene("BoardScene");
        }

        /// <summary>
        /// Starts a two-human game in which both players are non-AI and receive the same selected
        /// card list. Unlike Accept, the hand is not saved and no collection is attached.
        /// </summary>
        public void AcceptHotSeat()
        {
            UICardComponent.OnCardClick -= OnCardClick;
            List<CardSpec> playerHand = this.GetSelectedCardSpecs();
            SceneMessageComponent msg = SceneMessages.Create();
            msg.gameSpec = new GameSpec();
            msg.gameSpec.initialPlayerCards.Add(new Player(Player.BLUEPLAYER, false), playerHand);
            msg.gameSpec.initialPlayerCards.Add(new Player(Player.REDPLAYER, false), playerHand);
            UnityEngine.SceneManagement.SceneManager.LoadScene("BoardScene");
        }

        /// <summary>
        /// Writes the default collection and an empty hand to disk, then reloads this scene so that
        /// Start rebuilds everything from those files.
        /// </summary>
        public void Reset()
        {
            UICardComponent.OnCardClick -= OnCardClick;
            CollectionPersistanceComponent persistance = GetComponent<CollectionPersistanceComponent>();
            persistance.SaveCollection(persistance.initialCollection);
            persistance.SaveHand(new UIDeckComponent());
            UnityEngine.SceneManagement.SceneManager.LoadScene("CollectionScene");
        }

        public void Cancel()
        {
            UICardComponent.OnCardClick -= OnCardClick;
            Application.Quit();
        }

        /// <summary>
        /// Instantiates cardPrefab under parent, turns it face up and initialises it for the blue
        /// player. The default total of -1 shows only item.count; any other value is passed as the
        /// total, as the collection page does with the owned count.
        /// </summary>
        public CardComponent CreateCard(CardCollectionItem item, Transform parent, int total = -1)
        {
            GameObject cardGo = Instantiate(cardPrefab, parent.position, Quaternion.identity, parent);
            cardGo.transform.rotation = UICardComponent.FRONT_VISIBLE;
            cardGo.transform.localScale = Vector3.one;
            CardComponent cardComponent = cardGo.GetComponent<CardComponent>();
            cardComponent.Init(player, item.cardSpec, false);
            if (total == -1)
            {
                cardComponent.SetCount(item.count);
            }
            else
            {
                cardComponent.SetCount(item.count, total);
            }
            
            return cardComponent;
        }

        /// <summary>
        /// Adjusts the first entry holding the same CardSpec object whose count would stay at zero
        /// or above. Example: count 1 with offset -1 becomes 0, and the entry stays in the list.
        /// With count 0 and offset -1, no entry qualifies and nothing changes. With no match and a
        /// positive offset, a new entry with that count is added. The list is then re-sorted by
        /// value sum, then by name.
        /// </summary>
        public void ChangeCardCountInCollection(CardCollection collection, CardSpec spec, int offset)
        {
            bool entryFound = false;
            foreach (CardCollectionItem entry in collection.items)
            {
                if (entry.cardSpec == spec && entry.count + offset >= 0)
                {
                    entryFound = true;
                    entry.count += offset;
                    break;
                }
            }

            if (!entryFound && offset > 0)
            {
                collection.items.Add(new CardCollectionItem(spec, offset));
            }
            collection.items.Sort();
        }

        /// <summary>
        /// Moves one copy from the page collection into the hand as a new card object with count 1.
        /// Does nothing when the page has no copy with a count above zero, so saved hand cards that
        /// are no longer owned are dropped.
        /// </summary>
        void AddHandCard(CardSpec card)
        {
            if (collection.ContainsCard(card))
            {
                collection.RemoveCard(card);
                playerDeck.AddCard(this.CreateCard(new CardCollectionItem(card, 1), playerDeck.transform).GetComponent<UICardComponent>());
            }
        }

        void RemoveHandCard(UICardComponent card)
        {
            collection.AddCard(card.GetComponent<CardComponent>().spec);
            playerDeck.DestroyCard(card);
        }

        /// <summary>
        /// Each saved entry adds one card, since SaveHand stores every hand card as its own entry
        /// with count 1.
        /// </summary>
        void RefreshHand()
        {
            CardCollection hand = persistance.LoadHand();
            foreach (var item in hand.items)
            {
                AddHandCard(item.cardSpec);
            }
        }

        public void Refresh()
        {
            collection.Refresh();
            playerDeck.RefreshLayout();
            acceptButton.interactable = acceptHotSeatButton.interactable= (playerDeck.Count() == CollectionBoardComponent.DECK_SIZE);
        }

        /// <summary>
        /// A card on the collection page joins the hand if it holds fewer than DECK_SIZE cards. Any
        /// other clicked card is treated as a hand card and sent back. Refresh then redraws the
        /// counts either way.
        /// </summary>
        void OnCardClick(UICardComponent card)
        {
            if (collection.collectionDeck.HasCard(card))
            {
                if (playerDeck.Count() < DECK_SIZE)
                {
                    this.AddHandCard(card.GetComponent<CardComponent>().spec);
                }
            }
            else
            {
                this.RemoveHandCard(card);
            }
            Refresh();
        }

        public void LoadRulesScene()
        {
            UICardComponent.OnCardClick -= OnCardClick;
            UnityEngine.SceneManagement.SceneManager.LoadScene("RulesScene");
        }

        /// <summary>
        /// Generates ten hands per difficulty against the given player hand and logs each hand's
        /// sum and its cards' sums as one message. Accept calls it only when DEBUG_LOG is set.
        /// </summary>
        void DebugIAHand(List<CardSpec> cardSpecs)
        {
            string log = "Player Sum : " + AIDeckGenerator.GetSum(cardSpecs) + "\n";
            log += "EASY\n";
            for (int i = 0; i < 10; i++)
            { 
                List<CardSpec> hand = AIDeckGenerator.Generate(GetComponent<CollectionPersistanceComponent>().allCards, this.initialCardCollection, cardSpecs, AIDeckGenerator.Difficulty.EASY);
                log += "Hand" + i +" Sum : " + AIDeckGenerator.GetSum(hand) + "\n";
                foreach (var card in hand)
                {
                    log += "\t" + card.label + " Sum : " + card.GetValueSum()+"\n";
                }
            }
            log += "NORMAL\n";
            for (int i = 0; i < 10; i++)
            {
                List<CardSpec> hand = AIDeckGenerator.Generate(GetComponent<CollectionPersistanceComponent>().allCards, this.initialCardCollection, cardSpecs, AIDeckGenerator.Difficulty.NORMAL);
                log += "Hand" + i + " Sum : " + AIDeckGenerator.GetSum(hand) + "\n";
                foreach (var card in hand)
                {
                    log += "\t" + card.label + " Sum : " + card.GetValueSum() + "\n";
                }
            }
            log += "HARD\n";
            for (int i = 0; i < 10; i++)
            {
                List<CardSpec> hand = AIDeckGenerator.Generate(GetComponent<CollectionPersistanceComponent>().allCards, this.initialCardCollection, cardSpecs, AIDeckGenerator.Difficulty.HARD);
                log += "Hand" + i + " Sum : " + AIDeckGenerator.GetSum(hand) + "\n";
                foreach (var card in hand)
                {
                    log += "\t" + card.label + " Sum : " + card.GetValueSum() + "\n";
                }
            }
            Debug.Log(System.DateTime.Now.ToString() + " - DEBUG IA DECK GENERATION\n" + log);
        }
    }
}
