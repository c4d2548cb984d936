/*
 * Keeps an ordered list of cards and lays them out relative to the deck's own transform. AddCard
 * attaches a card and records it, and RefreshLayout then turns layoutType and visibilityType into
 * target positions and face states, which each card eases toward on its own. A card whose
 * currentDeck now points to another deck stays in this list until the next RefreshLayout drops it,
 * so after cards move away this deck needs refreshing too.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Talrario
{
    public class UIDeckComponent : MonoBehaviour
    {
        public enum VisibilityType
        {
            /// <summary>
            /// HIDDEN shows every card face down, TOP turns only the last card face up, and VISIBLE
            /// shows all cards face up.
            /// </summary>
            HIDDEN, TOP, VISIBLE
        }
        public VisibilityType visibilityType = VisibilityType.HIDDEN;

        public enum LayoutType
        {
            HAND, TABLE, ROW, HAND_TIGHT
        }
        public LayoutType layoutType = LayoutType.HAND;

        /// <summary>
        /// Per-card step; the -0.02 z gives each later card its own depth.
        /// </summary>
        public static Vector3 CARD_OFFSET_HAND = new Vector3(0, -0.7f, -0.02f);
        public static Vector3 CARD_OFFSET_HAND_TIGHT = new Vector3(0, -0.35f, -0.02f);
        public static Vector3 CARD_OFFSET_TABLE = new Vector3(1.1f, -1.6f, -0.02f);
        public static Vector3 CARD_OFFSET_ROW = new Vector3(1f, 0, -0.02f);

        /// <summary>
        /// In TABLE layout cards wrap into rows of this many.
        /// </summary>
        public static int CARDS_PER_ROW_TABLE = 5;

        public List<UICardComponent> cards = new List<UICardComponent>();

        public int Count()
        {
            return cards.Count;
        }

        public bool HasCard(UICardComponent card)
        {
            return cards.Contains(card);
        }

        public void RemoveCard(UICardComponent card)
        {
            cards.Remove(card);
        }

        public void AddCard(UICardComponent card)
        {
            AddCard(card, -1);
        }

        /// <summary>
        /// A position of -1 means append.
        /// </summary>
        public void AddCard(UICardComponent card, int position)
        {
            card.currentDeck = this;
            card.transform.SetParent(transform);
            card.targetScale = Vector3.one;

            // Removing the card first prevents duplicates, so the index applies to the list
            // without this card.
            if (cards.Contains(card))
            {
                cards.Remove(card);
            }

            // Inserting at the last existing index appends instead: with 3 cards, position 2 fails
            // 2 < 2 and the card goes to index 3; values below -1 reach Insert and throw.
            if (position != -1 && position < cards.Count - 1)
            {
                cards.Insert(position, card);
                card.positionInDeck = position;
            }
            else
            {
                cards.Add(card);
                card.positionInDeck = cards.Count - 1;
            }
        }

        /// <summary>
        /// Cards are not removed here; each is dropped on this deck's next RefreshLayout once its
        /// currentDeck points to the target. Passing this deck itself changes the list while it is
        /// being iterated, which throws.
        /// </summary>
        public void EmptyTo(UIDeckComponent deck)
        {
            foreach (UICardComponent card in cards)
            {
                deck.AddCard(card);
            }
        }

        /// <summary>
        /// Unity destroys the GameObjects at the end of the frame, while the list is cleared right
        /// away.
        /// </summary>
        public void DestroyAllCards()
        {
            foreach (UICardComponent card in cards)
            {
                Destroy(card.gameObject);
            }
            cards.Clear();
        }

        internal void DestroyCard(UICardComponent card)
        {
            cards.Remove(card);
            Destroy(card.gameObject);
        }

        public void RefreshLayout()
        {
            Vector3 offset;
            switch (layoutType)
            {
                case LayoutType.ROW:
                    offset = CARD_OFFSET_ROW;
                    break;
                case LayoutType.TABLE:
                    offset = CARD_OFFSET_TABLE;
                    break;
                case LayoutType.HAND_TIGHT:
                    offset = CARD_OFFSET_HAND_TIGHT;
                    break;
                default:
                    offset = CARD_OFFSET_HAND;
                    break;
            }

            var sortedCards = new List<UICardComponent>();

            // i counts only the cards kept, so gaps left by cards that moved away close up.
            int i = 0;
            foreach (UICardComponent card in cards)
            {
                //remove card from display if it is not assigned to this deck
                if (card.currentDeck == this)
                {
                    card.frontVisible = visibilityType == VisibilityType.VISIBLE;
                    if (layoutType == LayoutType.TABLE)
                    {
                        // For example i = 7 gives column 2 and row 1, so the offset is (2.2, -1.6,
                        // 0); TABLE ignores the z step.
                        card.TargetPosition = transform.position
                            + new Vector3(
                                (i % CARDS_PER_ROW_TABLE) * offset.x,
                                (i / CARDS_PER_ROW_TABLE) * offset.y,
                                0);
                    }
                    else
                    {
                        // For example HAND with i = 3 gives (0, -2.1, -0.06) from the deck's
                        // position.
                        card.TargetPosition = transform.position + i * offset;
                    }
                    card.currentDeck = this;
                    sortedCards.Add(card);
                    card.positionInDeck = i;
                    i++;
                }
            }

            // Dropped cards leave this list only; they are not destroyed.
            cards = sortedCards;

            // The loop has set every card face down unless the deck is VISIBLE, so only the last
            // card is turned back face up.
            if (visibilityType == VisibilityType.TOP && cards.Count > 0)
            {
                cards[cards.Count - 1].frontVisible = true;
            }
        }
    }
}
