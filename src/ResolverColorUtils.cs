/*
 * Provides shared rule helpers for capture resolution and the AI. It looks up neighbours on a grid
 * indexed boardTiles[x][y], using either a shared off-board tile or wrap-around when brokenWall is
 * set. It also reads the touching pair of values for a side and tests tiles for being empty,
 * enemy-held or off the board. It only holds the references given to its constructor.
 */
using UnityEngine;

namespace Talrario
{
    public class ResolverColorUtils
    {
        /// <summary>
        /// Holds the placed card's value on one side and the neighbour's value on the opposite
        /// side.
        /// </summary>
        public struct ComparePower
        {
            public int activeValue;
            public int targetValue;
        }

        public GameSpec gameSpec;
        public TileComponent[][] boardTiles;
        public TileComponent outOfBoard;
	
        public ResolverColorUtils(GameSpec gameSpec, TileComponent[][] boardTiles, TileComponent outOfBoard)
        {
            this.gameSpec = gameSpec;
            this.boardTiles = boardTiles;
            this.outOfBoard = outOfBoard;
        }

        /// <summary>
        /// Capture needs a strictly greater value, so ties do not capture.
        /// </summary>
        public bool CapturableTarget(ComparePower compareValue)
        {
            if (compareValue.activeValue > compareValue.targetValue)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A card's power is the sum of its values.
        /// </summary>
        public int GetCardPower(CardSpec spec)
        {
            return spec.GetValueSum();
        }

        /// <summary>
        /// Example: for a neighbour above (TOPTILE), the active top value faces the target's bottom
        /// value. Any other position leaves both values at 0, which CapturableTarget treats as no
        /// capture.
        /// </summary>
        public ComparePower GetComparePower( CardComponent activeCard, CardComponent targetCard, int position)
        {
            ComparePower compareValue = new ComparePower();
            compareValue.activeValue = 0;
            compareValue.targetValue = 0;

            switch (position)
            {
                case BoardComponent.TOPTILE:
                    compareValue.activeValue = activeCard.spec.valueTop;
                    compareValue.targetValue = targetCard.spec.valueBottom;
                    break;
                case BoardComponent.BOTTOMTILE:
                    compareValue.activeValue = activeCard.spec.valueBottom;
                    compareValue.targetValue = targetCard.spec.valueTop;
                    break;
                case BoardComponent.LEFTTILE:
                    compareValue.activeValue = activeCard.spec.valueLeft;
                    compareValue.targetValue = targetCard.spec.valueRight;
                    break;
                case BoardComponent.RIGHTTILE:
                    compareValue.activeValue = activeCard.spec.valueRight;
                    compareValue.targetValue = targetCard.spec.valueLeft;
                    break;
            }
            return compareValue;
        }

        public TileComponent GetTileAt(int x, int y)
        {
            // Columns come from the first index and rows from column 0, so every column is taken
            // to have the same length.
            int width = boardTiles.Length;
            int length = boardTiles[0].Length;

            // With brokenWall set, any negative index becomes the last one and any too-large index
            // becomes 0; e.g. width 3 maps x=-1 to 2 and x=3 to 0. Otherwise every out-of-range
            // coordinate returns the off-board tile.
            if( gameSpec.brokenWall)
            {
                if (x < 0)
                    x = width - 1;
                if (x >= width)
                    x = 0;
                if (y < 0)
                    y = length - 1;
                if (y >= length)
                    y = 0;
                return boardTiles[x][y];
            }
            else if ( x < 0 || x >= width || y < 0 || y >= length)
            {
                return outOfBoard;
            }
            return boardTiles[x][y];
        }

        public bool IsCapturableTile( TileComponent activeTile, TileComponent targetTile)
        {
            // Uses the placed card's current controller.
            return IsCapturableTile(activeTile.card.controllingPlayer, targetTile);
        }

        /// <summary>
        /// The order of checks matters, since IsSamePlayer reads targetTile.card, which HasNoCard
        /// has already ruled out as null.
        /// </summary>
        public bool IsCapturableTile(Player player, TileComponent targetTile)
        {
            if( IsOutOfBoard( targetTile))
                return false;
            if( HasNoCard(targetTile))
                return false;
            if( IsSamePlayer( player, targetTile))
                return false;
            return true;
        }

        public bool IsFreeTile( Player player, TileComponent targetTile)
        {
            // A tile is free when it is on the board and holds no card.
            if (IsOutOfBoard(targetTile))
                return false;
            if (HasNoCard(targetTile))
                return true;
            return false;
        }

        public bool IsSamePlayer(TileComponent activeTile, TileComponent targetTile)
        {
            return IsSamePlayer(activeTile.card.controllingPlayer, targetTile);
        }

        public bool IsSamePlayer(Player player, TileComponent targetTile)
        {
            // Reads targetTile.card, so callers must already know the tile holds a card.
            if (player == targetTile.card.controllingPlayer)
                return true;
            return false;

        }

        public bool HasNoCard( TileComponent targetTile)
        {
            if (targetTile.card == null)
                return true;
            return false;
        }

        public bool IsOutOfBoard(TileComponent targetTile)
        {
            // Compares by identity with the stored off-board tile, so a wrapped tile under
            // brokenWall never counts as off board.
            if (targetTile == outOfBoard)
                return true;
            return false;
        }
    }
}
