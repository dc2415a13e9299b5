// Builder of the "lobby" scene: level number and Play (host).
using evil.words;
using UnityEngine;

namespace Host
{
    public static class Lobby
    {
        public static void BuildScene()
        {
            Build.Camera();
            var canvas = Build.Canvas("Canvas").transform;
            var lobby = Build.Obj("LobbyManager", canvas).AddComponent<LobbyManager>();
            lobby.LevelNumberTextbox = Build.Label("LevelNumber", canvas, "", 0, 200);
            // The Play button is moved 200 below centre, mirroring the level number 200 above.
            Build.Button("Play", canvas, "Play", (System.Action)lobby.OnPlayButtonPressed).transform.localPosition = new Vector3(0, -200, 0);
            // No GameManager is passed, so the win dialog's Next button gets only ResetButtons.
            Pools.CreateDialogManager(canvas);
            GameScene.Effects(canvas);
        }
    }
}
