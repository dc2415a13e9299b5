/*
 * Shows a run of child blocks sized to a width: it hides every child, then turns the first size
 * children back on, with a minimum of one.
 */
using PathologicalGames;
using UnityEngine;

namespace evil.words{
	public class GhostTile : MonoBehaviour{

		public CanvasGroup RenderGroup;

		public void SetTileWidth(int size){
			gameObject.SetActive(false);
			foreach(Transform child in transform){
				child.gameObject.SetActive(false);
			}
			if (size < 1){
				size=1;
			}
			for(int i=0; i < size; i++){
				transform.GetChild(i).gameObject.SetActive(true);
			}
			gameObject.SetActive(true);
		}
	}
}
