/*
 * Spawns one pooled LetterTile per model tile under its own transform and keeps the switch button
 * as the last child. Every tile is recorded in a static list shared by all grids, which
 * FindTilesWithValue searches. Clear destroys every child except the switch button and empties
 * that shared list.
 */
using PathologicalGames;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


namespace evil.words{
	public class LetterGrid : MonoBehaviour{

		public Transform SwitchButton;

		private static List<LetterTile> currentTiles=new List<LetterTile>();

		public static LetterTile[] FindTilesWithValue(string value){
			return currentTiles.FindAll((LetterTile t)=>{
				// Exact, case-sensitive text match; tiles with touch disabled are skipped.
				return (t.Text.Equals(value) && t.TouchEnabled);
			}).ToArray();
		}

		public void PopulateTiles(evil.words.models.Tile[] tileTextList){
			StartCoroutine(DoTilePopulation(tileTextList));
		}

		IEnumerator DoTilePopulation(evil.words.models.Tile[] tileTextList){
			SpawnPool pool=GameManager.PrefabPool;
			Transform tilePrefab=GameManager.LetterTilePrefab;

			LetterTile currentTile=null;
			for (int i=0; i < tileTextList.Length; i++){
				Transform tileInstance=pool.Spawn(tilePrefab);
				tileInstance.position=Vector3.zero;
				tileInstance.SetParent(transform, false);
				currentTile=tileInstance.GetComponentInChildren<LetterTile>();
				currentTile.Text=tileTextList[i].text;

				currentTiles.Add(currentTile);
			}
			SwitchButton.SetAsLastSibling();
			yield return null;
		}

		public void Clear(){
			foreach (Transform child in transform){
				if (child != SwitchButton){
					Destroy(child.gameObject);
				}
			}
			currentTiles.Clear();
		}
	}	
}
