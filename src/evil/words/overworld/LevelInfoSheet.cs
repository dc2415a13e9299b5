/*
 * A singleton overworld panel that fades in on Awake and holds the button that starts the player's
 * current level. The first instance registers itself and subscribes to the leaving-worldmap event,
 * which hides the start button. Start waits for level data to refresh. If every level is complete,
 * it hides the button and shows an end-of-game dialog whose content depends on whether push
 * notifications were accepted. Show and Hide fade the CanvasGroup over 0.3 seconds, and Hide
 * deactivates the object at the end.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

using evil.pushNotification;
using evil.words.ui;
using evil.words.models;

namespace evil.words.overworld {
    [RequireComponent(typeof (CanvasGroup))]
    public class LevelInfoSheet : MonoBehaviour
    {
        public CanvasGroup RenderGroup;
        public Button StartLevelButton;

        private static LevelInfoSheet _instance = null;
        public static LevelInfoSheet Instance {
            get {
                return _instance;
            }

            set {
                _instance = value;
            }
        }

        public void Awake()
        {
            if(_instance == null)
            {
                _instance = this;
                LevelNodePlayer.OnLeavingWorldmap += OnLeavingWorldmap;
            }
            else
            {
                // Destroy(this) removes only this component, and the rest of Awake still runs for
                // it.
                Destroy(this);
            }

            RenderGroup = GetComponent<CanvasGroup>();
            // Alpha starts at 0, so Show's fade runs from fully transparent.
            RenderGroup.alpha = 0;

            Show();
        }

        public IEnumerator Start()
        {
            // As a coroutine, Start checks completion only after the refresh finishes, so it reads
            // current level data.
            yield return LevelDataManager.Instance.Refresh();

            if (LevelDataManager.Instance.AllLevelsCompleted())
            {
                StartLevelButton.interactable = false;
                StartLevelButton.GetComponent<CanvasGroup>().alpha = 0.0f;
                ShowAllCompleteScreen();
            }
        }

        private void ShowAllCompleteScreen() {
            var hasUserAcceptedPush = PushNotificationManager.Instance.HasUserAcceptedPush();
            // Users who already accepted push get a single-button dialog; others get a no/yes
            // dialog tagged END_OF_GAME_PUSH.
            if (hasUserAcceptedPush) {
                DialogManager.Instance.ShowDialog(
                    LocaleKeys.WIN_TEXT,
                    LocaleKeys.ALL_COMPLETE,
                    LocaleKeys.OK_BUTTON,
                    SystemAlertTag.NONE
                );
            } else {
                DialogManager.Instance.ShowDialog(
                        LocaleKeys.WIN_TEXT,
                        LocaleKeys.ALL_COMPLETE_ASK_PUSH,
                        LocaleKeys.NO_BUTTON,
                        LocaleKeys.YES_BUTTON,
                        SystemAlertTag.END_OF_GAME_PUSH
                );
            }
        }

        public void Show()
        {
            gameObject.SetActive(true);
            // Killing the running fade lets Show and Hide interrupt each other. Without it, a
            // pending Hide completion could deactivate the object after a Show.
            RenderGroup.DOKill();
            RenderGroup.DOFade(1f, 0.3f);
        }

        public void Hide()
        {
            RenderGroup.DOKill();
            RenderGroup.DOFade(0f, 0.3f).OnComplete(delegate
                {
                    gameObject.SetActive(false);
                });
        }

        public void LoadCurrentLevel()
        {
            // The saved current_level is an index into Puzzles and is mapped to that puzzle's Id;
            // an out-of-range index throws.
            int currentLevelIndex = PlayerSaveManager.Instance.GetSaveProperty<int>(PlayerSaveProperty.current_level);
            var levelId = LevelDataManager.Instance.Puzzles[currentLevelIndex].Id;
            OverworldManager.Instance.LoadLevel(levelId);
        }

		void OnDestroy()
		{
			// Unsubscribing stops the static event from calling into a destroyed sheet. Removing a
			// handler that was never added, as on a duplicate, has no effect.
			LevelNodePlayer.OnLeavingWorldmap -= OnLeavingWorldmap;
		}

		private void OnLeavingWorldmap()
		{
			StartLevelButton.interactable = false;
			StartLevelButton.GetComponent<CanvasGroup>().alpha = 0.0f;
		}
    }
}
