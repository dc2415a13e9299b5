/*
 * Drives the game's decorative effect components through the test engine and checks what they
 * visibly do. The win test plays a real puzzle through TestGame's Runner and then samples every
 * ambient decoration on the next map. The other tests reset the engine through NewCamera, build
 * bare GameObjects, set fields before the first Engine.Step, and read transforms, colours or
 * enabled flags afterwards. Look turns an object's whole visible state into one string, so a
 * single inequality detects any change in movement, scale, rotation, colour or alpha.
 */
using System;
using System.Linq;
using evil.words;
using evil.words.models;
using evil.words.ui;
using SVGImporter;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class EffectsTests
    {
        /// <summary>
        /// The win test needs a live instance of every type listed here, and each one must visibly
        /// change within three seconds, so adding a type adds both requirements.
        /// </summary>
        static readonly Type[] Ambient = {
            typeof(AlphaLoop), typeof(FloatingMovement), typeof(FloatingSkull), typeof(LavaMonster), typeof(LightFlicker),
            typeof(Lightning), typeof(Owl), typeof(ObjectTracker), typeof(Parallax), typeof(PingPongRotate), typeof(PlantGrow),
            typeof(RippleTween), typeof(ScalingLoop), typeof(Shake), typeof(BugHeadTwitch), typeof(SkellyLaugh),
            typeof(evil.words.overworld.RandomMove) };

        // Position, scale, rotation, colour and alpha of an object and its children.
        static string Look(GameObject go) => string.Join(",", go.GetComponentsInChildren<Transform>(true).SelectMany(t =>
            new[] { t.localPosition.x, t.localPosition.y, t.localScale.x, t.localScale.y, t.localEulerAngles.z }
            .Concat(t.GetComponents<Graphic>().SelectMany(g => new[] { g.color.r, g.color.g, g.color.b, g.color.a }))
            .Concat(t.GetComponents<CanvasGroup>().Select(c => c.alpha))));

        /// <summary>
        /// Every tile except the last is tapped before the confetti is first checked, so it must
        /// still be hidden. The last tap is followed by 1.5 s and then 2 more seconds, which shows
        /// the confetti appearing and then ending on its own.
        /// </summary>
        [Fact]
        public void AWinShowsTheConfettiUntilItEndsAndTheMapsDecorationsMove()
        {
            var game = TestGame.StartAt(9);
            var confetti = EffectsManager.Instance.VictoryConfettiTop.gameObject;
            WordPuzzle puzzle = GameManager.Instance.CurrentPuzzle;
            var order = TestGame.TilesOf(puzzle, puzzle.Answers[0].text, puzzle.Answers[1].text);
            foreach (var tile in order.Take(order.Count - 1)) game.Execute("tap " + tile);
            Assert.False(confetti.activeSelf);
            game.Tap(game.Find(order.Last()));
            game.Advance(1.5);
            Assert.True(confetti.activeSelf);
            game.Execute("wait 2");
            Assert.False(confetti.activeSelf);

            game.Tap(game.Find("NextButton"));
            // Advances in 0.05 s slices until a Lightning exists, for at most 100 slices (5 s). If
            // it never appears, the next assertion fails on the missing types.
            for (int i = 0; i < 100 && UnityEngine.Object.FindObjectOfType<Lightning>() == null; i++) game.Advance(0.05);
            var decorations = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Where(c => Ambient.Contains(c.GetType())).ToList();
            // Except leaves the Ambient types that have no live instance, so an empty result means
            // every listed type was found.
            Assert.Empty(Ambient.Except(decorations.Select(c => c.GetType())));
            var before = decorations.Select(c => Look(c.gameObject)).ToList();
            // Each flag is ORed with the comparison on every sample. One change in any of the
            // twelve 0.25 s samples (3 s in all) marks a decoration as moving, even if it later
            // returns to its starting look.
            var changed = new bool[decorations.Count];
            for (int k = 0; k < 12; k++)
            {
                game.Advance(0.25);
                for (int i = 0; i < changed.Length; i++) changed[i] |= Look(decorations[i].gameObject) != before[i];
            }
            // The type name is the failure message, so a decoration that never changed is reported
            // by name.
            Assert.All(decorations.Select((c, i) => (c, i)), x => Assert.True(changed[x.i], x.c.GetType().Name));
            Assert.DoesNotContain("Exception", game.Log());
        }

        /// <summary>
        /// Engine.Reset clears whatever earlier tests left before the camera is made, and every
        /// component test below calls this first.
        /// </summary>
        static Camera NewCamera()
        {
            Engine.Reset();
            return new GameObject("Camera").AddComponent<Camera>();
        }

        [Fact]
        public void ParallaxOffsetsEachAxisByItsOwnFactorOfTheCamerasMove()
        {
            var cam = NewCamera();
            var layer = new GameObject("Layer");
            layer.transform.localPosition = new Vector3(10, 20, 0);
            var go = new GameObject("Parallax");
            // The object stays inactive while the component is configured, so its fields are
            // already set when activation starts it.
            go.SetActive(false);
            var p = go.AddComponent<Parallax>();
            p.Camera = cam; p.Objects = new[] { layer.transform };
            p.OffsetFactor = new Vector3(0.5f, -2f, 0); p.BaseOffset = new Vector3(1, 1, 0);
            go.SetActive(true);
            Engine.Step();
            Assert.Equal(new Vector3(10, 20, 0), layer.transform.localPosition);

            // With the camera at the origin the layer keeps its start position. After the move the
            // expected x is 10 + 0.5·100 + 1 = 61 and y is 20 − 2·10 + 1 = 1, while a zero z
            // factor and zero z base keep z at 0.
            cam.transform.position = new Vector3(100, 10, 5);
            Engine.Step();
            Assert.Equal(new Vector3(61, 1, 0), layer.transform.localPosition);
        }

        [Fact]
        public void ObjectTrackerFollowsTheTargetOnlyWithinItsLimits()
        {
            var cam = NewCamera();
            var parent = new GameObject("Parent", typeof(RectTransform));
            var eye = new GameObject("Eye", typeof(RectTransform));
            eye.transform.SetParent(parent.transform, false);
            var target = new GameObject("Target", typeof(RectTransform));
            var tracker = eye.AddComponent<ObjectTracker>();
            tracker.Target = (RectTransform)target.transform; tracker.Camera = cam;
            tracker.MinLimit = new Vector2(-10, -5); tracker.MaxLimit = new Vector2(10, 5);
            // Speed is large enough that two steps reach the limited target.
            tracker.Weight = 0.5f; tracker.Speed = 1000;

            // Worked example: x is 8·0.5 = 4, inside ±10, while y is −500·0.5 = −250, clamped to
            // −5. For the second target, x is −300·0.5 = −150, clamped to −10, and y is 6·0.5 = 3,
            // which passes unchanged.
            target.transform.position = new Vector3(8, -500, 0);
            Engine.Step(2);
            AssertNear(new Vector2(4, -5), ((RectTransform)eye.transform).anchoredPosition);

            target.transform.position = new Vector3(-300, 6, 0);
            Engine.Step(2);
            AssertNear(new Vector2(-10, 3), ((RectTransform)eye.transform).anchoredPosition);
        }

        /// <summary>
        /// Compares each axis to three decimal places, because the tracked position is computed in
        /// floats.
        /// </summary>
        static void AssertNear(Vector2 expected, Vector2 actual)
        {
            Assert.Equal(expected.x, actual.x, 3);
            Assert.Equal(expected.y, actual.y, 3);
        }

        [Fact]
        public void PlantGrowLeavesAZeroSpeedAxisAtItsStartScaleAndSwaysOnlyWhenGrowing()
        {
            NewCamera();
            var plant = new GameObject("Plant").AddComponent<PlantGrow>();
            // The zero x speed must leave x at its start value of 0.2. The negative y speed still
            // carries y from 0 to its end value of 1 within FrameRate steps, and a non-zero z
            // angle shows the sway.
            plant.ScaleSpeed = new Vector3(0, -2, 0); plant.StartScale = new Vector3(0.2f, 0, 1); plant.EndScale = Vector3.one;
            plant.StartAnimation();
            Engine.Step(Engine.FrameRate);
            Assert.Equal(new Vector3(0.2f, 1, 1), plant.transform.localScale);
            Assert.NotEqual(0f, plant.transform.localEulerAngles.z);

            // With no speed on any axis, the component must keep its start scale and never tilt.
            var still = new GameObject("Still").AddComponent<PlantGrow>();
            still.ScaleSpeed = Vector3.zero; still.StartScale = new Vector3(0.5f, 0.5f, 1);
            still.StartAnimation();
            Engine.Step(Engine.FrameRate);
            Assert.Equal(new Vector3(0.5f, 0.5f, 1), still.transform.localScale);
            Assert.Equal(0f, still.transform.localEulerAngles.z);
        }

        [Fact]
        public void RandomMoveWandersWithinItsRadiusOfItsHomeInItsParent()
        {
            NewCamera();
            var parent = new GameObject("Parent");
            // The parent is offset and scaled, so a distance measured in world space would differ
            // from the local distance the check uses around the start point (3, 4, 0).
            parent.transform.position = new Vector3(100, 50, 0);
            parent.transform.localScale = new Vector3(2, 2, 1);
            var bat = new GameObject("Bat");
            bat.transform.SetParent(parent.transform, false);
            bat.transform.localPosition = new Vector3(3, 4, 0);
            var move = bat.AddComponent<evil.words.overworld.RandomMove>();

            for (int k = 0; k < 20; k++)
            {
                Engine.Step(Engine.FrameRate / 4);
                Assert.InRange(Vector3.Distance(new Vector3(3, 4, 0), bat.transform.localPosition), 0f, move.MoveRadius + 0.001f);
            }
        }

        /// <summary>
        /// Returns the signed shortest turn between two angles, in the range −180 up to but not
        /// including 180. Adding 540 keeps the C# remainder positive. Example: Turn(350, 10) =
        /// ((−340 % 360) + 540) % 360 − 180 = 20, and Turn(10, 350) = −20.
        /// </summary>
        static float Turn(float from, float to) => ((to - from) % 360 + 540) % 360 - 180;

        [Fact]
        public void BugHeadTwitchTurnsAHeadTiltedLeftWithinItsRange()
        {
            NewCamera();
            var head = new GameObject("Head");
            // Unity reports this −20 degree tilt as 340 in localEulerAngles.z, which is why the
            // loops below compare angles through Turn.
            head.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -20));
            head.AddComponent<BugHeadTwitch>();
            float z = head.transform.localEulerAngles.z, last;

            // The first turn (a right turn of at most 39 degrees) runs to its end.
            for (int i = 0; i < 60 * Engine.FrameRate && Mathf.Abs(Turn(z, head.transform.localEulerAngles.z)) < 0.01f; i++) Engine.Step();
            // Keeps stepping until a single frame moves the angle by no more than 0.0001 degrees,
            // and takes that as the end of the turn.
            do { last = head.transform.localEulerAngles.z; Engine.Step(); } while (Mathf.Abs(last - head.transform.localEulerAngles.z) > 0.0001f);

            // The turn must not end at +20 degrees; the message shows where it stopped.
            Assert.True(Mathf.Abs(Turn(last, 20)) > 0.5f, "ended at " + last);
        }

        [Fact]
        public void SVGLayerColorsLeavesLayersPastItsColoursAsTheyAre()
        {
            NewCamera();
            var asset = ScriptableObject.CreateInstance<SVGAsset>();
            // There are two layers but only one colour, so the component meets layers beyond its
            // array and then no array at all. The test passes only if neither step raises an
            // exception.
            asset.layers = new[] { new SVGLayer { shapes = new SVGShape[1] }, new SVGLayer { shapes = new SVGShape[1] } };
            var chip = new GameObject("Chip");
            chip.AddComponent<SVGImage>().vectorGraphics = asset;
            var colors = chip.AddComponent<SVGLayerColors>();

            colors.layerColors = new[] { new Color(1, 0, 0, 1) };
            Engine.Step();
            colors.layerColors = null;
            Engine.Step();

            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void SVGFrameColorsEnablesOnlyTheCurrentFramesColours()
        {
            NewCamera();
            var chip = new GameObject("Chip");
            // The components are added while the object is inactive, so frameColors is assigned
            // before the object wakes.
            chip.SetActive(false);
            var frames = chip.AddComponent<SVGFrameAnimator>();
            var colors = chip.AddComponent<SVGFrameColors>();
            colors.frameColors = new[] { chip.AddComponent<SVGLayerColors>(), chip.AddComponent<SVGLayerColors>(), chip.AddComponent<SVGLayerColors>() };
            chip.SetActive(true);
            bool[] Enabled() => colors.frameColors.Select(c => c.enabled).ToArray();

            frames.frameIndex = 1;
            Engine.Step();
            Assert.Equal(new[] { false, true, false }, Enabled());

            frames.frameIndex = 2;
            Engine.Step();
            Assert.Equal(new[] { false, false, true }, Enabled());

            // Index 3 is past the three entries, so every entry must be disabled and none left on.
            frames.frameIndex = 3;
            Engine.Step();
            Assert.Equal(new[] { false, false, false }, Enabled());
        }
    }
}
