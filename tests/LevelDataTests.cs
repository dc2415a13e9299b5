/*
 * Loads the level data from a fresh data directory on a simulated Android platform. It checks the
 * puzzle list, the pack grouping and the Next links between puzzles, and that a second manager
 * gives way to the loaded one. Refresh runs as a coroutine, so the test steps up to ten frames
 * waiting for IsLoaded.
 */
using System.IO;
using evil.words;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class LevelDataTests
    {
        [Fact]
        public void RefreshLoadsThePuzzlesAndPacks()
        {
            Engine.Reset();
            Engine.Log = new StringWriter();
            Engine.Configure(RuntimePlatform.Android, TestGame.NewDataDir());
            LevelDataManager data = LevelDataManager.Instance;
            data.StartCoroutine(data.Refresh());
            for (int i = 0; i < 10 && !data.IsLoaded; i++) Engine.Step();

            Assert.True(data.IsLoaded);
            Assert.Equal(20, data.Puzzles.Count);
            Assert.Equal(2, data.LevelPacks.Count);
            Assert.Equal("first-set-1", data.Puzzles[0].Id);
            Assert.Equal(data.Puzzles[1].Id, data.Puzzles[0].Next);
            Assert.Same(data.Puzzles[10], data.LevelPacks[1][0]);
            Assert.NotNull(data.Puzzles[0].AnswerOrder);
            Assert.Contains(data.Puzzles, p => p.TimeDuration > 0);

            // A manager placed in a later scene gives way to the loaded one.
            var placed = new GameObject("LevelDataManager").AddComponent<LevelDataManager>();
            Engine.Step();
            Assert.Same(data, LevelDataManager.Instance);
            // Unity's overloaded == reports a destroyed object as null, so this confirms the
            // placed manager was destroyed.
            Assert.True(placed == null);
        }
    }
}
