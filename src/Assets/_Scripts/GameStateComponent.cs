/*
 * Shared match state read and written by the animator state behaviours: players, decks, spec and
 * the current turn's player, card and tile. It also derives the winner and loser from the players'
 * score fields.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Talrario {
	public class GameStateComponent : MonoBehaviour {

		/// <summary>
		/// Sentinel for "no turn yet". GetActivePlayer throws while the index is still -1.
		/// </summary>
		public static int FIRST_TURN = -1;

		public Transform board;
		public UIDeckComponent[] playerDecks;

		[Header("Game state")]
		public List<Player> players;
		public GameSpec specs;
		public CardSpec stolenCard;
		
		[Header("Turn state")]
		public int activePlayerIndex;
		public CardComponent activeCard;
		public TileComponent activeTile;

		public void Start() {
			Reset();
		}

		public void Reset() {
			activePlayerIndex = FIRST_TURN;
		}

		public Player GetActivePlayer() {
			return players [activePlayerIndex];
		}

		public UIDeckComponent GetDeck(int playerIndex) { 
			return playerDecks [playerIndex];
		}

		public UIDeckComponent GetActivePlayerDeck() { 
			return GetDeck (GetActivePlayer ().index);
		}

		public int GetPlayerIndex(Player player) {
			
			return players.IndexOf(player);
			
		}

		public HudComponent GetHud() {
			
			return board.GetComponent<HudComponent>();
			
		}

		/// <summary>
		/// Example: scores 5 and 4 return the first player, while 5 and 5 return null, which is a
		/// draw.
		/// </summary>
		public Player GetWinningPlayer() {
			
			Player winner = null;
			
			foreach (Player player in players) {
				
				if (winner == null || player.score > winner.score) {
					
					winner = player;
					
				} else if (winner.score == player.score) { // DRAW!
					
					winner = null;
					
				}
				
			}
			
			return winner;
		}

		public Player GetLosingPlayer() {
			
			Player winningPlayer = GetWinningPlayer();
			
			if (winningPlayer != null) {
				// This assumes exactly two players, indexed 0 and 1, whose index equals their list
				// position.
				return players [1 - winningPlayer.index];
			} else {
				return null;
			}
			
		}
	}

}
