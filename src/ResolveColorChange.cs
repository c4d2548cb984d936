/*
 * Decides which neighbouring cards switch to the placing player after a card lands on a tile.
 * ResolveTile stores the placed tile and its four neighbours in fields, starts a fresh
 * changed-tile list, runs ResolveTarget for each side, then recolours every collected tile.
 * ResolveTarget applies the basic rule, in which the placed card's facing value strictly beats the
 * neighbour's. When GameSpec enables them, it also applies the same and plus rules, which can mark
 * other sides too. The stored fields are only meaningful during a ResolveTile call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Talrario
{
    public class ResolveColorChange
    {
        /// <summary>
        /// A static flag that switches on Debug.Log tracing for every resolver instance.
        /// </summary>
        public static bool DEBUG_LOG = false;

        public GameSpec gameSpec;
        public ResolverColorUtils tools;
        public TileComponent[][] boardTiles;
        /// <summary>
        /// Refilled by each ResolveTile call. Neighbours can be the shared off-board tile, or
        /// wrapped tiles when brokenWall is set.
        /// </summary>
        TileComponent activeTile, topTile, bottomTile, leftTile, rightTile;
        /// <summary>
        /// Holds the tiles to recolour for the current placement. It has no duplicates and never
        /// contains the off-board tile.
        /// </summary>
        List<TileComponent> changedTiles;

        public ResolveColorChange(GameSpec gameSpec, TileComponent[][] boardTiles, TileComponent outOfBoard)
        {
            this.gameSpec = gameSpec;
            this.boardTiles = boardTiles;
            this.tools = new ResolverColorUtils( gameSpec, boardTiles, outOfBoard);
        }

        protected void ComboEffect(TileComponent targetTile)
        {
        }

        protected bool IsAlreadyChanged(TileComponent tile)
        {
            if (changedTiles.Contains(tile))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Deduplication means a tile caught by several rules is recoloured only once.
        /// </summary>
        protected void AddChangedTile(TileComponent tile)
        {
            if (tools.IsOutOfBoard(tile))
                return;

            if (!IsAlreadyChanged(tile))
            {
                changedTiles.Add(tile);
            }
        }

        protected void AddComboChangedTile(TileComponent tile)
        {
            if (tools.IsOutOfBoard(tile))
                return;

            AddChangedTile(tile);

            if (gameSpec.combo)
            {
                ComboEffect(tile);
            }

        }

        /// <summary>
        /// Used by the same rule. An off-board neighbour can only match when sameWall is set, and
        /// otherwise the touching values must be equal.
        /// </summary>
        protected bool IsCorrectPair(TileComponent targetTile, int activeValue, int targetValue )
        {
            if( tools.IsOutOfBoard(targetTile) && !gameSpec.sameWall)
                return false;
            if( activeValue == targetValue)
                return true;
            return false;

        }


        /// <summary>
        /// position is the side that triggered the check, so only the other three sides are tested
        /// for a touching value equal to the placed card's. A true result means at least two sides
        /// match in total. Example: placed top 3 and right 6, top neighbour's bottom 3, right
        /// neighbour's left 6; triggered from the top, this marks the right tile and ResolveTarget
        /// marks the top.
        /// </summary>
        protected bool ResolveSame(int position)
        {
            bool change = false;

            if (position != BoardComponent.TOPTILE && topTile.card != null && IsCorrectPair( topTile, activeTile.card.spec.valueTop, topTile.card.spec.valueBottom))
            {
                AddComboChangedTile(topTile);
                change = true;
            }

            if (position != BoardComponent.BOTTOMTILE && bottomTile.card != null && IsCorrectPair( bottomTile, activeTile.card.spec.valueBottom, bottomTile.card.spec.valueTop) )
            {
                AddComboChangedTile(bottomTile);
                change = true;
            }

            if (position != BoardComponent.LEFTTILE && leftTile.card != null && IsCorrectPair( leftTile, activeTile.card.spec.valueLeft, leftTile.card.spec.valueRight))
            {
                AddComboChangedTile(leftTile);
                change = true;
            }

            if (position != BoardComponent.RIGHTTILE && rightTile.card != null && IsCorrectPair( rightTile, activeTile.card.spec.valueRight, rightTile.card.spec.valueLeft))
            {
                AddComboChangedTile(rightTile);
                change = true;

            }

            return change;
        }

        /// <summary>
        /// Used by the plus rule. An off-board neighbour is allowed when either sameWall or
        /// plusWall is set.
        /// </summary>
        protected bool IsCorrectSame(TileComponent targetTile, int activeValue, int targetValue)
        {
            if (tools.IsOutOfBoard(targetTile) && !gameSpec.sameWall && !gameSpec.plusWall)
                return false;
            if (activeValue == targetValue)
                return true;
            return false;

        }

        /// <summary>
        /// activeSum is the triggering side's total of touching values, and any other side whose
        /// touching values add to the same total is marked. Example: top 4+3=7 and left 5 plus the
        /// neighbour's right 2 = 7, so the left tile is marked and ResolveTarget marks the top.
        /// </summary>
        protected bool ResolvePlus(int position, int activeSum)
        {
            bool change = false;

            if (position != BoardComponent.TOPTILE && topTile.card && IsCorrectSame( topTile, activeSum, activeTile.card.spec.valueTop + topTile.card.spec.valueBottom))
            {
                AddComboChangedTile(topTile);
                change = true;
            }

            if (position != BoardComponent.BOTTOMTILE && bottomTile.card && IsCorrectSame( bottomTile, activeSum, activeTile.card.spec.valueBottom + bottomTile.card.spec.valueTop))
            {
                AddComboChangedTile(bottomTile);
                change = true;
            }

            if (position != BoardComponent.LEFTTILE && leftTile.card && IsCorrectSame( leftTile, activeSum, activeTile.card.spec.valueLeft + leftTile.card.spec.valueRight))
            {
                AddComboChangedTile(leftTile);
                change = true;
            }

            if (position != BoardComponent.RIGHTTILE && rightTile.card && IsCorrectSame( rightTile, activeSum, activeTile.card.spec.valueRight + rightTile.card.spec.valueLeft))
            {
                AddComboChangedTile(rightTile);
                change = true;
            }

            return change;
        }

        protected void ResolveTarget(TileComponent targetTile, int position)
        {
            // Only on-board, enemy-held neighbours are evaluated, so same and plus fire only from
            // an enemy side. The extra sides they mark are tested only for a card and matching
            // values.
            if( !tools.IsCapturableTile( activeTile, targetTile))
                return;

            if (DEBUG_LOG)
            {
                Debug.Log("Resolving card " + position + " at tile " + targetTile);
            }

            // Get values for current position
            ResolverColorUtils.ComparePower compareValue = tools.GetComparePower( activeTile.card, targetTile.card, position);

            // Here the triggering side must match, and ResolveSame must find at least one more
            // matching side.
            if (gameSpec.same || gameSpec.sameWall )
            {
                if (compareValue.activeValue == compareValue.targetValue && ResolveSame(position))
                {
                    AddComboChangedTile(targetTile);
                } 
            }

            if (gameSpec.plus || gameSpec.plusWall)
            {
                // ResolvePlus runs whatever the same rule decided, so both rules can mark tiles
                // for one placement.
                if (ResolvePlus(position, compareValue.activeValue + compareValue.targetValue))
                {
                    AddComboChangedTile(targetTile);
                }

            }

            // Compare
            if ( tools.CapturableTarget( compareValue) )
            {
                // The basic capture is independent of same and plus. For example, a facing 7
                // against 5 captures.
                AddChangedTile(targetTile);
            }

        }

        void ChangeColor()
        {
            if (DEBUG_LOG)
            {
                Debug.Log("Captured tiles: " + changedTiles.Count);
            }


            // Every collected tile takes the placed card's originalPlayer.
            foreach (TileComponent tile in changedTiles)
            {
                if (DEBUG_LOG)
                {
                    Debug.Log(" > " + tile);
                }

                tile.card.ChangeColor(activeTile.card.originalPlayer);
            }
        }

        /// <summary>
        /// Expects the card to be on the tile already, and throws if it is not. Recolouring waits
        /// until all four sides are judged, so ownership checks in later sides still see the board
        /// as it was before this move.
        /// </summary>
        public void ResolveTile(TileComponent activ)
        {
            
            // Sanity check
            if (activ.card == null)
            {
                throw new Exception("Activated tile does not have a card!");
            }

            if (DEBUG_LOG)
            {
                Debug.Log("Resolving card at tile " + activ);
            }


            // Compute values for neighbour tiles

            activeTile = activ;
            // GetTileAt returns either the off-board tile or a wrapped tile for edges, so the
            // neighbour fields are never null.
            topTile = tools.GetTileAt(activ.x, activ.y - 1);
            bottomTile = tools.GetTileAt(activ.x, activ.y + 1);
            leftTile = tools.GetTileAt(activ.x - 1, activ.y);
            rightTile = tools.GetTileAt(activ.x + 1, activ.y);

            // A fresh list per call keeps the previous placement's captures out.
            changedTiles = new List<TileComponent>();


            // Resolve all tiles
            ResolveTarget(topTile, BoardComponent.TOPTILE);
            ResolveTarget(bottomTile, BoardComponent.BOTTOMTILE);
            ResolveTarget(leftTile, BoardComponent.LEFTTILE);
            ResolveTarget(rightTile, BoardComponent.RIGHTTILE);

            ChangeColor();

        }
    }
}
