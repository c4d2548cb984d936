using UnityEngine;

namespace Talrario {
	/// <summary>
	/// The player places the chosen card on a tile. A human can still switch cards, which sets
	/// changedCard.
	/// </summary>
	public class PickTileBehaviour : PickCardBehaviour {

		BoardComponent board;

		public PickTileBehaviour() {
			
		}

		// OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
		override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

			this.animator = animator;
			gameState = animator.GetComponent<GameStateComponent>();
			board = Object.FindObjectOfType<BoardComponent>();

			// if the active player is AI, jump to the next state automatically
			if (gameState.GetActivePlayer().isAI) {

				// The AI's tile was already chosen in PickCardBehaviour.
				OnTileClick(gameState.activeTile);
				
			} else {
				UICardComponent.OnCardClick += OnCardClick;
				TileComponent.OnTileClick += OnTileClick;
				gameState.GetHud().SetTileHighlightActive(true);
				HighlightActiveCard(gameState);
				// Reset on every entry so an earlier card switch does not carry over.
				animator.SetBool("changedCard", false);				
			}
		}

		// OnStateExit is called when a transition ends and the state machine finishes evaluating this state
		override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
			UICardComponent.OnCardClick -= OnCardClick;
			TileComponent.OnTileClick -= OnTileClick;
			UICardComponent.OnCardReachedTarget -= OnCardReachedTarget;
		}

		public void OnTileClick(TileComponent tile) {
			
			// Removed at once so a second tile click cannot place the card twice.
			TileComponent.OnTileClick -= OnTileClick;
			// The state advances only when the card reaches its target position.
			UICardComponent.OnCardReachedTarget += OnCardReachedTarget;

			gameState.activeTile = tile;
			
			// and put the card
			gameState.GetHud().SetTileHighlightActive(false);
			UnhighlightCards(gameState);
			board.SetTileCard(tile, gameState.activeCard, gameState.GetActivePlayerDeck());
			
		}

		public void OnCardReachedTarget() {
			if (animator != null) {
				animator.SetTrigger("nextState");
			}
		}

		/// <summary>
		/// Hides the base handler. Subscriptions made in this class bind to this version.
		/// </summary>
		new public void OnCardClick(UICardComponent card) {
			if (!gameState.GetActivePlayerDeck().HasCard(card))
				return;
			base.OnCardClick(card);
			UnhighlightCards(gameState);
			// Set after the base call, which has already fired nextState.
			animator.SetBool("changedCard", true);
		}

	}
}
