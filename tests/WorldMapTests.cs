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

        // The tiles of both answers in order (tiles may hold several letters).
        internal static List<string> TapOrder(WordPuzzle p)
        {
            var left = p.TileData.Select(t => t.text).ToList();
            var order = new List<string>();
            foreach (var answer in p.Answers) Spell(answer.text, left, order);
            return order;
        }

        static bool Spell(string rest, List<string> left, List<string> order)
        {
            if (rest.Length == 0) return true;
            foreach (var t in left.Distinct().Where(rest.StartsWith).ToList())
            {
                left.Remove(t); order.Add(t);
                if (Spell(rest.Substring(t.Length), left, order)) return true;
                left.Add(t); order.RemoveAt(order.Count - 1);
            }
            return false;
        }

        // A new start at puzzle `level` (the pack bounds are statics, unset in a new process).
        internal static Runner PlayFrom(int level)
        {
            var game = TestGame.Start();
            GameManager.StartLevelPuzzleIndex = GameManager.FinalLevelPuzzleIndex = -1;
            Save.DoSaveData(PlayerSaveProperty.current_level, level);
            game.Execute("tap Play");
            return game;
        }

        // Opens the first world's map as a player whose current puzzle is `level` (the one before it just won).
        static Runner OpenMap(int level, int puzzles = 50)
        {
            var game = TestGame.Start();
            Data.StartCoroutine(Data.Refresh());
            game.Advance(0.1);
            for (int i = Data.Puzzles.Count; i < puzzles; i++)
            {
                var p = Data.Puzzles[i % 20];
                Data.Puzzles.Add(new WordPuzzle(p.Question, p.Answers, p.TileData, "extra-" + i, "", 0, null));
            }
            Data.LevelPacks = Enumerable.Range(0, (Data.Puzzles.Count + 9) / 10)
                .Select(k => Data.Puzzles.Skip(k * 10).Take(10).ToList()).ToList();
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
            var game = PlayFrom(9);
            foreach (var tile in TapOrder(Data.Puzzles[9])) game.Execute("tap " + tile);

            Assert.StartsWith("== Graveyard-World ==", game.Execute("tap NextButton"));
            game.Execute("wait 3");
            Assert.Same(Node(1), Player.parentNode);
            Assert.Equal(NodeState.COMPLETE, Node(0).GetComponentInChildren<LevelNodeChip>().State);
            Assert.DoesNotContain("[Level-1] \"1\"", game.LastScreen);

            game.Execute("tap ChallengeButton");
            Assert.Contains("ShareMedia", game.Log());
            string screen = game.Execute("tap Start-Level");
            Assert.StartsWith("== game-scene ==", screen);
            Assert.Contains(Data.Puzzles[10].Question.text, screen);
            Assert.DoesNotContain("Exception", game.Log());
        }

        [Fact]
        public void ANodeAheadOfTheProgressCannotBeWalkedToOneBehindCan()
        {
            var game = OpenMap(30);
            Assert.Same(Node(3), Player.parentNode);

            game.Execute("tap Level-5");
            Assert.Same(Node(3), Player.parentNode);

            game.Execute("tap Level-2");
            Assert.Same(Node(1), Player.parentNode);
        }

        [Fact]
        public void NodeStatesFollowTheProgress()
        {
            OpenMap(30);
            var states = LevelNodeManager.levelNodes.Select(n => n.GetComponentInChildren<LevelNodeChip>().State).ToArray();
            Assert.Equal(new[] { NodeState.COMPLETE, NodeState.COMPLETE, NodeState.COMPLETE, NodeState.CURRENT }, states.Take(4));
            Assert.All(states.Skip(4), s => Assert.Equal(NodeState.INCOMPLETE, s));
        }

        [Fact]
        public void TheMarkerWalksTheNodesOfThePathInOrder()
        {
            var game = OpenMap(30);
            var passed = new List<string>();
            Player.OnMoveEnd += () => passed.Add(Player.parentNode.name);

            game.Execute("tap Start-Node");

            Assert.Equal(new[] { "Level-3", "Level-2", "Level-1", "Start-Node" }, passed);
        }

        [Fact]
        public void FinishingTheWorldsLastPackWalksToTheExitAndLoadsTheNextWorld()
        {
            var game = OpenMap(LevelDataManager.NumPuzzlesInWorld, 110);
            game.Execute("wait 3");
            Assert.StartsWith("== " + LevelDataManager.WorldScenes[Worlds.Mushroom] + " ==", game.LastScreen);
            Assert.Equal(Worlds.Mushroom, Save.GetSaveProperty<Worlds>(PlayerSaveProperty.current_world));
            game.Execute("wait 3");
            Assert.Same(Node(0), Player.parentNode);
            Assert.DoesNotContain("Exception", game.Log());
        }
    }
}
