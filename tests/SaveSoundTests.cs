/*
 * Covers saving across restarts and sound playback. A restart reuses a data directory, so a second
 * TestGame.Start reads the player_data.ew file the first one wrote. AudioSource.Played records
 * clip names and is cleared right before each checked action, so only that action's sounds are
 * compared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using evil;
using evil.words;
using evil.words.models;
using UnityEngine;
using Xunit;

using static Tests.TestGame;

namespace Tests
{
    public class SaveSoundTests
    {
        [Fact]
        public void TapsPlayTheirSoundsTextsComeFromTheLanguageFileAndASecondStartGoesOn()
        {
            string dir = TestGame.NewDataDir();
            var game = TestGame.Start(dataDir: dir);
            game.Execute("tap Play");
            AudioSource.Played.Clear();
            string[] order = GameManager.Instance.CurrentPuzzle.AnswerOrder;
            game.Execute("tap " + order[0]);
            Assert.Equal(new[] { "GRAB 1", "DROP 1" }, AudioSource.Played);
            string screens = "";
            // Tiles are tapped in AnswerOrder, which on this first puzzle is the lesson's order.
            foreach (string tile in order.Skip(1)) screens += game.Execute("tap " + tile);
            screens += game.Execute("tap MenuButton");
            // No locale key name may appear quoted on any screen, since that would mean a text was
            // shown untranslated.
            foreach (string key in Enum.GetNames(typeof(LocaleKeys)))
                Assert.DoesNotContain("\"" + key + "\"", screens);
            Assert.Contains(LocaleManager.GetLocalizedString(LocaleKeys.WIN_TEXT), screens);
            // These two hints are added just before quitting, so they must be present in the save
            // that the next start reads.
            HintManager.AddHints(2, false, false);
            game.Quit();

            game = TestGame.Start(dataDir: dir);
            Assert.Contains("LevelNumber \"2\"", game.LastScreen);
            Assert.Equal(2, Saved<int>(PlayerSaveProperty.session_count));
            Assert.Equal(12, HintManager.Instance.GetAvailableHints());
            Assert.Contains("session_count=2", game.Log());
        }

        [Fact]
        public void TheSaveSurvivesARestartThroughTheFile()
        {
            string dir = TestGame.NewDataDir(), copy = TestGame.NewDataDir();
            TestGame.Start(dataDir: dir);
            Assert.True(PlayerSaveManager.IsFirstLaunch);
            PlayerSaveManager.Instance.DoSaveData(PlayerSaveProperty.player_name, "Sam");
            PlayerSaveManager.Instance.DoSaveData(PlayerSaveProperty.viewed_autodialogs, new List<int> { 4 });
            PlayerSaveManager.Instance.AddPropertyValue(PlayerSaveProperty.puzzles_completed, 3);
            DateTime first = Saved<DateTime>(PlayerSaveProperty.first_launch);
            Directory.CreateDirectory(copy);
            // Only the save file is copied, so everything read from the copy directory comes from
            // that file.
            File.Copy(Path.Combine(dir, "player_data.ew"), Path.Combine(copy, "player_data.ew"));

            TestGame.Start(dataDir: copy);
            Assert.False(PlayerSaveManager.IsFirstLaunch);
            Assert.Equal("Sam", Saved<string>(PlayerSaveProperty.player_name));
            Assert.Equal(new List<int> { 4 }, Saved<List<int>>(PlayerSaveProperty.viewed_autodialogs));
            Assert.Equal(3, Saved<int>(PlayerSaveProperty.puzzles_completed));
            // The first-launch time reads back unchanged while the session count rises to 2.
            Assert.Equal(first, Saved<DateTime>(PlayerSaveProperty.first_launch));
            Assert.Equal(2, Saved<int>(PlayerSaveProperty.session_count));
        }

        [Fact]
        public void AMutedGameStaysMutedAfterARestart()
        {
            string dir = TestGame.NewDataDir();
            var game = TestGame.Start(dataDir: dir);
            game.Execute("tap Play");
            game.Execute("tap MenuButton");
            game.Execute("tap SoundToggle");
            game.Quit();

            game = TestGame.Start(dataDir: dir);
            game.Execute("tap Play");
            AudioSource.Played.Clear();
            game.Execute("tap " + GameManager.Instance.CurrentPuzzle.AnswerOrder[0]);
            // After muting and restarting, the toggle's label reads (on) and the tile tap plays no
            // clip.
            Assert.Contains("[SoundToggle] (on)", game.Execute("tap MenuButton"));
            Assert.Empty(AudioSource.Played);
        }

        [Fact]
        public void ASequenceStepsThroughItsClipsAndStartsOverAfterItsWindow()
        {
            var game = TestGame.Start();
            AudioSource.Played.Clear();
            // Calls 0.7 s apart continue the sequence, which repeats clip 3 once it reaches it.
            // The extra 0.2 s makes a 0.9 s gap that restarts at clip 1, and passing true restarts
            // at once.
            for (int i = 0; i < 4; i++)
            {
                SoundManager.Instance.PlaySequence(SFXType.DROP);
                game.Advance(0.7);
            }
            game.Advance(0.2);
            SoundManager.Instance.PlaySequence(SFXType.DROP);
            SoundManager.Instance.PlaySequence(SFXType.DROP);
            SoundManager.Instance.PlaySequence(SFXType.DROP, true);
            Assert.Equal(new[] { "DROP 1", "DROP 2", "DROP 3", "DROP 3", "DROP 1", "DROP 2", "DROP 1" }, AudioSource.Played);
        }
    }
}
