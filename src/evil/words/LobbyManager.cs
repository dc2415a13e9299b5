/*
 * Shows the player's next level number in the lobby and fades to the game scene when Play is
 * pressed.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using evil.words.models;
using UnityEngine.SceneManagement;

namespace evil.words
{
    public class LobbyManager : MonoBehaviour
    {
        public TextMeshProUGUI LevelNumberTextbox;

        private void Start()
        {
            // The saved level is zero-based, so a saved 0 shows as 1.
            var currentLevel = PlayerSaveManager.Instance.GetSaveProperty<int>(PlayerSaveProperty.current_level) + 1;
            LevelNumberTextbox.text = currentLevel.ToString();
            
        }
        
        public void OnPlayButtonPressed()
        {
            TransitionManager.LoadSceneWithFade("game-scene", Color.black);
        }
    }
}
