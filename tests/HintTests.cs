/*
 * Plays through hint use, the first free hint and the timed daily hint, checking the hint count,
 * on-screen labels, saved counters and the analytics log. Each test starts a fresh game, and
 * Hints() reads the current count, so assertions compare it with a count taken earlier in the same
 * test. Texts go through L, so the checks follow the loaded language.
 */
using evil.words;
using evil.words.models;
using Xunit;
using static Tests.TestGame;

namespace Tests
{
    public class HintTests
    {
        static string L(LocaleKeys key) => LocaleManager.GetLocalizedString(key);

        // The first puzzle with neither the tutorial nor a clock.
        static bool Plain(WordPuzzle p) => p.AnswerOrder == null && p.TimeDuration == 0;

        [Fact]
        public void UsingAHintRevealsTheNextLetterAndTakesOne()
        {
            var game = StartAt(Plain);
            WordPuzzle puzzle = GameManager.Instance.CurrentPuzzle;
            int hints = Hints();

            string screen = game.Execute("tap HintButton");

            // The revealed letter must appear quoted in the screen text that follows SwitchButton,
            // so the same letter elsewhere on screen does not count.
            Assert.Contains("\"" + puzzle.Answers[0].text[0] + "\"", screen.Substring(screen.IndexOf("SwitchButton")));
            Assert.Equal(hints - 1, Hints());
            Assert.Contains(L(LocaleKeys.GIVE_HINT) + " (" + (hints - 1) + ")", screen);
            Assert.Equal(1, PlayerSaveManager.Instance.GetSaveProperty<int>(PlayerSaveProperty.hints_used_total));
            Assert.Contains("HINT_USE", game.Log());

            game.Win();
            // The trailing comma stops a count such as 10 from matching.
            Assert.Contains("hints_used=1,", game.Log());
        }

        [Fact]
        public void TheFirstFreeHintIsOfferedOnceAtZero()
        {
            var game = StartAt(Plain);
            // Leaves exactly one hint before the first tap.
            HintManager.Instance.SubtractHints(Hints() - 1);

            Assert.Contains(L(LocaleKeys.FIRST_FREE_HINT_MESSAGE), game.Execute("tap HintButton"));
            game.Execute("tap LeftButton");
            // Spending the last hint brings up the free-hint offer, and accepting it with
            // LeftButton brings the count back to one.
            Assert.Equal(1, Hints());

            Assert.DoesNotContain(L(LocaleKeys.FIRST_FREE_HINT_MESSAGE), game.Execute("tap HintButton"));
            Assert.Equal(0, Hints());
            // With zero hints, the button opens the hint shop instead.
            game.Execute("tap HintButton");
            Assert.True(evil.words.ui.DialogManager.Instance.IsOpen(evil.words.ui.DialogId.HINT_MINT));
        }

        [Fact]
        public void TheDailyHintArrivesEachIntervalAndTheReminderIsScheduled()
        {
            var game = TestGame.Start();
            game.Execute("tap Play");
            double interval = DailyHintManager.Instance.DailyHintsIntervalHours * 3600;
            int hints = Hints();

            // One minute before the interval nothing has arrived; the next two minutes cross it.
            game.Advance(interval - 60);
            Assert.DoesNotContain(L(LocaleKeys.DAILY_FREE_HINT_ARRIVE), game.ScreenText());
            Assert.Contains(L(LocaleKeys.DAILY_FREE_HINT_ARRIVE), game.Execute("wait 120"));

            game.Execute("tap LeftButton");
            Assert.Equal(hints + 1, Hints());
            Assert.Contains(L(LocaleKeys.DAILY_HINTS_ASK_PUSH), game.Execute("wait 3"));
            game.Execute("tap RightButton");

            // Losing focus is what puts the reminder schedule into the log.
            game.Execute("focus off");
            Assert.Contains("ScheduleLocalNotification", game.Log());

            game.Execute("focus on");
            // Counted from the claim, another interval minus a minute is still early, so the next
            // hint must not have arrived yet.
            game.Advance(interval - 60);
            Assert.DoesNotContain(L(LocaleKeys.DAILY_FREE_HINT_ARRIVE), game.ScreenText());
        }

        [Fact]
        public void ANewDailyHintManagerGrantsTheClaimOnce()
        {
            var game = TestGame.Start();
            game.Execute("tap Play");
            // DestroyImmediate removes the manager at once, so a fresh one starts in the same
            // session.
            UnityEngine.Object.DestroyImmediate(DailyHintManager.Instance.gameObject);
            new UnityEngine.GameObject("DailyHintManager").AddComponent<DailyHintManager>();
            game.Execute("wait 1");
            int hints = Hints();

            game.Advance(DailyHintManager.Instance.DailyHintsIntervalHours * 3600 - 60);
            game.Execute("wait 120");
            game.Execute("tap LeftButton");

            Assert.Equal(hints + 1, Hints());
        }

        [Fact]
        public void ADoubleTapOnTheDailyClaimGrantsOneHint()
        {
            var game = TestGame.Start();
            game.Execute("tap Play");
            int hints = Hints();

            game.Advance(DailyHintManager.Instance.DailyHintsIntervalHours * 3600 - 60);
            game.Execute("wait 120");
            var claim = game.Find("LeftButton");
            // Two taps on the same claim button, before the one-second wait, must grant a single
            // hint.
            game.Tap(claim);
            game.Tap(claim);
            game.Execute("wait 1");

            Assert.Equal(hints + 1, Hints());
        }
    }
}
