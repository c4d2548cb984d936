using UnityEngine;

namespace Talrario {
	/// <summary>
	/// Picks the next player, then waits for the turn indicator to arrive before advancing.
	/// </summary>
	public class NextPlayerBehaviour : StateMachineBehaviour {

		Animator animator;

		public NextPlayerBehaviour() {
			
		}

		// OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
		override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

			this.animator = animator;

			GameStateComponent gameState = animator.GetComponent<GameStateComponent>();
			gameState.activeCard = null;
			gameState.activeTile = null;

			// go to the next player
			if (gameState.activePlayerIndex == GameStateComponent.FIRST_TURN) {
				
				// random first player
				gameState.activePlayerIndex = Random.Range(0, gameState.players.Count);

			} else {
				
				// Alternates between players: with two, index 1 becomes (1 + 1) % 2 = 0.
				gameState.activePlayerIndex = (gameState.activePlayerIndex + 1) % gameState.players.Count;
				
			}
			
			TurnIndicatorComponent turnIndicator = Object.FindObjectOfType<TurnIndicatorComponent>();
			turnIndicator.SetActivePlayerIndex(gameState.activePlayerIndex);
			// Added on every entry and removed on exit, so handlers do not pile up across turns.
			TurnIndicatorComponent.OnTurnIndicatorArrival += OnTurnIndicatorArrival;

		}

		// OnStateExit is called when a transition ends and the state machine finishes evaluating this state
		override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
			TurnIndicatorComponent.OnTurnIndicatorArrival -= OnTurnIndicatorArrival;
		}

		public void OnTurnIndicatorArrival() {
			animator.SetTrigger("nextState");
		}
	}

}
