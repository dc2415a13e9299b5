using System;
using System.IO;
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
