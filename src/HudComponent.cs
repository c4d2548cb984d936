/*
 * Runs the in-game HUD. It writes the two players' scores, toggles highlights on board tiles,
 * passes end-of-game display to a game-over component, and reloads scenes to restart or return to
 * the menu. Start must run before SetScore, because Start fills the score array from two named
 * child objects.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

namespace Talrario
{
	public class HudComponent : MonoBehaviour
	{
		public TextMesh[] playerScores;
		public GameOverComponent gameOver;
		
		public void Start()
		{
			// Index 0 and index 1 map to the children "Player1Score" and "Player2Score". Any array
			// set earlier in the inspector is overwritten here.
			playerScores = new TextMesh[] {transform.Find("Player1Score").GetComponent<TextMesh>(), transform.Find("Player2Score").GetComponent<TextMesh>()};
		}
		
		public void SetScore(int playerIndex, int score) 
		{	
			playerScores[playerIndex].text = score.ToString();
		}
		
		public void SetTileHighlightActive(bool active) 
		{
			TileComponent[] tiles = FindObjectsOfType<TileComponent>();
			foreach(TileComponent tileComponent in tiles) 
			{
                // Only empty tiles follow the requested state. Tiles that hold a card are always
                // switched off.
                if (tileComponent.card == null) {
				    tileComponent.SetHighlightActive(active);
                } else {
                    tileComponent.SetHighlightActive(false);
                }
			}
		}
		
		public void ShowGameOver(Player winner, Player loser, List<UICardComponent> loserCards)
		{	
			gameOver.Show(winner, loser, loserCards);
		}

        public void ShowBackToMenuButton()
		{        
            gameOver.ShowBackToMenuButton();
        }

        public void RestartGame()
        {
			SceneManager.LoadScene ("BoardScene");
        }

        public void BackToMenu()
        {   
			SceneManager.LoadScene ("CollectionScene");
        }
	}
}
