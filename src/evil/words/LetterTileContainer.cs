/*
 * Holds a reference to a letter tile transform; its pool spawn and despawn hooks do nothing.
 */
using PathologicalGames;
using TMPro;
using UnityEngine;

namespace evil.words {
	public class LetterTileContainer : MonoBehaviour{
		public Transform LetterTileObject;
		private void OnSpawned (SpawnPool pool){

		}
		private void OnDespawned (SpawnPool pool){

		}
	}	
}
