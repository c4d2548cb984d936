/*
 * The game-over panel. It hides itself and its choose-card label and continue button on Start.
 * Show sets the result text. On a draw it shows the continue button at once; on a win it moves the
 * loser's cards into gameOverDeck, recoloured to the loser, and waits for ShowBackToMenuButton.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Talrario {
	public class GameOverComponent : MonoBehaviour {

		public UIDeckComponent gameOverDeck;

		Text victoryLabel;
		GameObject chooseCardLabel;
		GameObject continueButton;

		void Start () {
			gameObject.SetActive(false);

			victoryLabel = transform.Find("VictoryLabel").GetComponent<Text>();
			chooseCardLabel = transform.Find("ChooseCardLabel").gameObject;
			chooseCardLabel.SetActive(false);
			continueButton = transform.Find("ContinueButton").gameObject;
			continueButton.SetActive(false);

		}

		public void ShowBackToMenuButton() {
			continueButton.SetActive(true);
		}

		public void Show(Player winner, Player loser, List<UICardComponent> loserCards) {

			gameObject.SetActive(true);

			if (winner == null) {
					
				victoryLabel.text = "Draw!";
				continueButton.SetActive(true);
				
			} else {		
				
				victoryLabel.text = winner.isAI ? "Defeat!" : "Victory!";
				// The choose-card prompt appears only when a non-AI player wins.
				chooseCardLabel.SetActive(! winner.isAI);

				foreach (UICardComponent uiCard in loserCards) {

					gameOverDeck.AddCard (uiCard);
					CardComponent card = uiCard.GetComponent<CardComponent>();
					card.ChangeColor(loser);

				}

				gameOverDeck.RefreshLayout();
			}

		}

	}

}
