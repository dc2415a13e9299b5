/*
 * Starts a fresh game and checks the change from the lobby to the game scene, including when an
 * extra TransitionManager is created in the lobby before Play. Screens are read as text headed by
 * the scene name.
 */
using evil.words;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void PlayInTheLobbyLoadsTheFirstPuzzle()
        {
            var game = TestGame.Start();
            Assert.StartsWith("== lobby ==", game.LastScreen);

            string screen = game.Execute("tap Play");

            Assert.StartsWith("== game-scene ==", screen);
            Assert.Contains(LevelDataManager.Instance.Puzzles[0].Question.text, screen);
            Assert.Contains("First word here", screen);
        }

        [Fact]
        public void AFaderPlacedInTheLobbyLivesThroughItsLoad()
        {
            var game = TestGame.Start();
            new UnityEngine.GameObject("TransitionManager").AddComponent<evil.TransitionManager>();

            Assert.StartsWith("== game-scene ==", game.Execute("tap Play"));
            // After the load, the fader must not be left in a transition.
            Assert.False(evil.TransitionManager.IsInTransition);
        }
    }
}
