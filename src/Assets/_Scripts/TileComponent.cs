/*
 * A board cell that knows its grid coordinates and its card, and raises a static click event only
 * while empty.
 */
using UnityEngine;

namespace Talrario {
	public class TileComponent : MonoBehaviour {

		public int x, y;
		public CardComponent card;

		GameObject tileHighlight;

		public delegate void TileClickDelegate(TileComponent tile);
		public static event TileClickDelegate OnTileClick;

		void Start () {
			tileHighlight = transform.Find("TileHighlight").gameObject;
			tileHighlight.SetActive(false);
		}

		// Update is called once per frame
		void Update () {

		}
		
		/// <summary>
		/// Clicks on occupied tiles, or clicks with no subscribers, do nothing.
		/// </summary>
		void OnMouseDown() { 
			
			if (OnTileClick != null && card == null)
				OnTileClick(this);
			
		}

		public void SetHighlightActive(bool active) {
			tileHighlight.SetActive(active);
		}

		public string ToString() {
			return "Tile[" + x + "-" + y + ":" + (card ? card.spec.name : "NULL") + "]";
		}

	}
}
