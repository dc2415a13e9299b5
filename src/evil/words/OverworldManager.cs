/*
 * Runs the world map scene. A per-scene singleton waits for level data before enabling
 * interaction. Picking a level sets the first and last puzzle indexes of its pack on GameManager
 * and fades to the game scene. LoadWorldScene fades to a world scene, then plays the map sound and
 * raises OnWorldmapLoaded.
 */
using System;
using System.Linq;
using UnityEngine;

namespace evil.words
{
    public class OverworldManager : MonoBehaviour
    {
        private static OverworldManager _instance = null;
        public static OverworldManager Instance
        {
            get { return _instance; }
        }
        
        public static bool InteractionEnabled = true;

        public static event Action OnWorldmapLoaded = null;
        
        public static void LoadWorldScene(string worldScene)
        {
            // The callback runs after the faded scene load, so listeners see the new world scene.
            TransitionManager.LoadSceneWithFade(worldScene, Color.black, delegate()
            {
                SoundManager.Instance.PlaySound(SFXType.WORLDMAP_OPEN);
                if (OnWorldmapLoaded != null)
                {
                    OnWorldmapLoaded();
                }
            });
        }

        public static void InvokeOnWorldmapLoaded()
        {
            if (OnWorldmapLoaded != null)
            {
                OnWorldmapLoaded();
            }
        }

        //Init Singleton/////////////////////////////////////////////////////////////////////////////////
        
        void Awake()
        {
            if (_instance == null)
            {
                _instance = this;
            }
            else
            {
                Destroy(this);
            }
            
            // Outside the if, so even a duplicate that destroys itself sets the frame rate.
            Application.targetFrameRate = 60;
        }

        private System.Collections.IEnumerator Start()
        {
            // Waits for level data, loading it if needed, before interaction is allowed.
            yield return LevelDataManager.Instance.Refresh();
            InteractionEnabled = true;
        }

        public void LoadLevel(string levelId)
        {
            var levelPack = LevelDataManager.Instance.GetLevelPackById(levelId);
            // An unknown level id gives no pack, and nothing happens.
            if (levelPack != null)
            {
                // A pack holding puzzles 20 to 29 sets Start to 20 and Final to 29, whichever id
                // in the pack was chosen.
                GameManager.FinalLevelPuzzleIndex = OnLevelIndexRequested(levelPack.Last().Id);
                GameManager.StartLevelPuzzleIndex = OnLevelIndexRequested(levelPack[0].Id);
                TransitionManager.LoadSceneWithFade("game-scene", Color.black);
            }
        }
        
        private int OnLevelIndexRequested(string levelId)
        {
            // Returns -1 when the id is not found.
            return LevelDataManager.Instance.Puzzles.FindIndex(x => x.Id.Equals(levelId));
        }
    }
}
