using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Talrario {
	/// <summary>
	/// Shows the game-over panel. The winner takes one of the loser's cards: chosen at random for
	/// an AI winner, or by a click for a human.
	/// </summary>
	public class GameOverBehaviour : StateMachineBehaviour {

		GameStateComponent gameState;
		Player winner;
		Player loser;
		HudComponent hud;

		override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

			gameState = animator.GetComponent<GameStateComponent>();
			winner = gameState.GetWinningPlayer();
			loser = gameState.GetLosingPlayer();

			// Stays null on a draw.
			List<UICardComponent> loserCards = null;
			
			if (winner != null) {
				
				BoardComponent board = Object.FindObjectOfType<BoardComponent>();
				
				// copy over the cards in the deck, they will be used for the game over panel
				loserCards = new List<UICardComponent>(gameState.playerDecks[loser.index].cards);
				
				// copy over the cards on the board
				foreach (CardComponent card in board.GetCards()) {

					// Board cards that did not start as the winner's join the loser's deck cards.
					if(card.originalPlayer != winner) {

						loserCards.Add(card.GetComponent<UICardComponent>());	

						// if this is the first time we encounter the won card, mark it to get a new badge
						if (winner.index == 0 && gameState.specs.player1Collection != null && !gameState.specs.player1Collection.ContainsCard(card.spec)) {
							card.SetNewIconEnabled(true);
						}
					}
				}
			}

			hud = Object.FindObjectOfType<HudComponent>();
			hud.ShowGameOver(winner, gameState.GetLosingPlayer(), loserCards);

			TurnIndicatorComponent turnIndicator = Object.FindObjectOfType<TurnIndicatorComponent>();
			turnIndicator.SetActivePlayerIndex(-1);

			if (winner != null) {
				
				if (winner.isAI) {
					
					// The list must not be empty, or there is no card at index 0.
					OnCardClick(ListUtils.Shuffle(loserCards)[0]);
					
				} else {
					
					UICardComponent.OnCardClick += OnCardClick;

				}

			}
		}

		override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {

		}

		void OnCardClick(UICardComponent uiCard) {

			CardComponent card = uiCard.GetComponent<CardComponent>();

			// Clicks on the winner's own cards are ignored and the handler stays registered.
			if (card.originalPlayer == gameState.GetLosingPlayer()) {

				// unregister to make sure we don't get to this a second time before the scene is destroyed
				UICardComponent.OnCardClick -= OnCardClick;

				// if one is human and the other is AI, state what this will mean to the card collection				
				int cardCountDiff = 0;				
				// Only a human against an AI changes the collection: -1 when the human lost, +1
				// when the human won.
				if (winner.isAI && !loser.isAI) {
					cardCountDiff = -1;
				} else if (!winner.isAI && loser.isAI) {
					cardCountDiff = 1;
				}

				if (cardCountDiff != 0) {
					SceneMessageComponent message = SceneMessages.Create();
					message.collectionChange = new CardCollectionItem(card.spec, cardCountDiff);
				} 

				card.ChangeColor(winner);
				card.SetLabelEnabled(true);
				hud.ShowBackToMenuButton();
				
			}
		}

	}

}
