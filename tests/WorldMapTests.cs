/*
 * Drives the overworld map through a scripted test game and checks how it reacts to saved
 * progress. OpenMap pads the puzzle list, regroups it into packs of ten, writes the saved level
 * and ids, and loads the first world so a test starts from chosen progress. The other tests reach
 * the map by winning or backing out of a puzzle, then check where the player's node ends up, node
 * chip states, marker height, walk order and the move to the next world. Node(i) is the node
 * labelled Level-(i+1), as the tap assertions show.
 */
using System.Collections.Generic;
using System.Linq;
using evil.words;
using evil.words.models;
using evil.words.overworld;
using Host;
using Overworld;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class WorldMapTests
    {
        static LevelDataManager Data => LevelDataManager.Instance;
        static PlayerSaveManager Save => PlayerSaveManager.Instance;
        static LevelNode Node(int i) => LevelNodeManager.levelNodes[i];
        static NodeUser Player => LevelNodePlayer.Instance.NodeUserObject;

        // Opens the first world's map as a player whose current puzzle is `level` (the one before it just won).
        static Runner OpenMap(int level, int puzzles = 50)
        {
            var game = TestGame.Start();
            // Refresh runs as a coroutine, so the short advance lets it load puzzles before they
            // are read below.
            Data.StartCoroutine(Data.Refresh());
            game.Advance(0.1);
            for (int i = Data.Puzzles.Count; i < puzzles; i++)
            {
                // Padding cycles through the first 20 puzzles, so at least 20 must be loaded; i =
                // 47 copies puzzle 7 under the unique id "extra-47".
                var p = Data.Puzzles[i % 20];
                Data.Puzzles.Add(new WordPuzzle(p.Question, p.Answers, p.TileData, "extra-" + i, "", 0, null));
            }
            // Rounds up to whole packs: 50 puzzles give 5 packs, and 45 would give 5 with the last
            // holding five.
            Data.LevelPacks = Enumerable.Range(0, (Data.Puzzles.Count + 9) / 10)
                .Select(k => Data.Puzzles.Skip(k * 10).Take(10).ToList()).ToList();
            // Level must be at least 1; level 30 stores Puzzles[29], the last of the third pack,
            // as both current and previous id.
            Save.DoSaveData(PlayerSaveProperty.current_level, level);
            Save.DoSaveData(PlayerSaveProperty.current_level_id, Data.Puzzles[level - 1].Id);
            Save.DoSaveData(PlayerSaveProperty.previous_level_id, Data.Puzzles[level - 1].Id);
            OverworldManager.LoadWorldScene(LevelDataManager.WorldScenes[Worlds.Graveyard]);
            game.Execute("wait 3");
            return game;
        }

        [Fact]
        public void WinningAPacksLastPuzzleOpensTheMapWalksOnAndPlaysTheNextPuzzle()
        {
            // Index 9 is the last of pack 0, so winning it finishes that pack and the map walks
            // from Node(0) to Node(1).
            var game = TestGame.StartAt(9);
            game.Win();

            Assert.StartsWith("== Graveyard-World ==", game.Execute("tap NextButton"));
            game.Execute("wait 3");
            Assert.Same(Node(1), Player.parentNode);
            Assert.Equal(NodeState.COMPLETE, Node(0).GetComponentInChildren<LevelNodeChip>().State);
            Assert.DoesNotContain("[Level-1] \"1\"", game.LastScreen);

            game.Execute("tap ChallengeButton");
            Assert.Contains("ShareMedia", game.Log());
            string screen = game.Execute("tap Start-Level");
            Assert.StartsWith("== game-scene ==", screen);
            // Index 10 is the first puzzle of the second pack.
            Assert.Contains(Data.Puzzles[10].Question.text, screen);
            Assert.DoesNotContain("Exception", game.Log());
        }

        [Fact]
        public void APuzzleEnteredFromTheMapShowsTheSamePackProgressAsFromTheLobby()
        {
            var game = TestGame.StartAt(12);
            // Fill is taken while the puzzle was entered from the lobby, to compare after
            // re-entering it from the map.
            int fill = GameManager.Instance.CurrentLevelCounter.LevelCircle.fillPercent;
            Assert.StartsWith("== Graveyard-World ==", game.Execute("back"));
            game.Execute("wait 3");

            Assert.Contains(Data.Puzzles[12].Question.text, game.Execute("tap Start-Level"));
            Assert.Equal(fill, GameManager.Instance.CurrentLevelCounter.LevelCircle.fillPercent);
        }

        [Fact]
        public void ANodeAheadOfTheProgressCannotBeWalkedToOneBehindCan()
        {
            // Thirty levels won puts the player on Node(3), Level-4.
            var game = OpenMap(30);
            Assert.Same(Node(3), Player.parentNode);

            // Level-5 lies past the progress, so the tap must leave the player where it was.
            game.Execute("tap Level-5");
            Assert.Same(Node(3), Player.parentNode);

            game.Execute("tap Level-2");
            Assert.Same(Node(1), Player.parentNode);
        }

        // Counts the arrivals the marker's teleport announces on the node it sits on.
        class ArrivalProbe : MonoBehaviour
        {
            public int Arrivals;
            public void UserEnter() { Arrivals++; }
        }

        [Fact]
        public void ANewPlayerArrivesAtTheStartNodeThenWalksToTheFirstLevel()
        {
            var game = TestGame.Start();
            string scene = LevelDataManager.WorldScenes[Worlds.Graveyard];
            ArrivalProbe probe = null;
            // Registered before loading so the builder runs and the probe is on Start-Node before
            // the player arrives.
            Engine.RegisterScene(scene, () =>
            {
                Persistent.Ensure();
                World.Build(scene);
                probe = Object.FindObjectsOfType<Node>().Single(n => n.name == "Start-Node").gameObject.AddComponent<ArrivalProbe>();
            });

            OverworldManager.LoadWorldScene(scene);
            game.Execute("wait 3");

            // Exactly one arrival at Start-Node, after which the walk ends on Node(0).
            Assert.Equal(1, probe.Arrivals);
            Assert.Same(Node(0), Player.parentNode);
        }

        [Fact]
        public void TheMarkerBobsFromTheSameHeightAfterEachWalk()
        {
            var game = OpenMap(30);
            // The host builds the marker at its player's centre, the foot of its bob.
            Transform marker = LevelNodePlayer.Instance.MarkerTransform;

            // Mixes walks forward, backward and to Start-Node; after 0.3 s each must leave the
            // marker between its foot and 0.2 above, with 0.001 slack for float rounding.
            foreach (string node in new[] { "Level-1", "Level-3", "Start-Node", "Level-2" })
            {
                game.Execute("tap " + node);
                game.Advance(0.3);
                Assert.InRange(marker.localPosition.y, -0.001f, 0.201f);
            }
        }

        [Fact]
        public void NodeStatesFollowTheProgress()
        {
            OpenMap(30);
            // With 30 levels won, packs 0 to 2 read COMPLETE and pack 3 CURRENT.
            var states = LevelNodeManager.levelNodes.Select(n => n.GetComponentInChildren<LevelNodeChip>().State).ToArray();
            Assert.Equal(new[] { NodeState.COMPLETE, NodeState.COMPLETE, NodeState.COMPLETE, NodeState.CURRENT }, states.Take(4));
            Assert.All(states.Skip(4), s => Assert.Equal(NodeState.INCOMPLETE, s));
        }

        [Fact]
        public void TheMarkerWalksTheNodesOfThePathInOrder()
        {
            var game = OpenMap(30);
            var passed = new List<string>();
            // OnMoveEnd fires at every node the walk passes, so the list records the path taken.
            Player.OnMoveEnd += () => passed.Add(Player.parentNode.name);

            game.Execute("tap Start-Node");

            // From Level-4 the marker must step back through each node rather than jump.
            Assert.Equal(new[] { "Level-3", "Level-2", "Level-1", "Start-Node" }, passed);
        }

        [Fact]
        public void FinishingTheWorldsLastPackWalksToTheExitAndLoadsTheNextWorld()
        {
            // Padding to 110 puzzles, 11 packs, keeps Puzzles[level - 1] within the list for the
            // world's last level.
            var game = OpenMap(LevelDataManager.NumPuzzlesInWorld, 110);
            game.Execute("wait 3");
            Assert.StartsWith("== " + LevelDataManager.WorldScenes[Worlds.Mushroom] + " ==", game.LastScreen);
            Assert.Equal(Worlds.Mushroom, Save.GetSaveProperty<Worlds>(PlayerSaveProperty.current_world));
            // The second wait lets the new world build before checking that the player starts on
            // its first node.
            game.Execute("wait 3");
            Assert.Same(Node(0), Player.parentNode);
            Assert.DoesNotContain("Exception", game.Log());
        }
    }
}
