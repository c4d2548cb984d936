/*
 * Plays as the computer opponent by choosing a hand card and a free tile. Play rebuilds the hand
 * snapshot, then runs an attack search that prefers moves flipping the most adjacent enemy cards
 * with the weakest card. If no move qualifies, it falls back to a defensive placement, and after
 * that to a random card and tile. InitIA must run first because it sets the board, the hand and
 * rTools, and the AIUtils helper reads rTools back through this player.
 */
using System.Collections.Generic;

namespace Talrario
{
    public class PlayerAI : Player
    {
        /// <summary>
        /// Holds the CardComponents behind the hand's UI cards. It is rebuilt before every move, so
        /// cards already played are gone.
        /// </summary>
        public List<CardComponent> playableCards;
        public ResolverColorUtils rTools;
        public AIUtils aiTools;
        public BoardComponent board;
        public UIDeckComponent hand;
	
        public PlayerAI(int index) : base(index, true)
        {
            // AIUtils keeps this back-reference to reach rTools, so none of its queries work until
            // InitIA has run.
            this.aiTools = new AIUtils( this);
        }

        public void InitIA(UIDeckComponent deck, BoardComponent board)
        {
            this.board = board;
            this.hand = deck;
            // Built from the board's spec, tile grid and off-board tile, so neighbour lookups and
            // wall wrapping match that board.
            rTools = new ResolverColorUtils(board.gameSpec, board.tiles, board.outOfBoard);
            RefreshPlayableCards();
        }

        protected void RefreshPlayableCards()
        {
            if (playableCards == null)
            {
                playableCards = new List<CardComponent>();
            }
            else
            {
                playableCards.Clear();
            }

            foreach (UICardComponent card in hand.cards)
            {
                playableCards.Add(card.GetComponent<CardComponent>());
            }
        }

        /// <summary>
        /// A move needs at least one capture to be kept, and the tile must have at least one enemy
        /// neighbour. minPower starts at MAX_POWER_SUM, so any weaker card replaces it.
        /// </summary>
        protected AIUtils.FinalSelection InitAttackParam()
        {
            return new AIUtils.FinalSelection()
            {
                maxCaptured = 1,
                maxCapturable = 1,
                minPower = AIDeckGenerator.MAX_POWER_SUM,
                possibleActions = new List<PlayerAIAction>()
            };
        }

        /// <summary>
        /// FinalSelection is a struct, so updates only persist because callers reassign the
        /// returned copy; the action list is shared by reference. More captures win outright, equal
        /// captures with a lower power replace the list, and equal captures with equal power add a
        /// tie. Example: if the best so far is 2 captures at power 20, then 2 at 18 replaces it, 2
        /// at 20 joins it, and 1 at 5 is ignored.
        /// </summary>
        AIUtils.FinalSelection IsBestCard(AIUtils.PossibleTile stTile, CardComponent card, AIUtils.FinalSelection selectParam)
        {
            int cardPower = rTools.GetCardPower( card.spec);
            int capturableCpt = aiTools.GetCapturableCpt(card, stTile);
            if ((capturableCpt == selectParam.maxCaptured && cardPower < selectParam.minPower) || capturableCpt > selectParam.maxCaptured)
            {
                selectParam.maxCaptured = capturableCpt;
                selectParam.possibleActions.Clear();
                selectParam.possibleActions.Add(new PlayerAIAction( card, stTile.tile));
                selectParam.minPower = cardPower;
                selectParam.maxCapturable = stTile.tiles.Count;
            }
            else if (capturableCpt == selectParam.maxCaptured && cardPower == selectParam.minPower)
            {
                selectParam.possibleActions.Add(new PlayerAIAction(card, stTile.tile));
            }
            return selectParam;
        }

        AIUtils.FinalSelection IsBestTile(TileComponent tile, AIUtils.FinalSelection selectParam)
        {
            AIUtils.PossibleTile stCapturableTiles = aiTools.GetCapturableTile(tile);
            // Skips tiles with fewer enemy neighbours than the current winner's tile had, since
            // maxCapturable holds that count.
            if (stCapturableTiles.tiles.Count >= selectParam.maxCapturable)
            {
                foreach (CardComponent card in playableCards)
                {
                    selectParam = IsBestCard(stCapturableTiles, card, selectParam);
                }
            }
            return selectParam;
        }

        protected PlayerAIAction GetBestAttackAction( List<TileComponent> freeTiles)
        {
            AIUtils.FinalSelection selectParam = InitAttackParam();
               
            foreach (TileComponent tile in freeTiles)
            {
                selectParam = IsBestTile(tile, selectParam);
            }

            if (selectParam.possibleActions.Count == 0)
                return null;
            // Tied best moves are chosen between at random.
            return ListUtils.PickRandomItem(selectParam.possibleActions);
        }

        protected PlayerAIAction GetBestDefenseAction( List<TileComponent> freeTiles)
        {
            AIUtils.FinalSelection selectParam = InitAttackParam();

            // Keeps the free tiles with the most "savable" neighbours. Because maxAddTile starts
            // at 0, when no tile has any such neighbour, every free tile ties.
            List<TileComponent> goListTiles = new List<TileComponent>();
            int maxAddTile = 0;

            foreach (TileComponent tile in freeTiles)
            {
                AIUtils.PossibleTile stFreeTiles = aiTools.GetSavableTiles(tile);

                if (stFreeTiles.tiles.Count > maxAddTile)
                {
                    goListTiles.Clear();
                    goListTiles.Add(stFreeTiles.tile);
                    maxAddTile = stFreeTiles.tiles.Count;

                 }
                 else if (stFreeTiles.tiles.Count == maxAddTile)
                 {
                     goListTiles.Add(stFreeTiles.tile);
                 }
            }

            if (goListTiles == null)
                return null;
            // Plays the weakest card on a random tile among the best ones.
            return new PlayerAIAction( aiTools.GetLowestCard( playableCards), ListUtils.PickRandomItem( goListTiles));

        }

        public PlayerAIAction Play()
        {
            List<TileComponent> freeTiles = board.GetFreeTiles();
            // The hand snapshot is refreshed after fetching free tiles but before either search,
            // which both read playableCards.
            RefreshPlayableCards();
            PlayerAIAction action = GetBestAttackAction( freeTiles);
            if( action == null)
                action = GetBestDefenseAction( freeTiles);

            if( action == null)
                return new PlayerAIAction( ListUtils.PickRandomItem( playableCards), ListUtils.PickRandomItem( board.GetFreeTiles()));

            return action;
        }
	}
}
