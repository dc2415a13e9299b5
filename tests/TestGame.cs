using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using evil;
using evil.words;
using evil.words.models;
using Host;
using Xunit;

// The engine stand-in is one process-wide simulation, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // Starts the game as the host does, on a fresh data folder, with the log kept for the test.
    public static class TestGame
    {
        public static Runner Start(string platform = "Android", string dataDir = null)
        {
            // The game's statics start as a new process has them: no handler of an earlier run, no
            // fade in progress, no cached pack bounds.
            foreach (Type type in typeof(GameManager).Assembly.GetTypes())
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    if (typeof(Delegate).IsAssignableFrom(field.FieldType) && !field.IsInitOnly) field.SetValue(null, null);
            typeof(TransitionManager).GetField("_isInTransition", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
            GameManager.StartLevelPuzzleIndex = GameManager.FinalLevelPuzzleIndex = -1;
            OverworldManager.InteractionEnabled = true;
            LetterTile.CanGrab = false;
            return new Runner(platform, dataDir ?? NewDataDir(), new StringWriter());
        }

        // A returning player whose saved level is the first puzzle that matches taps Play.
        public static Runner StartAt(Predicate<WordPuzzle> match, string platform = "Android", string dataDir = null)
        {
            var game = Start(platform, dataDir);
            LevelDataManager data = LevelDataManager.Instance;
            data.StartCoroutine(data.Refresh());
            game.Settle();
            PlayerSaveManager.Instance.DoSaveData(PlayerSaveProperty.current_level, data.Puzzles.FindIndex(match));
            game.Execute("tap Play");
            return game;
        }

        public static Runner StartAt(int level, string platform = "Android")
        {
            return StartAt(p => LevelDataManager.Instance.Puzzles.IndexOf(p) == level, platform);
        }

        public static Runner StartAt(string puzzleId, string platform = "Android")
        {
            return StartAt(p => p.Id == puzzleId, platform);
        }

        // The puzzle's tiles that spell the words, in order, each tile used once.
        public static List<string> TilesOf(WordPuzzle puzzle, params string[] words)
        {
            return Spell(string.Concat(words), puzzle.TileData.Select(t => t.text).ToList());
        }

        static List<string> Spell(string word, List<string> tiles)
        {
            if (word.Length == 0) return new List<string>();
            foreach (string tile in tiles.Distinct().Where(word.StartsWith))
            {
                var rest = new List<string>(tiles);
                rest.Remove(tile);
                var tail = Spell(word.Substring(tile.Length), rest);
                if (tail != null) { tail.Insert(0, tile); return tail; }
            }
            return null;
        }

        // Taps the tiles of the current puzzle's two answers and returns the screen after the last tap.
        public static string Win(this Runner game)
        {
            WordPuzzle puzzle = GameManager.Instance.CurrentPuzzle;
            foreach (string tile in TilesOf(puzzle, puzzle.Answers[0].text, puzzle.Answers[1].text))
                game.Execute("tap " + tile);
            return game.LastScreen;
        }

        public static int Hints()
        {
            return HintManager.Instance.GetAvailableHints();
        }

        public static T Saved<T>(PlayerSaveProperty property)
        {
            return PlayerSaveManager.Instance.GetSaveProperty<T>(property);
        }

        public static string NewDataDir()
        {
            return Path.Combine(Path.GetTempPath(), "words-tests", Guid.NewGuid().ToString("N"));
        }

        public static string Log(this Runner runner)
        {
            return runner.Output.ToString();
        }
    }
}
