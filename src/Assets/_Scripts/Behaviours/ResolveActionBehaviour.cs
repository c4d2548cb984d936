using UnityEngine;
using System.Collections.Generic;

namespace Talrario {
	/// <summary>
	/// Resolves the placed card, recomputes every score and flags the end of the game.
	/// </summary>
	public class ResolveActionBehaviour : StateMachineBehaviour {

		GameStateComponent gameState;

		public ResolveActionBehaviour() {

		} 

		// OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
		override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

			gameState = animator.GetComponent<GameStateComponent>();
			BoardComponent board = Object.FindObjectOfType<BoardComponent>();
			HudComponent hud = Object.FindObjectOfType<HudComponent>();

			// resolve
			board.ResolveAction(gameState.activeTile);

			// update scores
			Dictionary<Player, int> scoresByPlayer = board.ComputeBoardScores();			
			foreach (Player player in gameState.players) {
				// Score is cards left in hand plus board cards controlled. For example, 2 in the
				// deck and 3 on the board give 5.
				int score = gameState.GetDeck(player.index).Count();
				if (scoresByPlayer.ContainsKey(player)) {
					score += scoresByPlayer[player];
				}
				player.score = score;
				hud.SetScore(player.index, score);
			}

			// end the game if there is no more free tiles on the board
			int scoreSum = 0;
			foreach (int s in scoresByPlayer.Values) {
				scoreSum += s;
			}
			
			// Each placed card adds 1 to its controller's board count, so a sum of 9 means all 3x3
			// tiles are filled.
			if (scoreSum == GameInitBehaviour.BOARD_HEIGHT * GameInitBehaviour.BOARD_WIDTH) {		
				animator.SetBool("noTilesLeft", true);
			}

			animator.SetTrigger("nextState");
		}

		// OnStateExit is called when a transition ends and the state machine finishes evaluating this state
		override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
			// Cleared on exit so the flag does not stay set into the next turn.
			animator.SetBool("noTilesLeft", false);
		}

		
	}
}
