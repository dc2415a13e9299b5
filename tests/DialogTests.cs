/*
 * Tests dialogs both as the player sees them and through their condition checks. Some tests drive
 * a TestGame with text commands (tap, back, type, hold, wait) and read the screen text and log.
 * Others use Check to evaluate a lone DialogConditionInfo against the puzzle, hints and saved
 * properties set up beforehand. Together they pin how conditions compare values, how ONCE and
 * ALWAYS auto dialogs repeat, and the order in which back closes dialogs and leaves screens.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using evil.words;
using evil.words.models;
using evil.words.ui;
using Host;
using UnityEngine.Events;
using Xunit;
using Cond = evil.words.ui.DialogConditionInfo.Condition;

namespace Tests
{
    public class DialogTests
    {
        static bool Check(Cond condition, string value, string value2 = "")
        {
            return new DialogConditionInfo { ConditionType = condition, TargetValue = value, TargetValue2 = value2 }.CheckCondition();
        }

        /// <summary>
        /// Shifts the current time by the given hours and formats it in invariant 12-hour form with
        /// AM/PM. For example, at 3:30 PM, At(-1) ends in 02:30:00 PM.
        /// </summary>
        static string At(double hours)
        {
            return DateTime.Now.AddHours(hours).ToString("yyyy/MM/dd hh:mm:ss tt", CultureInfo.InvariantCulture);
        }

        [Fact]
        public void MenuMutesAndBackClosesItThenThePushAskAndSurveyShowAfterTheirPuzzles()
        {
            var game = TestGame.Start();
            game.Execute("tap Play");
            Assert.Contains("[SoundToggle] (off)", game.Execute("tap MenuButton"));
            game.Execute("tap SoundToggle");
            Assert.False(PlayerSaveManager.Instance.GetSaveProperty<bool>(PlayerSaveProperty.enable_sound));
            Assert.DoesNotContain("[SoundToggle]", game.Execute("back"));

            // Declining the push ask is logged as an AUTO_DIALOG event with accept=False.
            game = TestGame.StartAt(Pools.PushAskAfter);
            Assert.Contains(LocaleManager.GetLocalizedString(LocaleKeys.PUSH_ASK), game.Win());
            game.Execute("tap LeftButton");
            Assert.Contains("AUTO_DIALOG {title=PUSH_ASK, body=__NONE, accept=False}", game.Log());

            game = TestGame.StartAt(Pools.NameAskAfter);
            Assert.Contains(LocaleManager.GetLocalizedString(LocaleKeys.USER_FEEDBACK_ASK_NAME), game.Win());
            game.Execute("type NameInput Sam");
            Assert.DoesNotContain("[YesButton]", game.Execute("tap YesButton"));
            Assert.Equal("Sam", PlayerSaveManager.Instance.GetSaveProperty<string>(PlayerSaveProperty.player_name));
        }

        [Fact]
        public void RoundConditionsMatchTheCurrentPuzzleAndPushOnesOnlyWhilePushIsOff()
        {
            // With first-set-3 current, ROUND_COMPLETE matches only that id, and PASSED_PUZZLE
            // holds for it and earlier ids but not first-set-4. ROUND_COMPLETE_PUSH_ENABLED holds
            // only while accept_push is not true.
            TestGame.StartAt("first-set-3");
            Assert.True(Check(Cond.ROUND_COMPLETE, "first-set-3"));
            Assert.False(Check(Cond.ROUND_COMPLETE, "first-set-2"));
            Assert.True(Check(Cond.PASSED_PUZZLE, "first-set-2"));
            Assert.True(Check(Cond.PASSED_PUZZLE, "first-set-3"));
            Assert.False(Check(Cond.PASSED_PUZZLE, "first-set-4"));
            Assert.True(Check(Cond.ROUND_COMPLETE_PUSH_ENABLED, "first-set-3"));
            PlayerSaveManager.Instance.DoSaveData(PlayerSaveProperty.accept_push, true);
            Assert.False(Check(Cond.ROUND_COMPLETE_PUSH_ENABLED, "first-set-3"));
        }

        [Fact]
        public void HintConditionsCompareStrictlyAndUsedHintsCountOnlyWhilePushIsOff()
        {
            var game = TestGame.StartAt("first-set-3");
            int hints = HintManager.Instance.GetAvailableHints();
            // Both comparisons are strict. With h hints, "less than h+1" and "more than h-1" hold,
            // h fails either way, and a non-number fails.
            Assert.True(Check(Cond.HINTS_LESS_THAN, (hints + 1).ToString()));
            Assert.False(Check(Cond.HINTS_LESS_THAN, hints.ToString()));
            Assert.True(Check(Cond.HINTS_MORE_THAN, (hints - 1).ToString()));
            Assert.False(Check(Cond.HINTS_MORE_THAN, hints.ToString()));
            Assert.False(Check(Cond.HINTS_MORE_THAN, "many"));

            // HINTS_USED is also strict. One HintButton tap makes the used count 1, which exceeds
            // 0 but not 1. Push acceptance then makes it fail.
            Assert.False(Check(Cond.HINTS_USED, "0"));
            game.Execute("tap HintButton");
            Assert.True(Check(Cond.HINTS_USED, "0"));
            Assert.False(Check(Cond.HINTS_USED, "1"));
            PlayerSaveManager.Instance.DoSaveData(PlayerSaveProperty.accept_push, true);
            Assert.False(Check(Cond.HINTS_USED, "0"));
        }

        [Fact]
        public void DateConditionsHoldOnlyForParsedTimesAroundNow()
        {
            TestGame.Start();
            // AFTER_DATE_TIME holds for an hour ago but fails for an hour ahead or for unparsable
            // text. TIME_RANGE needs now between start and end, in that order, and fails when the
            // end does not parse.
            Assert.True(Check(Cond.AFTER_DATE_TIME, At(-1)));
            Assert.False(Check(Cond.AFTER_DATE_TIME, At(1)));
            Assert.False(Check(Cond.AFTER_DATE_TIME, "someday"));
            Assert.True(Check(Cond.TIME_RANGE, At(-1), At(1)));
            Assert.False(Check(Cond.TIME_RANGE, At(1), At(-1)));
            Assert.False(Check(Cond.TIME_RANGE, At(-1), "later"));
        }

        [Theory]
        [InlineData(DialogConditionInfo.RepeatTypes.ONCE, false)]
        [InlineData(DialogConditionInfo.RepeatTypes.ALWAYS, true)]
        public void OnceDialogsShowOnceAndAlwaysDialogsEveryTime(DialogConditionInfo.RepeatTypes repeat, bool again)
        {
            var game = TestGame.StartAt("first-set-3");
            // Replaces the auto dialogs with one that fires on each hint-count change while hints
            // exceed 0, so both AddHints calls below can trigger it.
            DialogManager.Instance.AutoDialogs = new[] { new DialogConditionInfo {
                Id = 7, EventType = DialogConditionInfo.Event.NUM_HINTS_CHANGED, ConditionType = Cond.HINTS_MORE_THAN,
                TargetValue = "0", Mode = SystemAlertScreen.Mode.SINGLE, DialogCopyKey = LocaleKeys.USER_FEEDBACK_HINTS_FOR_REVIEW, RepeatType = repeat,
                OnConfirm = new UnityEvent(), OnCancel = new UnityEvent() } };
            string title = LocaleManager.GetLocalizedString(LocaleKeys.USER_FEEDBACK_HINTS_FOR_REVIEW);

            HintManager.AddHints(1, false, false);
            Assert.Contains(title, game.Execute("wait 0.1"));
            Assert.DoesNotContain(title, game.Execute("tap LeftButton"));
            HintManager.AddHints(1, false, false);
            // A ONCE dialog adds its Id 7 to viewed_autodialogs and stays hidden on the second
            // change. An ALWAYS dialog shows again and is not stored.
            Assert.Equal(again, game.Execute("wait 0.1").Contains(title));
            Assert.Equal(!again, PlayerSaveManager.Instance.GetSaveProperty<List<int>>(PlayerSaveProperty.viewed_autodialogs).Contains(7));
        }

        [Fact]
        public void BackClosesTheNewestDialogFirstThenLeavesTheRound()
        {
            var game = TestGame.StartAt("first-set-3");
            // Hint Mint opens over the menu. Each back closes the newest dialog, and a third back
            // leaves the game scene without sending the app to the background.
            game.Execute("tap MenuButton");
            game.Execute("tap MenuHintMintButton");
            string screen = game.Execute("back");
            Assert.DoesNotContain("HintMintTitle", screen);
            Assert.Contains("[SoundToggle]", screen);
            Assert.DoesNotContain("[SoundToggle]", game.Execute("back"));
            Assert.StartsWith("== game-scene ==", game.LastScreen);
            Assert.DoesNotContain("== game-scene ==", game.Execute("back"));
            Assert.DoesNotContain("moveTaskToBack", game.Log());

            game = TestGame.Start();
            // On the start screen with nothing open, back logs moveTaskToBack(True), which is
            // Android's call to move the app to the background.
            game.Execute("back");
            Assert.Contains("moveTaskToBack(True)", game.Log());
        }

        [Fact]
        public void StartingARoundClosesEveryOpenDialog()
        {
            var game = TestGame.StartAt("first-set-3");
            game.Execute("tap MenuButton");
            game.Execute("tap MenuHintMintButton");
            Assert.True(DialogManager.Instance.IsOpen(DialogId.POPUP_MENU) && DialogManager.Instance.IsOpen(DialogId.HINT_MINT));
            // Selecting a level starts a round, and after the load both stacked dialogs are gone.
            GameManager.Instance.OnLevelSelected(4);
            game.Execute("wait 1");
            Assert.DoesNotContain("[CloseButton]", game.LastScreen);
            Assert.DoesNotContain("[SoundToggle]", game.LastScreen);
        }

        [Fact]
        public void AHeldTopLeftTouchOpensTheDeveloperMenuWhoseLevelSelectLoadsThatPuzzle()
        {
            var game = TestGame.Start("OSXEditor");
            game.Execute("tap Play");
            // The hold at (10, 1910) is near the top-left of the 1080 by 1920 screen, since screen
            // y grows upward. AddHints then raises 10 hints to 15.
            Assert.Contains("[AddHintsButton]", game.Execute("hold 10 1910 7"));
            game.Execute("tap AddHintsButton");
            Assert.Equal(15, HintManager.Instance.GetAvailableHints());
            game.Execute("tap LevelSelectButton");
            // The 1-based "LVL 5" label loads Puzzles[4].
            game.Execute("tap \"LVL 5\"");
            Assert.Equal(LevelDataManager.Instance.Puzzles[4].Id, GameManager.Instance.CurrentPuzzle.Id);
            // Debug.LogException feeds this list, so an empty list means nothing was logged as an
            // exception.
            Assert.Empty(UnityEngine.Engine.Exceptions);
        }
    }
}
