/*
 * Builds the AI's five-card hand to match the player's hand. InitParameters derives a target
 * total, a per-card sum range and the highest single value from the player's cards, each shifted
 * by difficulty. GetAICollection filters all cards to that range, keeps only a few cards the
 * player lacks, and records the remaining cards' extremes. CompleteHand then picks cards one by
 * one, steering the running total toward the target, and the hand is shuffled. All state is
 * static, so Generate returns the same list instance, cleared and refilled each time.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Talrario
{
    public class AIDeckGenerator
	{


        public const int DECK_SIZE = 5;
        /// <summary>
        /// These two values bound CompleteHand's widening search and seed the inverted min and max
        /// trackers in InitParameters.
        /// </summary>
        public const int MIN_POWER_SUM = 4;
        public const int MAX_POWER_SUM = 41;
        public const int MAX_NEW_CARDS = 2;
        public const int MAX_GOLD_CARDS = 1;
        public const int MAX_SILVER_CARDS = 1;
        /// <summary>
        /// These widen the per-card sum range by 10% on NORMAL and 20% on EASY or HARD.
        /// </summary>
        public const float MAX_FLOATING_LIMIT = 0.1f;
        public const float MIN_FLOATING_LIMIT = 0.1f;
        public const int MAX_CARD_POWER_DIFF = 2;
        public const int MAX_SUM_DIFF = 5;
        public const int MAX_CARD_LIMIT_DIFF = 2;
        /// <summary>
        /// Shifts how many player-unowned cards stay in the AI collection: one fewer on EASY, one
        /// more on HARD.
        /// </summary>
        public const int RARE_CARD_DIFF = 1;
        public const int NEW_CARD_DIFF = 1;


        public enum Difficulty
        {
            EASY = 1,
            NORMAL,
            HARD
        }

        /// <summary>
        /// sum is the target hand total and minSum/maxSum the allowed per-card range. maxValue is
        /// the highest single value allowed without the strong-card exception, and minCard/maxCard
        /// are the smallest and largest sums left in the AI collection.
        /// </summary>
        public struct DeckParameters
		{
            public Difficulty difficulty;
            public int sum;
            public int average;
            public int minSum;
            public int maxSum;
            public int maxValue;
            public int minCard;
            public int maxCard;
        }

        static DeckParameters deckParam;
        static List<CardSpec> hand = new List<CardSpec>();

        public static List<CardSpec> Generate( CardSpecList allCards, CardCollection playerCollection, List<CardSpec> playerHand, Difficulty difficulty)
        {
            // InitParameters must come first, since GetAICollection filters with deckParam and
            // then sets the minCard/maxCard that CompleteHand uses.
            InitParameters(playerHand, difficulty);            

            List<CardSpec> AICollection = GetAICollection( allCards, playerCollection);

            hand.Clear();
            CompleteHand( AICollection, deckParam.minSum, deckParam.maxSum);

            ListUtils.Shuffle(hand);
            return hand;
        }

        static void CompleteHand( List<CardSpec> AICollection, int min, int max )
        {
            var possibleCards = GetPossibleCards(AICollection, min, max);

            // When nothing fits [min, max], the range widens alternately, lowering min by one and
            // then raising max by one, while either bound can still move. Example: 10..12 becomes
            // 9..12, then 9..13, then 8..13.
            int i = max, j = min, k=0;
            while (possibleCards.Count == 0 && (j > MIN_POWER_SUM || i < MAX_POWER_SUM))
            {
                j = j - (((k%2) == 0) ? 1 : 0);
                i = i + (((k%2) != 0) ? 1 : 0);

                possibleCards = GetPossibleCards(AICollection, j, i);         
                k++;
            }

            // Picks are not removed from the collection, so the same card spec can be drawn again.
            hand.Add( ListUtils.PickRandomItem( possibleCards)) ;
            if (hand.Count < DECK_SIZE)
            {
                int sum = GetSum( hand);

                // For the last slot, the range collapses to exactly what is left. Example: a
                // target of 30 with four cards summing 24 asks for a card summing 6, widened as
                // above if none exists.
                if( DECK_SIZE - hand.Count == 1)
				{
                    CompleteHand( AICollection, deckParam.sum - sum, deckParam.sum - sum);
                } 
                else
				{
                    // The lower bound assumes every later slot gets the largest card (maxCard),
                    // and the upper bound assumes the smallest (minCard). Example: target 100, one
                    // card of 20 held, three slots after this one, maxCard 25 and minCard 15 give
                    // a range of 100-20-75=5 to 100-20-45=35.
                    j = GetLimit(sum, deckParam.maxCard);
                    i = GetLimit(sum, deckParam.minCard);

                    CompleteHand( AICollection, j, i);
                }
            }
        }

        static int GetLimit( int AISum, int limit)
		{
            return deckParam.sum - AISum - (DECK_SIZE - hand.Count - 1) * limit;
		}

        static List<CardSpec> GetAICollection( CardSpecList allCards, CardCollection playerCollection)
        {
            List<CardSpec> AICollection = GetPossibleCards(allCards.cards, deckParam.minSum, deckParam.maxSum);

            GetMaxPlayerDontHave(AICollection, playerCollection);

            foreach (CardSpec card in AICollection)
            {
                // After this loop no collection card has a value above maxValue, so the
                // strong-card exception in IsPossibleCard can no longer apply during CompleteHand.
                deckParam.maxValue = Mathf.Max(card.GetMaxValue(), deckParam.maxValue);
                deckParam.minCard = Mathf.Min(card.GetValueSum(), deckParam.minCard);
                deckParam.maxCard = Mathf.Max(card.GetValueSum(), deckParam.maxCard);
            }

            return AICollection;
        }

        static void AddRareCard(List<CardSpec> possibleCards, List<CardSpec> rareCards, int max )
		{
            // Adds up to max random picks with replacement, so one rare card can be added twice
            // and weigh more in the draw. An empty source adds nothing.
            for( int i = 0; rareCards.Count > 0 && i < max ; i ++)
            {
                CardSpec goRareCard = ListUtils.PickRandomItem( rareCards);
                possibleCards.Add( goRareCard);
            }
        }

        static bool IsPossibleCard(CardSpec card, int min, int max )
        {
            // A card passes when its sum lies in [min, max] and either no value exceeds maxValue
            // or its sum is within MAX_CARD_POWER_DIFF of maxSum. Example: with maxValue 8 and
            // maxSum 30, a card with a 9 and sum 27 fails, while sum 29 passes.
            if (card.GetValueSum() <= max && card.GetValueSum() >= min)
            {
                if (card.GetMaxValue() > deckParam.maxValue)
                {
                    if (card.GetValueSum() >= deckParam.maxSum - MAX_CARD_POWER_DIFF)
                    {
                        return true;
                    }
                }
                else
                    return true;
            }

            return false;
        }

        static List<CardSpec> GetPossibleCards(List<CardSpec> collection, int min, int max)
        {
            List<CardSpec> possibleCards = new List<CardSpec>();
            List<CardSpec> rareCards = new List<CardSpec>();
            List<CardSpec> goldCards = new List<CardSpec>();
            foreach (CardSpec card in collection)
            {
                if (IsPossibleCard( card, min, max))
                {
                    // Silver and gold cards are held back, and only a few random picks of each are
                    // added: none on EASY, one on NORMAL, two on HARD.
                    if (card.rarity == RarityCollection.Rarity.SILVER)
                    {
                        rareCards.Add(card);
                    }
                    else if (card.rarity == RarityCollection.Rarity.GOLD)
                    {
                        goldCards.Add(card);
                    }
                    else
                    {
                        possibleCards.Add(card);
                    }
                }
            }

            switch( deckParam.difficulty)
            {
                case Difficulty.EASY:
                    AddRareCard(possibleCards, goldCards, 0);
                    AddRareCard(possibleCards, rareCards, 0);
                    break;
                case Difficulty.NORMAL:
                    AddRareCard(possibleCards, goldCards, 1);
                    AddRareCard(possibleCards, rareCards, 1);
                    break;
                case Difficulty.HARD:
                    AddRareCard(possibleCards, goldCards, 2);
                    AddRareCard(possibleCards, rareCards, 2);
                    break;
            }

            return possibleCards;
        }

        static void InitParameters(List<CardSpec> playerHand, Difficulty difficulty)
		{
            int cardSum = 0;
            deckParam.difficulty = difficulty;
            // The trackers start inverted, minimum at the high bound and maximum at the low one,
            // so the first player card sets both.
            deckParam.minSum = MAX_POWER_SUM;
            deckParam.maxSum = MIN_POWER_SUM;
            deckParam.maxValue = 1;
            deckParam.sum = 0;
            deckParam.minCard = MAX_POWER_SUM;
            deckParam.maxCard = MIN_POWER_SUM;

            foreach (CardSpec card in playerHand)
            {
                cardSum = card.GetValueSum();
                deckParam.sum += cardSum;
                deckParam.maxSum = Mathf.Max(cardSum, deckParam.maxSum);
                deckParam.minSum = Mathf.Min(cardSum, deckParam.minSum);

                foreach (int value in card.GetValues())
                    if (value > deckParam.maxValue)
                        deckParam.maxValue = value;
            }

            // EASY lowers the target by DECK_SIZE and minSum by 20%, rounding up. NORMAL lowers
            // minSum and raises maxSum by 10% each. HARD raises the target by DECK_SIZE and maxSum
            // by 20%, rounding down. Example: player sums of 10..20 on NORMAL give ceil(9)=9 to
            // floor(22)=22.
            switch (difficulty)
            {
                case Difficulty.EASY:
                    deckParam.sum = deckParam.sum - DECK_SIZE;
                    deckParam.minSum = Mathf.CeilToInt(deckParam.minSum - deckParam.minSum * MIN_FLOATING_LIMIT * 2);
                    break;
                case Difficulty.NORMAL:
                    deckParam.minSum = Mathf.CeilToInt(deckParam.minSum - deckParam.minSum * MIN_FLOATING_LIMIT);
                    deckParam.maxSum = Mathf.FloorToInt(deckParam.maxSum + deckParam.maxSum * MAX_FLOATING_LIMIT);
                    break;
                case Difficulty.HARD:
                    deckParam.sum = deckParam.sum + DECK_SIZE;
                    deckParam.maxSum = Mathf.FloorToInt(deckParam.maxSum + deckParam.maxSum * MAX_FLOATING_LIMIT * 2);
                    break;
            }

            // This is integer division, and an empty player hand makes it throw.
            deckParam.average = deckParam.sum / playerHand.Count;
        }

        public static int GetSum( List<CardSpec> list)
        {
            int sum = 0;
            foreach (CardSpec card in list)
            {
                sum += card.GetValueSum();
            }
            return sum;
        }

        static int GetSum()
        {
            return GetSum( hand);
        }

        public static int GetAverage(List<CardSpec> list, int sum)
        {
            if (list.Count <= 0)
                return 0;
            return sum / list.Count;
        }

        static int GetAverage( int sum )
        {
            // While the hand is empty, this falls back to the average derived from the player's
            // hand.
            if ( hand.Count <= 0)
                return deckParam.average;
            return GetAverage(hand, sum);
        }

        static void GetMaxPlayerDontHave( List<CardSpec> AICollection, CardCollection playerCollection)
        {
            // Keeps at most 1, 2 or 3 player-unowned cards for EASY, NORMAL or HARD.
            int maxDontHave = MAX_CARD_LIMIT_DIFF + (deckParam.difficulty == Difficulty.EASY ? -RARE_CARD_DIFF : (deckParam.difficulty == Difficulty.HARD ? RARE_CARD_DIFF : 0));
            List<CardSpec> goRemovedCardSpec = new List<CardSpec>();
            foreach (CardSpec spec in AICollection)
            {
                if (!PlayerHas(playerCollection, spec) && !goRemovedCardSpec.Contains(spec))
                    {
                        goRemovedCardSpec.Add(spec);
                    }
            }

            // The cards taken out of this removal list at random are the unowned cards that stay.
            // All others are then stripped from the AI collection, duplicates included.
            for (int i = 0; goRemovedCardSpec.Count > 0 && i < maxDontHave; i++)
                goRemovedCardSpec.Remove(ListUtils.PickRandomItem(goRemovedCardSpec));

            foreach (CardSpec spec in goRemovedCardSpec)
                while (AICollection.Contains(spec))
                    AICollection.Remove(spec);
        }

        static bool PlayerHas( CardCollection playerCollection, CardSpec card )
        {
            // Returns true at the first collection item whose cardSpec == card.
            foreach( CardCollectionItem item in playerCollection.items)
			{
                if( item.cardSpec == card)
				{
                    return true;
				}
            }
            return false;
        }
    }
}
