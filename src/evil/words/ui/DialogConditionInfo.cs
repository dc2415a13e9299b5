/*
 * Serializable inspector data for a conditional alert dialog: the event it waits for, the
 * condition that gates it, that condition's string arguments, and its display and button settings.
 * CheckCondition looks up the check for ConditionType in a static table and runs it with
 * TargetValue and TargetValue2. Each check reads the current level, hint counts, push permission
 * or the local clock.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using evil.pushNotification;
using evil.words.models;

namespace evil.words.ui
{
	[Serializable]
	public class DialogConditionInfo
	{
		public enum Condition
		{
			ROUND_COMPLETE,
			HINTS_USED,
			ROUND_COMPLETE_PUSH_ENABLED,
			AFTER_DATE_TIME,
			HINTS_LESS_THAN,
			HINTS_MORE_THAN,
			PASSED_PUZZLE,
			TIME_RANGE
		}

		public enum RepeatTypes
		{
			ONCE,
			ALWAYS
		}

		public enum Event
		{
			ROUND_COMPLETE,
			ROUND_START,
			OPEN_MAP,
			NUM_HINTS_CHANGED
		}

		public int Id;

		[Tooltip("Determines where/when the dialog is shown.\n"
		         + "ROUND_COMPLETE: right after you win a puzzle\n\n"
		         + "ROUND_START: when the round is started/loaded\n\n"
		         + "OPEN_MAP: right after worldmap is opened\n\n"
		         + "NUM_HINTS_CHANGED: immediately when hints count is changed")]
		public Event EventType;

		[Tooltip("ROUND_COMPLETE: triggered after you've completed the specified puzzle. Will not trigger after you've completed another puzzle.\n\n" +
		         "HINTS_USED: triggered after you've used a certain amount of hints\n\n" +
		         "ROUND_COMPLETE_PUSH_ENABLED: triggered after you've completed the specified puzzle id and also enabled push notifications\n\n" +
		         "AFTER_DATE_TIME: triggered after specified date time\n\n" +
		         "HINTS_LESS_THAN: triggered if user have less hints than the specified value\n\n" +
		         "HINTS_MORE_THAN: triggered if user have more hints than the specified value\n\n" +
		         "PASSED_PUZZLE: triggered if user have finished or passed a puzzle\n\n" +
		         "TIME_RANGE: triggered during a time range defined in Target Value (start time) and Target Value 2 (end time)")]
		public Condition ConditionType;

		/// <summary>
		/// HINTS_USED parses this with int.Parse, so a non-numeric value throws there, while the
		/// HINTS_LESS_THAN and HINTS_MORE_THAN checks return false instead.
		/// </summary>
		[Tooltip("ROUND_COMPLETE: the puzzle-id that must be completed, e.g. 'fourth-set-2'\n\n" +
		         "HINTS_USED: number of hints used\n\n" +
		         "ROUND_COMPLETE_PUSH_ENABLED: the puzzle-id that must be completed\n\n" +
		         "AFTER_DATE_TIME: the target date time in following format: Y/M/D HH:MM:SS AM/PM\n\n" +
		         "HINTS_LESS_THAN: the hints count for comparison\n\n" +
		         "HINTS_MORE_THAN: the hints count for comparison\n\n" +
		         "PASSED_PUZZLE: the puzzle-id that must be passed")]
		public string TargetValue = string.Empty;
		[Tooltip("This field is only used for TIME_RANGE condition to input the end time")]
		public string TargetValue2 = string.Empty;

		public SystemAlertScreen.Mode Mode;
		public LocaleKeys DialogCopyKey;
		public LocaleKeys BodyTextKey;
		public SystemAlertTag AlertTag;
		public SVGImporter.SVGAsset HeaderImage;
		public Sprite HeaderSprite;
		public RepeatTypes RepeatType;

		[Tooltip("Default text is \'No\'")]
		public LocaleKeys CancelButtonText;
		[Tooltip("Default text is \'Yes\'")]
		public LocaleKeys OkButtonText;
		public UnityEvent OnConfirm;
		public UnityEvent OnCancel;

		/// <summary>
		/// All eight Condition values have an entry; each lambda takes both strings, though only
		/// TIME_RANGE uses the second.
		/// </summary>
		private static Dictionary<Condition, Func<string, string, bool>> ConditionActions = new Dictionary<Condition, Func<string, string, bool>>
		{
			{Condition.ROUND_COMPLETE, (targetValue, targetValue2) => RoundCheck(targetValue, false)},
			{Condition.HINTS_USED, (targetValue, targetValue2) => HintCheck(int.Parse(targetValue))},
			{Condition.ROUND_COMPLETE_PUSH_ENABLED, (targetValue, targetValue2) => RoundCheck(targetValue, true)},
			{Condition.AFTER_DATE_TIME, (targetValue, targetValue2) => HavePassedDateTime(targetValue)},
			{Condition.HINTS_LESS_THAN, (targetValue, targetValue2) => CompareHintCount(HintManager.Instance.GetAvailableHints(), targetValue, Condition.HINTS_LESS_THAN)},
			{Condition.HINTS_MORE_THAN, (targetValue, targetValue2) => CompareHintCount(HintManager.Instance.GetAvailableHints(), targetValue, Condition.HINTS_MORE_THAN)},
			{Condition.PASSED_PUZZLE, (targetValue, targetValue2) => HavePassedPuzzle(targetValue)},
			{Condition.TIME_RANGE, (targetValue, targetValue2) => InTimeRange(targetValue, targetValue2)},
		};


		/// <summary>
		/// Both bounds are inclusive and compared with local time, parsed in the device's current
		/// culture; for 9:00 to 17:00 the result is true at exactly 17:00. If the start is after
		/// the end it never matches, and an unparseable bound is logged and counts as false.
		/// </summary>
		private static bool InTimeRange(string targetValue1, string targetValue2)
		{
			DateTime fromDateTime;
			if (!DateTime.TryParse(targetValue1, out fromDateTime))
			{
				Debug.LogError("Invalid date time: " + targetValue1);
				return false;
			}

			DateTime toDateTime;
			if (!DateTime.TryParse(targetValue2, out toDateTime))
			{
				Debug.LogError("Invalid date time: " + targetValue2);
				return false;
			}

			DateTime currDateTime = DateTime.Now;
			return currDateTime >= fromDateTime && currDateTime <= toDateTime;
		}

		/// <summary>
		/// With checkPush true, the round must match and the user must not yet have accepted push
		/// notifications.
		/// </summary>
		private static bool RoundCheck(string targetValue, bool checkPush)
		{
			bool match = Utils.IsCurrentLevel(targetValue);
			if (!checkPush)
				return match;
			return match && !PushNotificationManager.Instance.HasUserAcceptedPush();
		}

		/// <summary>
		/// Compares positions in level order: with the current level at index 5, a target at index
		/// 3 is true and one at 6 false. With no saved current level the current index is 0.
		/// </summary>
		private static bool HavePassedPuzzle(string puzzleId)
		{
			string currLevelId = PlayerSaveManager.Instance.GetSaveProperty<string>(PlayerSaveProperty.current_level_id);
			int currPuzzleIndex = 0;
			if (!string.IsNullOrEmpty(currLevelId))
				currPuzzleIndex = LevelDataManager.Instance.GetPuzzleIndex(currLevelId);

			return LevelDataManager.Instance.GetPuzzleIndex(puzzleId) <= currPuzzleIndex;
		}

		/// <summary>
		/// Counts strictly: with a target of 3, four used hints is true and three is false, and
		/// only while push is not accepted. With no Hint instance the count is 0.
		/// </summary>
		private static bool HintCheck(int targetValue)
		{
			bool acceptedPush = PushNotificationManager.Instance.HasUserAcceptedPush();
			int totalUsedHints = Hint.Instance == null ? 0 : Hint.Instance.GetUsedHintCount();
			return totalUsedHints > targetValue && !acceptedPush;
		}

		/// <summary>
		/// Strict comparisons: with 5 hints, HINTS_LESS_THAN 5 is false and HINTS_LESS_THAN 6 true.
		/// A non-integer string gives false, and any other condition throws.
		/// </summary>
		private static bool CompareHintCount(int hints, string strHints, Condition condition)
		{
			int hintsInt;
			if (!int.TryParse(strHints, out hintsInt))
				return false;

			if (condition == Condition.HINTS_LESS_THAN)
				return hints < hintsInt;

			if (condition == Condition.HINTS_MORE_THAN)
				return hints > hintsInt;

			throw new Exception("Invalid condition");
		}

		private static bool HavePassedDateTime(string dateTimeString)
		{
			DateTime targetDateTime;
			if (!DateTime.TryParse(dateTimeString, out targetDateTime))
			{
				Debug.LogError("Invalid date time: " + dateTimeString);
				return false;
			}

			// True from the target moment onward, by local time.
			return DateTime.Now >= targetDateTime;
		}

		public bool CheckCondition()
		{
			return ConditionActions[ConditionType](TargetValue, TargetValue2);
		}
	}
}
