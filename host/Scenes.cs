// Registers every scene builder with the engine stand-in (host).
using System;
using System.Linq;
using evil.words;
using UnityEngine;

namespace Host
{
    public static class Scenes
    {
        public const string First = "lobby";

        public static void RegisterAll()
        {
            // The lobby is registered under First, which the runner loads first.
            Register(First, Lobby.BuildScene);
            Register("game-scene", GameScene.Build);
            // Several world entries may share one scene, so each distinct scene name is registered
            // once.
            foreach (var name in LevelDataManager.WorldScenes.Values.Distinct())
            {
                // The loop variable is copied so each registered builder keeps its own scene name.
                var scene = name;
                Register(scene, () => World.Build(scene));
            }
        }

        static void Register(string name, Action build)
        {
            // Every builder first calls Persistent.Ensure, then builds the scene's own objects.
            Engine.RegisterScene(name, () => { Persistent.Ensure(); build(); });
        }
    }
}
