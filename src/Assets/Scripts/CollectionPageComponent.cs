/*
 * Shows one page of a working copy of the owned collection inside collectionDeck and pages through
 * it with buttons or the horizontal input axis. CollectionBoardComponent supplies the copy through
 * InitCollectionPage, changes its counts through AddCard and RemoveCard, and calls Refresh, which
 * destroys and rebuilds the visible cards. Each card shows its available count from the copy
 * against its owned count from the board's InitialCollection.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Talrario
{
    public class CollectionPageComponent : MonoBehaviour
    {

        public static int CARDS_PER_PAGE = 2*UIDeckComponent.CARDS_PER_ROW_TABLE;

        [SerializeField] public UIDeckComponent collectionDeck;

        [SerializeField] public Text pageLabel;
        [SerializeField] public Text collectionProgressValueLabel;
        [SerializeField] public Button previousButton;
        [SerializeField] public Button nextButton;
        [SerializeField] public CollectionBoardComponent collectionBoard;

        /// <summary>
        /// Static, so the page index is shared by all instances and is not reset when a new
        /// instance starts.
        /// </summary>
        private static int currentPage = 0;
        private float lastHorizontal = 0;

        private CardCollection cardCollection;

        // Use this for initialization
        void Start()
        {
            if (this.cardCollection == null)
            {
                this.cardCollection = new CardCollection();
            }
        }

        // Update is called once per frame
        void Update()
        {
            float horizontal = Input.GetAxis("Horizontal");
            // Pages turn only when the axis crosses zero, so holding a direction moves one page
            // rather than one page per frame.
            if (horizontal < 0 && lastHorizontal >= 0)
            {
                PreviousPage();
            }
            else if (horizontal > 0 && lastHorizontal <= 0) {
                NextPage();
            }
            lastHorizontal = horizontal;
        }

        public void InitCollectionPage(CardCollection initialCardCollection)
        {
            // Cloned so that moving cards into the hand never changes the board's owned counts.
            // The progress label counts list entries against the size of the card catalogue.
            cardCollection = initialCardCollection.Clone();
            collectionProgressValueLabel.text = initialCardCollection.GetDistinctCardCount() + " / " + collectionBoard.persistance.allCards.cards.Count;
        }

        public void Refresh()
        {
            ShowCardsPage();
        }

        void ShowCardsPage()
        {
            collectionDeck.DestroyAllCards();
            // Covers the index range of currentPage and stops early at the end of the list. With
            // 10 cards per page, page 2 covers items 20 to 29.
            for (int i = currentPage * CARDS_PER_PAGE; i < (currentPage + 1) * CARDS_PER_PAGE; i++)
            {
                if (i < cardCollection.items.Count)
                {
                    int cardTotalCount = this.collectionBoard.InitialCollection.GetCardCount(cardCollection.items[i].cardSpec);
                    CardComponent cardComponent = collectionBoard.CreateCard(cardCollection.items[i], collectionDeck.transform, cardTotalCount);
                    cardComponent.SetLabelEnabled(true);
                    collectionDeck.AddCard(cardComponent.GetComponent<UICardComponent>());
                }
                else
                {
                    break;
                }
            }
            collectionDeck.RefreshLayout();
            foreach (var card in this.collectionDeck.cards)
            {
                card.JumpToTargetPosition();
            }
            pageLabel.text = (currentPage + 1) + " / " + (GetMaxPage() + 1);

            previousButton.interactable = currentPage > 0;
            nextButton.interactable = currentPage < GetMaxPage();
        }

        public void AddCard(CardSpec card)
        {
            collectionBoard.ChangeCardCountInCollection(this.cardCollection, card, 1);
        }

        public void RemoveCard(CardSpec card)
        {
            collectionBoard.ChangeCardCountInCollection(this.cardCollection, card, -1);
        }

        public void PreviousPage()
        {
            if (currentPage > 0)
            {
                currentPage--;
                Refresh();
            }
        }

        public void NextPage()
        {
            if (currentPage < GetMaxPage())
            {
                currentPage++;
                Refresh();
            }
        }

        public bool ContainsCard(CardSpec card)
        {
            return this.cardCollection.ContainsCard(card);
        }

        /// <summary>
        /// Index of the last page. With 10 per page, 21 items give 20 / 10 = 2, so pages run 0 to
        /// 2. An empty list gives -1 / 10 = 0 in integer division, and Max keeps the result at or
        /// above zero.
        /// </summary>
        int GetMaxPage()
        {
            return Mathf.Max(0, (cardCollection.items.Count - 1) / CARDS_PER_PAGE);
        }
    }
}
