// Builds a world-map scene (host): the level nodes, the player's marker, the level sheet and the map's decorations.
using System;
using System.Collections.Generic;
using BitBenderGames;
using evil;
using evil.words;
using evil.words.overworld;
using evil.words.ui;
using Overworld;
using SVGImporter;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class World
    {
        public const int NodeCount = 10;

        public static void Build(string sceneName)
        {
            // The world value is looked up from the scene name and later chooses the exit's next
            // world.
            var world = LevelDataManager.Instance.WorldFromSceneName(sceneName);

            var cam = Host.Build.Camera();
            var camGo = cam.gameObject;
            // The camera, manager, map and UI are built inactive and switched on together at the
            // end, after all their references are set.
            camGo.SetActive(false);
            var touchCamera = camGo.AddComponent<MobileTouchCamera>();
            // CameraFollow gets the touch camera added just before it.
            camGo.AddComponent<CameraFollow>().touchCamera = touchCamera;

            var managerGo = new GameObject("OverworldManager");
            managerGo.SetActive(false);
            managerGo.AddComponent<OverworldManager>();

            var map = Host.Build.Canvas("Map");
            map.SetActive(false);
            var sky = Host.Build.Ui("Sky", map.transform, 0, 0, 1080, 1920);
            sky.AddComponent<Image>().color = new Color(0.1f, 0.1f, 0.2f, 1f);
            sky.AddComponent<GradientOffsetAdjuster>();
            // The fitter gets the sky's own rect transform.
            sky.AddComponent<RectScreenFitter>().rectTransform = (RectTransform)sky.transform;

            // The two parallax layers get different offset factors, so the far and near
            // decorations shift by different amounts.
            var back = Layer("Back-Layer", map.transform, cam, new Vector3(0.5f, 0.5f, 0));
            var front = Layer("Front-Layer", map.transform, cam, new Vector3(-0.2f, -0.1f, 0));

            // The nodes in path order (sibling order is path order for NodeAction).
            var nodesGo = Host.Build.Ui("Nodes", map.transform, 0, 0, 1080, 1920);
            // The nodes are added below this object in path order: start, the ten levels, then the
            // exit.
            nodesGo.AddComponent<LevelNodeManager>();
            var start = Host.Build.Ui("Start-Node", nodesGo.transform, 0, -760, 120, 120).AddComponent<Node>();
            var levels = new List<LevelNode>();
            for (int i = 0; i < NodeCount; i++)
            {
                // With 10 nodes the spacing is 1240/9 ≈ 137.8, so Level-1 sits at y −620 and
                // Level-10 at 620.
                float y = -620 + i * (1240f / (NodeCount - 1));
                // x zigzags with i % 4 (0 → −250, 2 → 250, odd → 0), giving −250, 0, 250, 0, −250
                // and so on.
                float x = (i % 4 == 0) ? -250 : (i % 4 == 2) ? 250 : 0;
                levels.Add(LevelNodeObject("Level-" + (i + 1), nodesGo.transform, x, y));
            }
            var exit = Host.Build.Ui("Next-World", nodesGo.transform, 0, 760, 120, 120).AddComponent<Node>();
            var transitioner = exit.gameObject.AddComponent<LevelNodeTransitioner>();
            // The next world is clamped at Worlds.Test, so the exit of Test points to Test again.
            transitioner.LevelToLoad = (Worlds)Math.Min((int)world + 1, (int)Worlds.Test);

            Node prev = start;
            // The chain is start → Level-1 … Level-10 → exit, each node connected to the one after
            // it.
            foreach (var n in levels) { prev.Connect(n); prev = n; }
            prev.Connect(exit);

            // The player's marker.
            var playerGo = Host.Build.Ui("Player", map.transform, 0, 0, 80, 80);
            // The marker is tagged "Player" in addition to the references set below.
            playerGo.tag = "Player";
            var nodeUser = playerGo.AddComponent<NodeUser>();
            var player = playerGo.AddComponent<LevelNodePlayer>();
            var shadow = Host.Build.Ui("Shadow", playerGo.transform, 0, -40, 60, 20);
            shadow.AddComponent<Image>().color = new Color(0, 0, 0, 0.5f);
            var marker = Host.Build.Ui("Marker", playerGo.transform, 0, 0, 60, 80);
            marker.AddComponent<Image>();
            player.MarkerTransform = marker.transform;
            player.ShadowTransform = (RectTransform)shadow.transform;

            // The start node gets an Image and a Button here. The level nodes already have theirs
            // from LevelNodeObject.
            TapToWalk(start, nodeUser);
            // A tap on a level's button calls MovePlayerToHere with the one shared NodeUser.
            foreach (var n in levels) n.GetComponent<Button>().onClick.AddPersistentListener((Action<NodeUser>)n.MovePlayerToHere, nodeUser);

            // Arriving at the exit saves the next world and loads it. The exit takes no tap: the walk goes there once the
            // world is done (LevelNode leaves its path to a non-level node open, so a tap would skip the last pack).
            OnNode(exit, NodeActionTrigger.ArriveAt, (Action)transitioner.UserEnter);

            // The decorations get the layers, camera, marker rect and nodes for their trackers and
            // node triggers.
            Decorate(map.transform, back, front, cam, (RectTransform)playerGo.transform, start, exit, levels);

            // The level sheet, the challenge button and the dialogs.
            var ui = Host.Build.Canvas("UI");
            ui.SetActive(false);
            var sheetGo = Host.Build.Ui("Level-Info-Sheet", ui.transform, 0, 0, 1080, 1920);
            // The sheet's CanvasGroup is given to it as its RenderGroup.
            var group = sheetGo.AddComponent<CanvasGroup>();
            var sheet = sheetGo.AddComponent<LevelInfoSheet>();
            sheet.RenderGroup = group;
            // Play calls LoadCurrentLevel on the sheet and sits near the bottom right.
            var play = Host.Build.Button("Start-Level", sheetGo.transform, "Play", (Action)sheet.LoadCurrentLevel);
            ((RectTransform)play.transform).anchoredPosition = new Vector2(300, -860);
            // The play button gets its own CanvasGroup alongside MapPlayButton.
            play.gameObject.AddComponent<CanvasGroup>();
            play.gameObject.AddComponent<MapPlayButton>();
            sheet.StartLevelButton = play;

            var challengeButton = Host.Build.Button("ChallengeButton", ui.transform, "Challenge");
            ((RectTransform)challengeButton.transform).anchoredPosition = new Vector2(-300, 860);
            var challenge = challengeButton.gameObject.AddComponent<ChallengeButton>();
            // Passing true finds the label even if it is inactive.
            challenge.Textbox = challengeButton.GetComponentInChildren<TextMeshProUGUI>(true);
            challengeButton.onClick.AddPersistentListener((Action)challenge.SendChallenge);

            // Activation goes camera, manager, map, then UI.
            camGo.SetActive(true);
            managerGo.SetActive(true);
            map.SetActive(true);
            ui.SetActive(true);
            // The dialog manager and effects are added under the UI canvas after it is active.
            Pools.CreateDialogManager(ui.transform);
            GameScene.Effects(ui.transform);
        }

        static LevelNode LevelNodeObject(string name, Transform parent, float x, float y)
        {
            // Each level node is an Image with a Button, and has a chip child holding the SVG art
            // and the number label.
            var go = Host.Build.Ui(name, parent, x, y, 120, 120);
            go.AddComponent<Image>();
            go.AddComponent<Button>();
            var chipGo = Host.Build.Ui("Chip", go.transform, 0, 0, 120, 120);
            chipGo.AddComponent<SVGImage>();
            var frames = chipGo.AddComponent<SVGFrameAnimator>();
            // Three frames: one SVG asset per node state, each given a Face and a Rim layer below.
            frames.frames = new SVGAsset[3];
            var chip = chipGo.AddComponent<LevelNodeChip>();
            chip.FrameAnimator = frames;
            chip.Textbox = Host.Build.Label("Number", chipGo.transform, "");
            // One layer colour set per NodeState frame: incomplete, complete, current.
            var colors = chipGo.AddComponent<SVGFrameColors>();
            // Each frame gets its own SVGLayerColors targeting that frame's asset. The tint goes
            // on the Face and white on the Rim.
            colors.frameColors = new SVGLayerColors[3];
            var tints = new[] { new Color(0.5f, 0.5f, 0.5f, 1), new Color(0.3f, 0.8f, 0.3f, 1), new Color(1f, 0.8f, 0.2f, 1) };
            for (int i = 0; i < 3; i++)
            {
                frames.frames[i] = ScriptableObject.CreateInstance<SVGAsset>();
                frames.frames[i].layers = new[] { Layer("Face"), Layer("Rim") };
                var lc = chipGo.AddComponent<SVGLayerColors>();
                lc.targetAsset = frames.frames[i];
                lc.layerColors = new[] { tints[i], Color.white };
                colors.frameColors[i] = lc;
            }
            return go.AddComponent<LevelNode>();
        }

        static SVGLayer Layer(string name)
        {
            // Each layer gets one shape slot.
            return new SVGLayer { name = name, shapes = new SVGShape[1] };
        }

        static void TapToWalk(Node node, NodeUser user)
        {
            // The Image comes before the Button. The listener moves the given user to this node.
            node.gameObject.AddComponent<Image>();
            node.gameObject.AddComponent<Button>().onClick.AddPersistentListener((Action<Node, NodeUser>)LevelNode.MovePlayerToNode, node, user);
        }

        static NodeAction OnNode(Node node, NodeActionTrigger trigger, Delegate callback, Animator animator = null, string clip = null)
        {
            // Each call adds a new NodeAction, so one node can carry several. levels[1] gets two.
            var a = node.gameObject.AddComponent<NodeAction>();
            a.triggerCondition = trigger;
            a.animationToPlay = animator;
            a.clipName = clip;
            a.callback.AddPersistentListener(callback);
            return a;
        }

        static Transform Layer(string name, Transform parent, Camera cam, Vector3 factor)
        {
            // Parallax moves the layer object itself, by the factor given.
            var go = Host.Build.Ui(name, parent, 0, 0, 1080, 1920);
            var p = go.AddComponent<Parallax>();
            p.Camera = cam;
            p.Objects = new[] { go.transform };
            p.OffsetFactor = factor;
            return go.transform;
        }

        static GameObject Deco(string name, Transform parent, float x, float y, float size = 80)
        {
            // Decorations are square, sized 80 unless a size is given.
            return Host.Build.Ui(name, parent, x, y, size, size);
        }

        static void Decorate(Transform map, Transform back, Transform front, Camera cam, RectTransform player,
            Node start, Node exit, List<LevelNode> levels)
        {
            // Far layer: fog, a ghost, a cloud and the lightning flash.
            var fog = Deco("Fog", back, 0, 300, 1080);
            // The fog's alpha loops between 0.1 and 0.5.
            fog.AddComponent<Image>().color = new Color(1, 1, 1, 0.3f);
            var alpha = fog.AddComponent<AlphaLoop>();
            alpha.MinAlpha = 0.1f; alpha.MaxAlpha = 0.5f; alpha.Speed = 0.2f;

            var ghost = Deco("Ghost", back, 420, 200);
            ghost.AddComponent<SVGImage>();
            var floating = ghost.AddComponent<FloatingMovement>();
            // The ghost drifts within ±30 by ±20 of its place.
            floating.MinOffset = new Vector3(-30, -20, 0); floating.MaxOffset = new Vector3(30, 20, 0); floating.Speed = 20;

            var cloud = Host.Build.Obj("Cloud", back, -380, 700);
            var drift = cloud.AddComponent<FloatingMovement>();
            drift.MinOffset = new Vector3(-60, 0, 0); drift.MaxOffset = new Vector3(60, 10, 0); drift.Speed = 15;

            var flash = Deco("Lightning", back, 300, 780, 200);
            flash.AddComponent<Image>();
            flash.AddComponent<Lightning>().Repeat = 3;
            // The flash starts inactive. The exit's TeleportOut action calls its Activate.
            flash.SetActive(false);

            // Near layer: creatures and props.
            var owl = Deco("Owl", front, -430, 450, 120);
            owl.AddComponent<SVGImage>();
            var eyes = Deco("Owl-Eyes", owl.transform, 0, 20, 60);
            eyes.AddComponent<SVGImage>();
            owl.AddComponent<Owl>().eyes = (RectTransform)eyes.transform;
            // The owl's eyes track the player marker through the camera.
            var tracker = eyes.AddComponent<ObjectTracker>();
            tracker.Target = player; tracker.Camera = cam;
            // The eye offset stays within x −10…10 and y 14…26.
            tracker.MinLimit = new Vector2(-10, 14); tracker.MaxLimit = new Vector2(10, 26);
            tracker.Weight = 0.05f; tracker.Speed = 40;

            var skullHolder = Deco("Floating-Skull", front, 430, 450);
            var skull = Deco("Skull", skullHolder.transform, 0, 0, 60);
            skull.AddComponent<SVGImage>();
            // The skull floats inside its holder, which drives it.
            skullHolder.AddComponent<FloatingSkull>().Skull = (RectTransform)skull.transform;

            var lavaHolder = Deco("Lava-Pool", front, 430, -250, 160);
            var monster = Deco("Lava-Monster", lavaHolder.transform, 0, 0, 100);
            monster.AddComponent<SVGImage>();
            lavaHolder.AddComponent<LavaMonster>().Monster = (RectTransform)monster.transform;

            var ripples = Deco("Ripples", front, -430, -250, 160);
            var r1 = Deco("Ripple-1", ripples.transform, 0, 0, 100).AddComponent<SVGImage>();
            var r2 = Deco("Ripple-2", ripples.transform, 0, 0, 140).AddComponent<SVGImage>();
            var rt = ripples.AddComponent<RippleTween>();
            // The two ripples, 100 and 140 wide, are driven together by one RippleTween.
            rt.Ripple1 = r1; rt.Ripple2 = r2;

            var lantern = Deco("Lantern", front, 430, 100);
            var lanternImage = lantern.AddComponent<SVGImage>();
            var glow = Deco("Lantern-Glow", lantern.transform, 0, 0, 140).AddComponent<SVGImage>();
            // The lantern and its glow flicker together.
            lantern.AddComponent<LightFlicker>().images = new[] { lanternImage, glow };

            var bug = Deco("Bug", front, -430, 100);
            bug.AddComponent<SVGImage>();
            var bugHead = Deco("Bug-Head", bug.transform, 20, 30, 40);
            bugHead.AddComponent<SVGImage>();
            bugHead.AddComponent<BugHeadTwitch>();

            var mushroom = Deco("Mushroom", front, -430, -550, 100);
            mushroom.AddComponent<SVGImage>();
            var scaling = mushroom.AddComponent<ScalingLoop>();
            scaling.MinScale = new Vector3(0.9f, 0.9f, 1); scaling.MaxScale = new Vector3(1.1f, 1.1f, 1); scaling.Speed = 0.2f;

            // Props started by the player's moves (NodeAction callbacks).
            var plant = Deco("Plant", front, -160, -480, 100);
            plant.AddComponent<SVGImage>();
            var grow = plant.AddComponent<PlantGrow>();
            // The plant starts at zero scale and grows to full size when levels[0] is reached.
            grow.ScaleSpeed = new Vector3(0.5f, 1f, 0); grow.StartScale = new Vector3(0, 0, 1); grow.EndScale = Vector3.one;

            var sign = Deco("Signpost", front, 160, -340, 100);
            sign.AddComponent<SVGImage>();
            var pingPong = sign.AddComponent<PingPongRotate>();
            // The signpost rocks to 15° and back four times when levels[1] is reached.
            pingPong.RepeatCount = 4; pingPong.TargetAngles = new Vector3(0, 0, 15); pingPong.Speed = 60;

            var grave = Deco("Gravestone", front, 180, -760, 100);
            grave.AddComponent<SVGImage>();
            // The gravestone shakes for 2 seconds once the player leaves or has passed the start
            // node.
            grave.AddComponent<Shake>().Duration = 2;

            var skelly = Deco("Skelly", front, -160, -200, 100);
            skelly.AddComponent<SVGImage>();
            var animator = skelly.AddComponent<Animator>();
            // The behaviour is added under "Laugh", the same name the levels[1] action passes as
            // its clip.
            animator.AddBehaviour("Laugh", ScriptableObject.CreateInstance<BobbleStateBehaviour>());
            var laugh = skelly.AddComponent<SkellyLaugh>();
            laugh.bobblingY = 10; laugh.repeatTime = 3;

            // The bat wanders around its home on the map itself (RandomMove moves in world space).
            var bat = Deco("Bat", map, 250, 560, 60);
            var batBody = Deco("Bat-Body", bat.transform, 0, 0, 60);
            batBody.AddComponent<SVGImage>();
            var randomMove = bat.AddComponent<RandomMove>();
            randomMove.AnimateFacing = batBody.transform;
            // Speed is taken between 40 and 80, and the body turns to face the way it moves.
            randomMove.MoveRadius = 120; randomMove.MinSpeed = 40; randomMove.MaxSpeed = 80;

            // The node triggers: start leave shakes the grave, levels 1 and 2 start the props, the
            // exit flashes the lightning, and levels 4 and 5 play sounds.
            OnNode(start, NodeActionTrigger.LeavingOrHavePassed, (Action)grave.GetComponent<Shake>().ShakeOnce);
            OnNode(levels[0], NodeActionTrigger.ArrivingOrHavePassed, (Action)grow.StartAnimation);
            OnNode(levels[1], NodeActionTrigger.ArrivingOrHavePassed, (Action)pingPong.StartRotation);
            // This action also hands the Animator and the "Laugh" clip to the NodeAction.
            OnNode(levels[1], NodeActionTrigger.ArrivingOrHavePassed, (Action)laugh.Laugh, animator, "Laugh");
            OnNode(exit, NodeActionTrigger.TeleportOut, (Action)flash.GetComponent<Lightning>().Activate);
            // Each sound gets its own PlaySound component on the owl or bug.
            OnNode(levels[3], NodeActionTrigger.ArriveAt, (Action)Sound(owl, SFXType.OWL_HOOTING).Play);
            OnNode(levels[4], NodeActionTrigger.ArriveAt, (Action)Sound(bug, SFXType.GIANT_BUG_ENCOUNTER).Play);
        }

        static PlaySound Sound(GameObject go, SFXType type)
        {
            // UseSound is set and the given SFX type is used.
            var sound = go.AddComponent<PlaySound>();
            sound.UseSound = true;
            sound.Sound = type;
            return sound;
        }
    }
}
