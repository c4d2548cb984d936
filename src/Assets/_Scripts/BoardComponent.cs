/*
 * Owns the tile grid and answers board queries for placing cards, resolving moves and scoring.
 * Init must run before the other methods because every query reads tiles and gameSpec. Coordinates
 * that leave the grid either wrap around (brokenWall) or map to the outOfBoard sentinel tile,
 * which GetCardAt turns into null.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Talrario {
	public class BoardComponent : MonoBehaviour, BoardView {

		public const int TOPTILE = 0;
		public const int BOTTOMTILE = 1;
		public const int LEFTTILE = 2;
		public const int RIGHTTILE = 3;

		public TileComponent[][] tiles;
		public GameSpec gameSpec;
		protected ResolveColorChange resolveColor;
		/// <summary>
		/// Sentinel returned for off-grid coordinates. It must be assigned in the scene, or Init
		/// throws.
		/// </summary>
		public TileComponent outOfBoard; 

		public void Init(GameSpec gameSpec, TileComponent[][] tiles) {
			this.gameSpec = gameSpec;
			this.tiles = tiles;
			resolveColor = new ResolveColorChange(gameSpec, tiles, outOfBoard);

			if (outOfBoard == null) {
				throw new System.Exception("outOfBoard tile not specified");
			}
		}

		/// <summary>
		/// The tile is marked occupied at once, while the card only glides to the tile's position,
		/// so the board and scores change before the animation ends.
		/// </summary>
		internal void SetTileCard(TileComponent tile, CardComponent card, UIDeckComponent deck) {

			tile.card = card;

			// make sure the card is on top of the tile
			card.GetComponent<UICardComponent>().TargetPosition = tile.transform.position;

			// remove card from deck
			deck.RemoveCard(card.GetComponent<UICardComponent>());
			deck.RefreshLayout();			
		}

		/// <summary>
		/// The wrap is a single step, not a modulo. With brokenWall, (-1,1) becomes (2,1), (3,0)
		/// becomes (0,0), and even x=-2 becomes 2.
		/// </summary>
		public TileComponent GetTileAt(int x, int y) {

			// if board is broken, just wrap the coordinates around
			if (gameSpec.brokenWall) {
				
				if (x < 0) {x = GameInitBehaviour.BOARD_WIDTH-1;}
				if (x >= GameInitBehaviour.BOARD_WIDTH) {x = 0;}
				if (y < 0) {y = GameInitBehaviour.BOARD_HEIGHT-1;}
				if (y >= GameInitBehaviour.BOARD_HEIGHT) {y = 0;}

			} else if (x < 0 || x >= GameInitBehaviour.BOARD_WIDTH || y < 0 || y >= GameInitBehaviour.BOARD_HEIGHT) {

				return outOfBoard;

			}

			return tiles[x][y];
		}
		

		public void ResolveAction(TileComponent activeTile) {
			
			resolveColor.ResolveTile(activeTile);
			
		}

		/// <summary>
		/// Counts occupied tiles per controlling player. A player with no cards on the board has no
		/// key, so callers must check ContainsKey. Example: 4 red and 2 blue cards give {red:4,
		/// blue:2}.
		/// </summary>
		public Dictionary<Player, int> ComputeBoardScores() {

			Dictionary<Player, int> scores = new Dictionary<Player, int>();

			foreach (TileComponent[] row in tiles) {

				foreach (TileComponent tile in row) {

					if (tile.card != null) {

						if (! scores.ContainsKey(tile.card.controllingPlayer)) {
							scores[tile.card.controllingPlayer] = 0;
						} 

						scores[tile.card.controllingPlayer] ++;

					}

				}

			}

			return scores;

		}
		
		public CardComponent GetCardAt(int x, int y) {
			
			TileComponent tile = GetTileAt(x, y);

			if (tile == outOfBoard) {

				return null;

			} else {

				return tile.card;
			}
		}
		
		/// <summary>
		/// The order is column by column, because tiles[x] is the outer array. The list is empty
		/// when the board is full.
		/// </summary>
		public List<TileComponent> GetFreeTiles() {
			
			List<TileComponent> freeTiles = new List<TileComponent>();
			
			foreach (TileComponent[] row in tiles) {
				
				foreach (TileComponent tile in row) {
					
					if (tile.card == null) {
						
						freeTiles.Add(tile);
						
					}
					
				}
				
			}
			
			return freeTiles;
			
		}
		
		public List<CardComponent> GetCards() {
			
			List<CardComponent> cards = new List<CardComponent>();
			
			foreach (TileComponent[] row in tiles) {
				
				foreach (TileComponent tile in row) {
					
					if (tile.card != null) {
						
						cards.Add(tile.card);
						
					}
					
				}
				
			}
			
			return cards;
			
		}
	}
}
