/*
 * Plays timed puzzles, taken as the first puzzle with a TimeDuration, and checks the countdown and
 * the hint reward for a win in time. It also checks the result when time runs out and the pause
 * while a daily hint dialog is open.
 */
using System.Collections.Generic;
using System.Linq;
using evil.words;
using evil.words.models;
using Host;
using Xunit;

using static Tests.TestGame;

namespace Tests
{
    public class TimedTests
    {
        [Fact]
        public void TimedRoundWonInTimeAddsAHint()
        {
            var game = StartAt(p => p.TimeDuration > 0);
            WordPuzzle puzzle = GameManager.Instance.CurrentPuzzle;
            int hints = Hints();

            // The clock shows minutes and two-digit seconds, so a 90-second puzzle would read
            // 1:30.
            Assert.Contains(string.Format("\"{0}:{1:00}\"", puzzle.TimeDuration / 60, puzzle.TimeDuration % 60), game.LastScreen);
            game.Advance(3);
            Assert.True(TimedLevelManager.Instance.IsCountingDown);
            Assert.InRange(TimedLevelManager.Instance.currentTime, 1, puzzle.TimeDuration - 1);
            // The level number label is hidden during a timed round and comes back on the next
            // screen.
            Assert.DoesNotContain("LevelText", game.ScreenText());
            Assert.Contains("CLOCK_TICK", game.Log());

            string screen = game.Win();

            Assert.Equal(hints + 1, Hints());
            Assert.Contains("CenterText \"1\"", screen);
            Assert.DoesNotContain(LocaleManager.GetLocalizedString(LocaleKeys.BUMMER), screen);
            Assert.Contains("LevelText", game.Execute("tap NextButton"));
        }

        [Fact]
        public void TimedRoundWonAfterTheClockRanOutAddsNoHint()
        {
            var game = StartAt(p => p.TimeDuration > 0);
            WordPuzzle puzzle = GameManager.Instance.CurrentPuzzle;
            int hints = Hints();

            // Three seconds past the duration, the clock has failed and reads 0:00.
            game.Advance(puzzle.TimeDuration + 3);
            Assert.Contains("CLOCK_FAIL", game.Log());
            Assert.Contains("0:00", game.ScreenText());

            string screen = game.Win();

            Assert.Equal(hints, Hints());
            Assert.Contains(LocaleManager.GetLocalizedString(LocaleKeys.BUMMER), screen);
        }

        [Fact]
        public void ADailyHintClosedWithBackIsGrantedAndTheClockGoesOn()
        {
            var game = StartAt(p => p.TimeDuration > 0);
            // The daily hint comes due a few seconds after the next launch.
            double hours = DailyHintManager.Instance.DailyHintsIntervalHours;
            // The claim time is stored through DateTime.ToBinary as one interval minus ten seconds
            // ago.
            PlayerSaveManager.Instance.DoSaveData(PlayerSaveProperty.last_daily_hints, System.DateTime.Now.AddHours(-hours).AddSeconds(10).ToBinary());
            game.Quit();
            game = Start(dataDir: game.DataDir);
            game.Execute("tap Play");
            int hints = Hints();

            Assert.Contains(LocaleManager.GetLocalizedString(LocaleKeys.DAILY_FREE_HINT_ARRIVE), game.Execute("wait 10"));
            // The dialog pauses the clock. Closing it with back must grant the hint and restart
            // the countdown, which shows as currentTime falling over the next five seconds.
            Assert.True(TimedLevelManager.Instance.Paused);
            game.Execute("back");
            float time = TimedLevelManager.Instance.currentTime;
            game.Execute("wait 5");

            Assert.Equal(hints + 1, Hints());
            Assert.True(TimedLevelManager.Instance.currentTime < time);
        }
    }
}
