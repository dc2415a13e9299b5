/*
 * Plays the lesson puzzles, which carry an AnswerOrder, and checks the guiding hand, the rejection
 * of out-of-order tiles, the locking of placed tiles and the end of the lesson. Tile finds a tile
 * by text among those whose CanvasGroup alpha is above zero; Single fails the test if none or
 * several match.
 */
using System.Linq;
using System.Reflection;
using evil.words;
using evil.words.models;
using evil.words.ui;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class TutorialTests
    {
        static LetterTile Tile(string text) => Object.FindObjectsOfType<LetterTile>().Single(t => t.Text == text && t.CanvasGroup.alpha > 0);

        [Fact]
        public void FirstPuzzleShowsTheHandSendsBackAWrongTileAndWinsInTheLessonsOrder()
        {
            var game = TestGame.Start();
            game.Execute("tap Play");
            string[] order = LevelDataManager.Instance.Puzzles[0].AnswerOrder;
            var hintGroup = Object.FindObjectOfType<HintButton>().GetComponent<CanvasGroup>();
            // The hint button stays hidden during the lesson and becomes visible two seconds after
            // the win.
            Assert.Equal(0, hintGroup.alpha);

            game.Execute("wait 4");
            var ghost = Object.FindObjectsOfType<GhostTile>().Single();
            Assert.True(ghost.gameObject.activeInHierarchy);
            // Four seconds in, the ghost tile appears as a child of the hand instance.
            Assert.Equal("Skelly-Hand(Clone)", ghost.transform.parent.name);

            // Tapping the third tile out of order leaves the first zone empty and the tile
            // unplaced.
            game.Execute("tap " + order[2]);
            Assert.Empty(GameManager.Instance.FirstWordDropZone.Tiles);
            Assert.Null(Tile(order[2]).DropParent);

            foreach (var step in order) game.Execute("tap " + step);
            Assert.Equal(1, PlayerSaveManager.Instance.GetSaveProperty<int>(PlayerSaveProperty.puzzles_completed));
            game.Execute("wait 2");
            Assert.Equal(1, hintGroup.alpha);
            Assert.DoesNotContain("Exception", game.Log());
            // The finished guide no longer listens for scene loads.
            var onLoadScene = (System.Delegate)typeof(evil.TransitionManager).GetField("OnLoadScene", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            Assert.DoesNotContain(onLoadScene?.GetInvocationList() ?? new System.Delegate[0], d => d.Target is FTUELessonGuide);
        }

        [Fact]
        public void TheRightTileLocksAndAdvancesTheLessonAWrongOneReturns()
        {
            var game = TestGame.Start();
            game.Execute("tap Play");
            string[] order = LevelDataManager.Instance.Puzzles[0].AnswerOrder;
            var first = GameManager.Instance.FirstWordDropZone;

            game.Execute("tap " + order[1]);
            // Tapping the second tile first is refused.
            Assert.Null(Tile(order[1]).DropParent);

            // Switching zones refuses even the right first tile, and switching back lets it land
            // in the first zone.
            game.Execute("tap SwitchButton");
            game.Execute("tap " + order[0]);
            Assert.Null(Tile(order[0]).DropParent);

            game.Execute("tap SwitchButton");
            game.Execute("tap " + order[0]);
            Assert.Same(first, Tile(order[0]).DropParent);
            // A placed lesson tile can no longer be touched.
            Assert.False(Tile(order[0]).TouchEnabled);

            game.Execute("tap " + order[1]);
            Assert.Equal(new[] { order[0], order[1] }, first.Tiles.Select(t => t.Text));
            Assert.False(Tile(order[1]).TouchEnabled);
        }

        [Fact]
        public void TheLastTilePlacedWhileTheHandAppearsEndsTheLesson()
        {
            var game = TestGame.StartAt("first-set-2");
            string[] order = GameManager.Instance.CurrentPuzzle.AnswerOrder;
            foreach (var step in order.Take(3)) game.Execute("tap " + step);

            // Two wrong drops of the last tile bring the hand back; the right one lands while it appears.
            game.Execute("tap FirstWordDropZone");
            game.Execute("tap " + order[3]);
            game.Execute("tap FirstWordDropZone");
            game.Tap(game.Find(order[3]));
            // Fifteen frames let the hand start appearing before the final tap.
            game.Step(15);
            game.Tap(game.Find(order[3]));
            string screen = game.Execute("wait 2");

            Assert.Contains("[NextButton]", screen);
            // No pointer may remain once the lesson has ended.
            Assert.DoesNotContain("Pointer", screen);
            Assert.DoesNotContain("Exception", game.Log());
        }
    }
}
