/*
 * Holds one card's spec, its owner and its current controller, and drives its 3D visuals. Init
 * must run before any other method because it caches child objects found by fixed names. It
 * applies rarity and faction textures, fills the four value labels and hides the optional count,
 * label and new icon. ChangeColor switches the controller at once and then animates a flip that
 * swaps the background partway through. The rest of the methods toggle the cached optional
 * objects.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace Talrario {

	public class CardComponent : MonoBehaviour {

		public CardSpec spec;
		public Player originalPlayer;
		/// <summary>
		/// originalPlayer is set only by Init and the constructor. controllingPlayer is what
		/// ChangeColor updates and what board scoring counts.
		/// </summary>
		public Player controllingPlayer; // for instance because of mates
		public RarityCollection rarityCollection;
		public FactionCollection factionCollection;

		public Texture redCount;
		public Texture greenCount;

		GameObject[] backgrounds;
		TextMesh[] valueLabels;
		GameObject countParent;
		TextMesh labelLabel;
		GameObject newIcon;
			
		/// <summary>
		/// Starts at 1 and is changed only through SetCount.
		/// </summary>
		int count = 1;
		public int Count { get { return count; } }
		

		public CardComponent() {
		}

		public CardComponent(Player player, CardSpec spec) {
			this.controllingPlayer = this.originalPlayer = player;
			this.spec = spec;
		}

		public int GetCount() {
			return Count;
		}

		public void SetCount(int count) {
			this.count = count;
		}

		/// <summary>
		/// Shows the count as "count/total", for example "2/3" on the green texture or "0/3" on the
		/// red one.
		/// </summary>
		public void SetCount(int count, int total) {
			this.count = count;
			RefreshCountIcon(total, true);
		}

		public void Init(Player player, CardSpec spec, bool collection = false) {
			
			Material illustrationMat = transform.Find("Illustration").GetComponent<MeshRenderer>().material;
			illustrationMat.mainTexture = spec.illustration;

			Material borderMat = transform.Find("Border").GetComponent<MeshRenderer>().material;

			Transform decorationsParent = transform.Find("Decorations");

			// "cross",
			Material crossMat = decorationsParent.Find("Cross").GetComponent<MeshRenderer>().material;
			// If the rarity or faction is not found, the prefab's default textures stay in place.
			int rarityIndex = rarityCollection.IndexOf(spec.rarity);
			if (rarityIndex >= 0) {
				crossMat.mainTexture = rarityCollection.items[rarityIndex].cross;
				borderMat.mainTexture = rarityCollection.items[rarityIndex].border;
			}

			// "glowfaction"
			Material glowFactionMat = decorationsParent.Find("Glow").GetComponent<MeshRenderer>().material;
			// "sphere"
			Material sphereMat = decorationsParent.Find("Sphere").GetComponent<MeshRenderer>().material;
			int factionIndex = factionCollection.IndexOf(spec.faction);
			if (factionIndex >= 0) {
				glowFactionMat.mainTexture = factionCollection.items[factionIndex].glow;
				sphereMat.mainTexture = factionCollection.items[factionIndex].sphere;
			}

			// Backgrounds
			Transform backgroundsParent = transform.Find("Backgrounds");
			// Index 0 is blue and 1 is red. RefreshColors shows the entry whose index equals
			// controllingPlayer.index, so any other index hides both.
			backgrounds = new GameObject[] {
				backgroundsParent.Find("BlueBackGround").gameObject,
				backgroundsParent.Find("RedBackGround").gameObject
			};
		
			Transform valueParent = transform.Find("Values");
			// The order top, right, bottom, left must match spec.GetValueStrings. The loop indexes
			// this four-element array, so it expects at most four strings.
			valueLabels = new TextMesh[] {
				valueParent.Find("TopValue").GetComponent<TextMesh>(),
				valueParent.Find("RightValue").GetComponent<TextMesh>(),
				valueParent.Find("BottomValue").GetComponent<TextMesh>(),
				valueParent.Find("LeftValue").GetComponent<TextMesh>()
			};

			Transform optionalInfo = transform.Find("OptionalInfo");
			countParent = optionalInfo.Find("CardCount").gameObject;
			countParent.SetActive(false);
			labelLabel = optionalInfo.Find("CardLabel").GetComponent<TextMesh>();
			labelLabel.text = spec.label;
			labelLabel.gameObject.SetActive(false);
			newIcon = optionalInfo.Find("New").gameObject;
			newIcon.SetActive(false);
			
			if (collection) {
				
			}

			string[] valueStrings = spec.GetValueStrings();

			for (int i=0; i<valueStrings.Length; ++i) {
				
				valueLabels[i].text = valueStrings[i];
			}
			
			// The players are assigned after the objects are cached and before RefreshColors,
			// which reads both backgrounds and controllingPlayer.
			this.controllingPlayer = this.originalPlayer = player;
			this.spec = spec;
			
			RefreshColors();
		}
	
		private void RefreshColors() {
			
			for (int i=0; i<backgrounds.Length; ++i) {
				
				backgrounds[i].SetActive(i == controllingPlayer.index);
				
			}			

		}
		
		/// <summary>
		/// The controller changes immediately, so scores see the new owner about 0.6 seconds before
		/// the background does.
		/// </summary>
		public void ChangeColor(Player player) { 
			controllingPlayer = player;
			StartCoroutine(AnimateColorChange());
		}
		
		/// <summary>
		/// Timeline: wait 0.25s, then flip to FRONT_HIDDEN. At 0.3s the labels hide, at 0.55s the
		/// background swaps and the flip is cleared, and at 0.6s the labels show again. Without a
		/// UICardComponent nothing runs, not even RefreshColors.
		/// </summary>
		public IEnumerator AnimateColorChange() {
			
			UICardComponent uiCard = GetComponent<UICardComponent>();
			
			if (uiCard != null) {
				yield return new WaitForSeconds(0.25f);
				uiCard.targetRotation = UICardComponent.FRONT_HIDDEN;
				yield return new WaitForSeconds(0.05f);
			
				// hide labels
				foreach (TextMesh label in valueLabels)
					label.gameObject.SetActive(false);
			
				yield return new WaitForSeconds(0.25f);
				RefreshColors();
			
				uiCard.targetRotation = null;

				yield return new WaitForSeconds(0.05f);
				foreach (TextMesh label in valueLabels)
					label.gameObject.SetActive(true);
			
			}		
		}
		
		/// <summary>
		/// This looks up the CountValue child on every call instead of caching it.
		/// </summary>
		private void RefreshCountIcon(int total, bool visible) {
			
			TextMesh countValueLabel = countParent.transform.Find("CountValue").GetComponent<TextMesh>();
			countValueLabel.text = count.ToString() + "/" + total.ToString();
			countParent.GetComponent<Renderer>().material.mainTexture = count > 0 ? greenCount : redCount;
			countParent.SetActive(visible);
			
		}
		
		public void SetLabelEnabled (bool enabled) {
			
			labelLabel.gameObject.SetActive(enabled);
			
		}
		
		public void SetNewIconEnabled (bool enabled) {
			
			newIcon.SetActive(enabled);
			
		}
		
	}
}
