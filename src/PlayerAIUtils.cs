/*
 * Runs board queries for the AI, reading the grid through the owning PlayerAI's rTools. Neighbour
 * scans check top (y-1), bottom (y+1), left (x-1) and right (x+1), and record each accepted
 * neighbour as a TilePosition tagged with its side, collected in a PossibleTile. The offense path
 * lists enemy-held neighbours and counts how many a card beats on the facing side. The defense
 * path finds neighbours that have exactly one free neighbour of their own.
 */
using System.Collections.Generic;

namespace Talrario
{
    public class AIUtils
    {

        /// <summary>
        /// Holds a centre tile together with the neighbours that passed a given test.
        /// </summary>
        public struct PossibleTile
        {
            public TileComponent tile;
            public List<TilePosition> tiles;

        }
        /// <summary>
        /// position is the side of the centre tile on which this neighbour lies, using
        /// BoardComponent's side constants, so GetComparePower can pick the facing values.
        /// </summary>
        public struct TilePosition
        {
            public TileComponent tile;
            public int position;
            public ResolverColorUtils tools;
        }

        /// <summary>
        /// Holds the running best-move state for PlayerAI's attack search: tied actions, best
        /// capture count, enemy-neighbour count of the winning tile, and the lowest power among the
        /// tied cards.
        /// </summary>
        public struct FinalSelection
        {
            public List<PlayerAIAction> possibleActions;
            public int maxCaptured;
            public int maxCapturable;
            public int minPower;
        }

        public PlayerAI AI;


        public AIUtils(PlayerAI player)
        {
            this.AI = player;
        }

        /*********
         * DEFENSE
         */

        public PossibleTile GetSavableTiles(TileComponent tile)
        {
            // Lists the neighbours of the given tile whose own free-neighbour count is exactly
            // one. When the given tile is empty, it is itself one of those free cells, so the
            // neighbour's last open side is this tile.
            PossibleTile stFreeTiles = new PossibleTile();

            stFreeTiles.tile = tile;
            stFreeTiles.tiles = new List<TilePosition>();

            AddSavableTiles( tile.x, tile.y - 1, BoardComponent.TOPTILE, stFreeTiles.tiles);
            AddSavableTiles( tile.x, tile.y + 1, BoardComponent.BOTTOMTILE, stFreeTiles.tiles);

            AddSavableTiles( tile.x - 1, tile.y, BoardComponent.LEFTTILE, stFreeTiles.tiles);
            AddSavableTiles( tile.x + 1, tile.y, BoardComponent.RIGHTTILE, stFreeTiles.tiles);

            return stFreeTiles;
        }

        public void AddSavableTiles(int x, int y, int position, List<TilePosition> tiles)
        {
            TileComponent targetTile = AI.rTools.GetTileAt(x, y);
            if (IsSavableTile(GetFreeTiles(targetTile)))
            {
                AddTilePosition(targetTile, position, tiles);
            }
        }

        public PossibleTile GetFreeTiles(TileComponent tile)
        {
            PossibleTile stFreeTiles = new PossibleTile();

            stFreeTiles.tile = tile;
            stFreeTiles.tiles = new List<TilePosition>();

            AddFreeTiles( tile.x, tile.y - 1, BoardComponent.TOPTILE, stFreeTiles.tiles);
            AddFreeTiles( tile.x, tile.y + 1, BoardComponent.BOTTOMTILE, stFreeTiles.tiles);

            AddFreeTiles( tile.x - 1, tile.y, BoardComponent.LEFTTILE, stFreeTiles.tiles);
            AddFreeTiles( tile.x + 1, tile.y, BoardComponent.RIGHTTILE, stFreeTiles.tiles);

            return stFreeTiles;
        }

        public void AddFreeTiles(int x, int y, int position, List<TilePosition> tiles)
        {
            TileComponent targetTile = AI.rTools.GetTileAt(x, y);
            // The off-board tile is never free, while an empty on-board tile is.
            if (AI.rTools.IsFreeTile(AI, targetTile))
            {
                AddTilePosition(targetTile, position, tiles);
            }
        }

        /*************
         * OFFENSE
         */
        public int GetCapturableCpt(CardComponent card, PossibleTile possibleTile )
        {
            // Counts how many listed enemy neighbours this card beats on the facing side, giving a
            // result from 0 to 4.
            int count = 0;
            foreach( TilePosition stTilePos in possibleTile.tiles)
            {
                count += IsCapturableTarget(card, stTilePos);
            }
            return count;
        }

        /// <summary>
        /// Collects the neighbours that hold a card controlled by another player. Off-board and
        /// empty tiles are left out.
        /// </summary>
        public PossibleTile GetCapturableTile(TileComponent tile)
        {
            PossibleTile stTargetTile = new PossibleTile();

            stTargetTile.tile = tile;
            stTargetTile.tiles = new List<TilePosition>();

            AddTarget(tile.x, tile.y - 1, BoardComponent.TOPTILE, stTargetTile.tiles);
            AddTarget(tile.x, tile.y + 1, BoardComponent.BOTTOMTILE, stTargetTile.tiles);

            AddTarget(tile.x - 1, tile.y, BoardComponent.LEFTTILE, stTargetTile.tiles);
            AddTarget(tile.x + 1, tile.y, BoardComponent.RIGHTTILE, stTargetTile.tiles);

            return stTargetTile;
        }

        public void AddTarget(int x, int y, int position, List<TilePosition> tiles)
        {
            TileComponent targetTile = AI.rTools.GetTileAt(x, y);
            // The AI itself is the player compared against each tile's controller.
            if (AI.rTools.IsCapturableTile(AI, targetTile))
            {
                AddTilePosition(targetTile, position, tiles);
            }
        }

        public void AddTilePosition(TileComponent tile, int position, List<TilePosition> tiles)
        {
            TilePosition stTargetTile = new TilePosition();

            stTargetTile.tile = tile;
            stTargetTile.position = position;
            tiles.Add(stTargetTile);
        }

        /// <summary>
        /// Returns 1 or 0 so results can be summed. Example: a right value of 7 against the
        /// neighbour's left 5 gives 1, while 5 against 5 gives 0, because capture needs a strictly
        /// greater value.
        /// </summary>
        public int IsCapturableTarget(CardComponent card, TilePosition stTargetTile)
        {
            ResolverColorUtils.ComparePower compareValue = AI.rTools.GetComparePower(card, stTargetTile.tile.card, stTargetTile.position);
            if (AI.rTools.CapturableTarget(compareValue))
            {
                return 1;
            }
            return 0;
        }

        public bool IsSavableTile(PossibleTile stFreeTiles)
        {
            if (stFreeTiles.tiles.Count == 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Keeps the first card with the smallest value sum, so among equal sums the earlier card
        /// wins. A card is only taken if its sum is below MAX_POWER_SUM, and an empty list yields
        /// null.
        /// </summary>
        public CardComponent GetLowestCard(List<CardComponent> cards)
        {
            CardComponent goMinCard = null;
            int minPower = AIDeckGenerator.MAX_POWER_SUM;
            foreach (CardComponent card in cards)
            {
                int temp = AI.rTools.GetCardPower( card.spec);
                if (temp < minPower)
                {
                    goMinCard = card;
                    minPower = temp;
                }

            }
            return goMinCard;
        }
    }
}
