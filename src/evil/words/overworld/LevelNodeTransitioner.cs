/*
 * On the UserEnter message, saves LevelToLoad as the current world, disables overworld interaction
 * and loads that world's scene from LevelDataManager.WorldScenes.
 */
using UnityEngine;

using evil.words.models;

namespace evil.words.overworld {

    public class LevelNodeTransitioner : MonoBehaviour {

        public Worlds LevelToLoad;

        public void UserEnter () {
            PlayerSaveManager.Instance.DoSaveData( PlayerSaveProperty.current_world, LevelToLoad );
            OverworldManager.InteractionEnabled = false;
            OverworldManager.LoadWorldScene ( LevelDataManager.WorldScenes[LevelToLoad] );
        }

    }

}
