using UnityEngine;
using System.Collections.Generic;


namespace Talrario {
	/// <summary>
	/// The active player picks a card from their deck. An AI picks at once through Play(), a human
	/// by clicking.
	/// </summary>
	public class PickCardBehaviour : StateMachineBehaviour {

		protected GameStateComponent gameState;
		protected Animator animator;
				
		public PickCardBehaviour() {
		}

		// OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
		override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

			this.animator = animator;
			gameState = animator.GetComponent<GameStateComponent>();
						
			// if the active player is AI, jump to the next state automatically
			if (gameState.GetActivePlayer().isAI) {
					
				foreach (UICardComponent card in gameState.GetActivePlayerDeck().cards) {

					// highlight the cards visually to aknowledge the player's action
					card.targetScale = new Vector3(1.1f, 1.1f, 1.1f);

				}

				PlayerAI player = (PlayerAI)gameState.GetActivePlayer();
				PlayerAIAction action = player.Play();

				if (action.card == null) {
					Debug.LogWarning("AI did not specify a card, playing the first one by default");
				}

				if (action.tile == null) {
					Debug.LogWarning("AI did not specify a tile, playing the first free one by default");
				}

				// The fallbacks need at least one playable card and one free tile, or there is
				// nothing at index 0.
				gameState.activeCard = action.card ? action.card : player.playableCards [0];
				gameState.activeTile = action.tile ? action.tile : player.board.GetFreeTiles()[0];

				// AI turns advance inside OnStateEnter and never register the click handler.
				animator.SetTrigger("nextState");
					
			} else {
				
				UICardComponent.OnCardClick += OnCardClick;
				HighlightCards(animator, gameState);
				
			}
		}

		// OnStateExit is called when a transition ends and the state machine finishes evaluating this state
		override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

			// Also runs after AI turns and resets the 1.1 scale set above.
			UnhighlightCards(gameState);
			// Removing a handler that was never added leaves a C# event unchanged.
			UICardComponent.OnCardClick -= OnCardClick;

		}

		protected void HighlightCards(Animator animator, GameStateComponent gameState) {
			
			foreach (UICardComponent card in gameState.GetActivePlayerDeck().cards) {
				
				// highlight the cards as active to acknowledge the player's action
				card.targetScale = new Vector3(1.1f, 1.1f, 1.1f);
				
			}
			
		}
		
		/// <summary>
		/// Only the active card grows to 1.2. The other cards keep their current scale.
		/// </summary>
		protected void HighlightActiveCard(GameStateComponent gameState) {
			
			foreach (UICardComponent card in gameState.GetActivePlayerDeck().cards) {
				
				CardComponent cardComponent = card.GetComponent<CardComponent>();

				if (cardComponent == gameState.activeCard) {
					card.targetScale = new Vector3(1.2f, 1.2f, 1.2f);		
				}
				
			}
			
		}

		protected void UnhighlightCards(GameStateComponent gameState) {
			
			foreach (UICardComponent card in gameState.GetActivePlayerDeck().cards) {
				
				card.targetScale = new Vector3(1f, 1f, 1f);		
				
			}
			
		}


		public void OnCardClick(UICardComponent uiCard) {
			
			// Cards outside the active player's deck, such as the opponent's or board cards, are
			// ignored.
			if (gameState.GetActivePlayerDeck().HasCard(uiCard)) {
				
				// gameobject may have changed every time the card goes somewhere else
				CardComponent cardComponent = uiCard.GetComponent<CardComponent>();
				gameState.activeCard = cardComponent;

				animator.SetTrigger("nextState");

			}
		}

		public List<CardComponent> GetPlayableCards() {
			
			List<CardComponent> playableCards = new List<CardComponent>();
			
			foreach (UICardComponent card in gameState.GetActivePlayerDeck().cards) {
				
				playableCards.Add(card.GetComponent<CardComponent>());
				
			}
			
			return playableCards;
			
		}

	}



}
