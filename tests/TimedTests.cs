using System.Collections.Generic;
using System.Linq;
using evil.words;
using evil.words.models;
using Host;
using Xunit;

namespace Tests
{
    public class TimedTests
    {
        // A returning player whose saved level is the first puzzle that matches taps Play.
        internal static Runner StartAt(System.Predicate<WordPuzzle> match, out WordPuzzle puzzle)
        {
            var game = TestGame.Start();
            GameManager.StartLevelPuzzleIndex = GameManager.FinalLevelPuzzleIndex = -1; // as in a new process
            LevelDataManager.Instance.StartCoroutine(LevelDataManager.Instance.Refresh());
            game.Step(2);
            int level = LevelDataManager.Instance.Puzzles.FindIndex(match);
            puzzle = LevelDataManager.Instance.Puzzles[level];
            PlayerSaveManager.Instance.DoSaveData(PlayerSaveProperty.current_level, level);
            game.Execute("tap Play");
            return game;
        }

        internal static int Hints() => HintManager.Instance.GetAvailableHints();

        // Taps the tiles that spell both answers, half a second apart, and returns the settled screen.
        internal static string Solve(Runner game, WordPuzzle puzzle)
        {
            var tiles = puzzle.TileData.Select(t => t.text).ToList();
            var first = Spell(puzzle.Answers[0].text, tiles);
            foreach (var t in first) tiles.Remove(t);
            foreach (var t in first.Concat(Spell(puzzle.Answers[1].text, tiles)))
            {
                game.Tap(game.Find(t));
                game.Step(30);
            }
            game.Step(30);
            return game.ScreenText();
        }

        static List<string> Spell(string word, List<string> tiles)
        {
            if (word.Length == 0) return new List<string>();
            foreach (var t in tiles.Distinct().Where(word.StartsWith))
            {
                var rest = new List<string>(tiles);
                rest.Remove(t);
                var r = Spell(word.Substring(t.Length), rest);
                if (r != null) { r.Insert(0, t); return r; }
            }
            return null;
        }

        [Fact]
        public void TimedRoundWonInTimeAddsAHint()
        {
            var game = StartAt(p => p.TimeDuration > 0, out var puzzle);
            int hints = Hints();

            Assert.Contains(string.Format("\"{0}:{1:00}\"", puzzle.TimeDuration / 60, puzzle.TimeDuration % 60), game.LastScreen);
            game.Advance(3);
            Assert.True(TimedLevelManager.Instance.IsCountingDown);
            Assert.InRange(TimedLevelManager.Instance.currentTime, 1, puzzle.TimeDuration - 1);
            Assert.DoesNotContain("LevelText", game.ScreenText());
            Assert.Contains("CLOCK_TICK", game.Log());

            string screen = Solve(game, puzzle);

            Assert.Equal(hints + 1, Hints());
            Assert.Contains("CenterText \"1\"", screen);
            Assert.DoesNotContain(LocaleManager.GetLocalizedString(LocaleKeys.BUMMER), screen);
            Assert.Contains("LevelText", game.Execute("tap NextButton"));
        }

        [Fact]
        public void TimedRoundWonAfterTheClockRanOutAddsNoHint()
        {
            var game = StartAt(p => p.TimeDuration > 0, out var puzzle);
            int hints = Hints();

            game.Advance(puzzle.TimeDuration + 3);
            Assert.Contains("CLOCK_FAIL", game.Log());
            Assert.Contains("0:00", game.ScreenText());

            string screen = Solve(game, puzzle);

            Assert.Equal(hints, Hints());
            Assert.Contains(LocaleManager.GetLocalizedString(LocaleKeys.BUMMER), screen);
        }
    }
}
