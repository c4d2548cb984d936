/*
 * Sets up a match when the animator enters the init state. It takes the game spec from a scene
 * message if one carries it, otherwise it builds a default two-player spec. Each player's deck is
 * then dealt from its card list and a 3x3 tile grid is built under the board. AI players get their
 * deck and the board, and the state fires nextState. All results are stored on the
 * GameStateComponent that sits on the animator's object.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Talrario {
	public class GameInitBehaviour : StateMachineBehaviour {

		public CardSpecList allCardSpecs;
		public GameObject cardPrefab;
		public GameObject tilePrefab;

		public const int BOARD_WIDTH = 3;
		public const int BOARD_HEIGHT = 3;

		Vector3 TILE_ABSOLUTE_ORIGIN = new Vector3(-1.05f, 1.5f, 0.5f);
		Vector3 TILE_ROTATION = new Vector3(-90f, 0f, 0f);
		Vector3 TILE_OFFSET = new Vector3(1.05f, -1.48f, 0f);

		/// <summary>
		/// The order matters here. Players and decks come first, then the board, then AI setup
		/// (which needs both), and only then the state change.
		/// </summary>
		override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {			
			GameStateComponent gameState = animator.GetComponent<GameStateComponent>();
			SceneMessageComponent sceneMessage = SceneMessages.ReadAndDelete();
			// Without a spec from the previous scene, the red player is an AI and the other is a
			// non-AI Player, and both get the full card spec list.
			if (sceneMessage != null && sceneMessage.gameSpec != null) {
				gameState.specs = sceneMessage.gameSpec;
			} else {
				gameState.specs = new GameSpec();
				gameState.specs.same = true;
				
				for (int playerIndex=0; playerIndex<2; ++playerIndex)
				
					if (playerIndex == Player.REDPLAYER) {
						
						gameState.specs.initialPlayerCards.Add(new PlayerAI(playerIndex), allCardSpecs.cards);
						
					} else {
						
						gameState.specs.initialPlayerCards.Add(new Player(playerIndex, false), allCardSpecs.cards);
						
					}
									
			}

			foreach (Player player in gameState.specs.initialPlayerCards.Keys) {
				
				gameState.players.Add(player);
				UIDeckComponent deck = gameState.GetDeck(player.index);

				// The deck takes the first DECK_SIZE entries of the shuffled list, so each
				// player's list needs at least DECK_SIZE cards or the indexer throws.
				List<CardSpec> cards = gameState.specs.initialPlayerCards[player];
				ListUtils.Shuffle(cards);

				for (int i=0; i<CollectionBoardComponent.DECK_SIZE; ++i) {
					
					GameObject cardGO = Instantiate(cardPrefab, deck.transform.position, deck.transform.rotation, deck.transform);
					cardGO.name = "Card-p" + player.index + "-" + i;
					cardGO.transform.localScale = Vector3.one;
					
					CardComponent card = cardGO.GetComponent<CardComponent>();
					card.Init(player, gameState.specs.initialPlayerCards[player] [i]);
					
					UICardComponent uiCard = card.GetComponent<UICardComponent>();
					deck.AddCard(uiCard);

				}
				
				deck.RefreshLayout();

			}

			// The board receives the array before its columns exist. It keeps this same array
			// reference, so it sees the tiles filled in below.
			TileComponent[][] tiles = new TileComponent[BOARD_WIDTH][];
            BoardComponent board = Object.FindObjectOfType<BoardComponent>();
            board.Init(gameState.specs, tiles);

			for (int x=0; x<BOARD_WIDTH; ++x) {
				
				tiles[x] = new TileComponent[BOARD_HEIGHT];
				
				for (int y=0; y<BOARD_HEIGHT; ++y) {
					
					// The tile position is the origin plus x and y steps. For example, tile (2,1)
					// lands at (-1.05+2.1, 1.5-1.48, 0.5) = (1.05, 0.02, 0.5). Columns run left to
					// right and rows run downward.
					Vector3 tilePosition = TILE_ABSOLUTE_ORIGIN
						+ new Vector3(TILE_OFFSET.x * x, TILE_OFFSET.y * y, TILE_OFFSET.z);

					GameObject tileGO = Object.Instantiate(tilePrefab, tilePosition, Quaternion.Euler(TILE_ROTATION), gameState.board);
					tileGO.name = "Tile-" + x + "-" + y;

					TileComponent tile = tileGO.GetComponent<TileComponent>();
					tile.x = x;
					tile.y = y;
					tile.card = null;
					// The tile is reparented from gameState.board to the BoardComponent's
					// transform, which is the final parent.
					tile.transform.SetParent(board.transform);

					tiles[x][y] = tile;

				}

			}

			InitIA(board, gameState);

			animator.SetTrigger("nextState");

		}

		/// <summary>
		/// This runs only for players whose isAI is set, and it casts them to PlayerAI, so any AI
		/// player must be a PlayerAI instance. Each AI is given the deck at its own index.
		/// </summary>
		void InitIA(BoardComponent board, GameStateComponent gameState) {
			
			foreach (Player player in gameState.players) {
				
				if (player.isAI) {
					
					((PlayerAI)player).InitIA(gameState.playerDecks[player.index], board);
					
				}
			
			}
			
		}
	
		// OnStateExit is called when a transition ends and the state machine finishes evaluating this state
		override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		
		}
	}
}
