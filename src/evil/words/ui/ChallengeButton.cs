/*
 * World-map share button. It hides itself when no level has been completed or when the player
 * leaves the world map. On press it shares a localized challenge naming the last completed level
 * and sends a SHARE analytics event with that puzzle's details and the player's hints and bucket.
 */
namespace evil.words.ui
{
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;
	using TMPro;
	using evil.analytics;
	using evil.words;
    using evil.words.overworld;
    using evil.words.models;
	using EventType = evil.analytics.EventType;

	public class ChallengeButton : MonoBehaviour
	{
		public TextMeshProUGUI Textbox;
		/// <summary>
		/// Kept so the analytics event records which label key the button showed.
		/// </summary>
		private LocaleKeys ButtonTextKey;
		
		public ChallengeButton()
		{
		}

		public void Start()
		{
			ButtonTextKey = LocaleKeys.CHALLENGE;
			Textbox.text = LocaleManager.GetLocalizedString(ButtonTextKey);

            string lastCompletedLevelId = PlayerSaveManager.Instance.GetSaveProperty<string>(PlayerSaveProperty.previous_level_id);
            // Disable button if no level has been beaten yet
            if (string.IsNullOrEmpty(lastCompletedLevelId))
            {
                gameObject.SetActive(false);
            }
		}

		/// <summary>
		/// Button callback that triggers on the Challenge Button press.
		/// </summary>
        public void SendChallenge()
        {
            // The level is read again at press time, so the share reflects the latest completion
            // rather than the one seen in Start.
            string lastCompletedLevelId = PlayerSaveManager.Instance.GetSaveProperty<string>(PlayerSaveProperty.previous_level_id);
            int levelIndex = LevelDataManager.Instance.GetPuzzleIndex(lastCompletedLevelId);
            // The stored index is zero-based, so index 0 is shared as level 1.
            string shareText = string.Format(LocaleManager.GetLocalizedString(LocaleKeys.CHALLENGE_SHARE), levelIndex + 1);
            UM_ShareUtility.ShareMedia(string.Empty, shareText);

			// The same index is reused to fetch the puzzle, so the analytics event matches the
			// level that was shared.
			WordPuzzle puzzle = LevelDataManager.Instance.Puzzles[levelIndex];
			int hints = PlayerSaveManager.Instance.GetSaveProperty<int>(PlayerSaveProperty.hints);
            int bucket = PlayerSaveManager.Instance.GetSaveProperty<int>(PlayerSaveProperty.bucket);
			var analyticsData = new System.Collections.Generic.Dictionary<string, object>
			{
				{ "puzzle_id", puzzle.Id},
				{ "question", puzzle.Question.text },
				{ "answer", puzzle.Answer },
				{ "hints_remaining", hints },
				{ "Share Location", "Map" },
				{"Button Text", ButtonTextKey.ToString()},
                { "bucket", bucket }
			};

			AnalyticsManager.Instance.SendEvent(EventType.SHARE, analyticsData);
        }

		private void Awake()
		{
            LevelNodePlayer.OnLeavingWorldmap += OnLeavingWorldmap;
		}

		private void OnDestroy()
		{
            LevelNodePlayer.OnLeavingWorldmap -= OnLeavingWorldmap;
		}

        private void OnLeavingWorldmap()
		{
			gameObject.SetActive(false);
        }
    }
}
