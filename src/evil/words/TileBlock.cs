/*
 * A pooled letter block: spawning resets its background to the tile neutral colour and its text to
 * the blank colour, and SetColor applies a state's colour from LetterTile.StateColors.
 */
using PathologicalGames;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using SVGImporter;

namespace evil.words {
	public class TileBlock : MonoBehaviour{

		public SVGImage Canvas;
		public TextMeshProUGUI TileText;
		
		private void OnSpawned (SpawnPool pool){
			Canvas.color=LetterTile.NeutralColor;
			TileText.color=LetterTile.BlankColor;
		}
		private void OnDespawned (SpawnPool pool){

		}
		public void SetColor(LetterTile.TileState state){
			Canvas.color=LetterTile.StateColors[state];
		}
	}
}
