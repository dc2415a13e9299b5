/*
 * Plays ordinary rounds by tapping or dragging tiles through the Runner and checks win detection,
 * saved progress, replay counting and tile placement rules. PlayWords turns answer words into the
 * tile names from TestGame.TilesOf and taps them in that order. Most tests start at puzzle 2 and
 * read GameManager's drop zones directly.
 */
using System.Collections.Generic;
using System.Linq;
using evil.words;
using evil.words.models;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class RoundTests
    {
        static void PlayWords(Runner game, WordPuzzle puzzle, params string[] words)
        {
            foreach (string tile in TestGame.TilesOf(puzzle, words))
                game.Execute("tap " + tile);
        }

        [Fact]
        public void TappingBothAnswersWinsAndARestartResumesAtTheNextPuzzle()
        {
            var game = TestGame.StartAt(0);
            WordPuzzle puzzle = GameManager.Instance.CurrentPuzzle;

            PlayWords(game, puzzle, puzzle.Answers[0].text, puzzle.Answers[1].text);

            Assert.Contains("[NextButton]", game.LastScreen);
            Assert.Equal(1, PlayerSaveManager.Instance.GetSaveProperty<int>(PlayerSaveProperty.current_level));
            Assert.Equal(1, PlayerSaveManager.Instance.GetSaveProperty<int>(PlayerSaveProperty.puzzles_completed));
            Assert.Contains("PUZZLE_COMPLETE", game.Log());
            // Quitting and starting again with the same data directory shows whether the progress
            // reached disk.
            game.Quit();

            var again = TestGame.Start(dataDir: game.DataDir);
            again.Execute("tap Play");
            // Play in the lobby must open puzzle 1, the one after the win.
            Assert.Contains(LevelDataManager.Instance.Puzzles[1].Question.text, again.LastScreen);
        }

        [Fact]
        public void TheAnswersWinInEitherZone()
        {
            var game = TestGame.StartAt(2);
            WordPuzzle puzzle = GameManager.Instance.CurrentPuzzle;

            // The answers are tapped in reverse order, so the second answer lands in the first
            // zone and must still win.
            PlayWords(game, puzzle, puzzle.Answers[1].text, puzzle.Answers[0].text);

            Assert.Equal(puzzle.Answers[1].text, GameManager.Instance.FirstWordDropZone.CurrentPhrase);
            Assert.Contains("[NextButton]", game.LastScreen);
        }

        [Fact]
        public void AReplayedPuzzleNeedsBothWordsAgainAndCountsOnce()
        {
            var game = TestGame.StartAt(2);
            WordPuzzle puzzle = GameManager.Instance.CurrentPuzzle;
            // Progress is set to 2, so the win here brings it to 3. Replaying and winning again
            // must leave it at 3.
            PlayerSaveManager.Instance.DoSaveData(PlayerSaveProperty.puzzles_completed, 2);
            game.Win();
            GameManager.Instance.OnLevelSelected(2);
            game.Settle();

            PlayWords(game, puzzle, puzzle.Answers[0].text);

            // With only the first word placed, the second zone is empty and no win is shown.
            Assert.Equal("", GameManager.Instance.SecondWordDropZone.CurrentPhrase);
            Assert.DoesNotContain("[NextButton]", game.LastScreen);

            PlayWords(game, puzzle, puzzle.Answers[1].text);
            Assert.Contains("[NextButton]", game.LastScreen);
            Assert.Equal(3, PlayerSaveManager.Instance.GetSaveProperty<int>(PlayerSaveProperty.puzzles_completed));
        }

        [Fact]
        public void ATileGivenNewLettersKeepsNoneOfItsOldBlocks()
        {
            TestGame.StartAt(2);
            LetterTile tile = Object.FindObjectsOfType<LetterTile>().First(t => t.Text.Length == 2);

            tile.Text = "PIG";

            // The expected child count is fixed, so any blocks kept from the earlier two-letter
            // text would show up as extras.
            Assert.Equal(5, tile.transform.childCount);
        }

        [Fact]
        public void ATileTooLongForTheZoneBonksAndGoesBack()
        {
            var game = TestGame.StartAt(2);
            WordPuzzle puzzle = GameManager.Instance.CurrentPuzzle;
            string tile = puzzle.TileData.Select(t => t.text).First(t => t.Length > 1);
            DropZone zone = GameManager.Instance.FirstWordDropZone;
            // The zone's limit is set one below the chosen tile's letter count, so tapping that
            // tile must be refused.
            zone.MaxTiles = tile.Length - 1;

            game.Execute("tap " + tile);

            Assert.Equal(0, zone.NumTiles);
            Assert.Empty(zone.Tiles);
            Assert.Contains("[Sound] INCORRECT", game.Log());
            // A refused tile must not fall through into the second zone.
            Assert.Equal(0, GameManager.Instance.SecondWordDropZone.NumTiles);
        }

        [Fact]
        public void ADraggedTileIsPlacedAndATapSendsItBack()
        {
            var game = TestGame.StartAt(2);
            string tile = GameManager.Instance.CurrentPuzzle.TileData[0].text;
            DropZone zone = GameManager.Instance.SecondWordDropZone;

            game.Execute("drag " + tile + " SecondWordDropZone");
            Assert.Equal(tile, zone.CurrentPhrase);

            // Tapping a placed tile sends it back and leaves the zone empty.
            game.Execute("tap " + tile);
            Assert.Equal(0, zone.NumTiles);
            Assert.Equal("", zone.CurrentPhrase);
        }
    }
}
