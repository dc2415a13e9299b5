using System;
using System.IO;
using evil.words;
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
            // The game's statics start as a new process has them.
            GameManager.StartLevelPuzzleIndex = GameManager.FinalLevelPuzzleIndex = -1;
            OverworldManager.InteractionEnabled = true;
            LetterTile.CanGrab = false;
            return new Runner(platform, dataDir ?? NewDataDir(), new StringWriter());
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
