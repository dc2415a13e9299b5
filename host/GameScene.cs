// Host: builds game-scene (the puzzle round, its buttons, tutorial, effects, timed screen and dialogs) in code.
using System;
using evil.words;
using evil.words.ui;
using SVGImporter;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using static Host.Pools;

namespace Host
{
    public static class GameScene
    {
        public static void Build()
        {
            // The camera's skybox gets a GradientSkyboxFader set to blend from the top colour to
            // the bottom colour. TimedLevelManager receives the same fader further down.
            var cam = Host.Build.Camera().gameObject;
            cam.AddComponent<Skybox>().material = new Material();
            var fader = cam.AddComponent<GradientSkyboxFader>();
            fader.TopColor = new Color32(117, 86, 230, 255);
            fader.BottomColor = new Color32(69, 136, 237, 255);

            // The Tiles pool is built with no parent, so it sits at scene root outside the canvas.
            // FTUEManager takes two of its prefabs by name below.
            var tiles = CreateTiles(null);

            // Everything below wakes up together when the canvas is activated at the end, with its fields wired.
            var canvasGo = Host.Build.Canvas("Canvas");
            canvasGo.SetActive(false);
            var canvas = canvasGo.transform;
            // Only the empty GameManager object is made here; its component is added near the end.
            var gmGo = Host.Build.Obj("GameManager", canvas);
            var screen = Host.Build.Ui("GameScreen", canvas, 0, 0, 1080, 1920).transform;

            var header = Host.Build.Ui("Header", screen, 0, 880, 1080, 140).transform;
            // In the 1080-wide header, x -440 places the 120-unit counter at the left edge, and
            // the menu button sits mirrored at 440.
            var counter = Host.Build.Ui("LevelCounter", header, -440, 0, 120, 120).AddComponent<LevelCounter>();
            counter.LevelCircle = Host.Build.Ui("LevelCircle", counter.transform, 0, 0, 120, 120).AddComponent<UICircle>();
            counter.LevelText = Text("LevelText", counter.transform, "", 0, 0, 120, 120);
            // An empty label gives the mint button a text child for LabelOf to find and
            // HintMintButton to write into. The menu button is built with a null label and so has
            // none.
            var mintButton = Btn("HintMintButton", header, "", 150, 0);
            var mint = mintButton.gameObject.AddComponent<HintMintButton>();
            mint.Text = LabelOf(mintButton);
            mintButton.onClick.AddPersistentListener((Action)mint.OpenHintMint);
            var menuButton = Btn("MenuButton", header, null, 440, 0);
            menuButton.onClick.AddPersistentListener((Action)menuButton.gameObject.AddComponent<MenuButton>().OpenMenu);

            var question = Text("QuestionText", screen, "", 0, 720, 1000, 160);
            // The two drop zones stack at y 380 and 200, each with its own locale key for the
            // instruction it shows while empty.
            var first = Zone("FirstWordDropZone", screen, 380, LocaleKeys.FIRST_WORD_HERE);
            var second = Zone("SecondWordDropZone", screen, 200, LocaleKeys.SECOND_WORD_HERE);

            var grid = Host.Build.Ui("LetterGrid", screen, 0, -300, 1000, 500).AddComponent<LetterGrid>();
            // The grid's RowLayout wraps its children into rows at 1000 units, the grid's own
            // width, with 20 units between them, and never resizes the grid.
            RowLayout.Add(grid.gameObject, 20, false, 1000);
            var switchButton = Btn("SwitchButton", grid.transform, null, 0, 360);
            var switcher = switchButton.gameObject.AddComponent<SwitchButton>();
            switcher.BackgroundImage = Svg("Background", switchButton.transform, 0, 0, 100, 100);
            switcher.ArrowImage = Svg("Arrow", switchButton.transform, 0, 0, 60, 60);
            grid.SwitchButton = switchButton.transform;

            var hint = Host.Build.Ui("HintBlocks", screen, 0, 560, 1000, 100).AddComponent<Hint>();
            // Hint blocks go straight under the Hint object. Its RowLayout has no max width, so
            // they stay in one centred row, 6 units apart.
            hint.BlockContainer = hint.transform;
            RowLayout.Add(hint.gameObject, 6, false);
            // The label sits on the button itself: HintButton relabels it while the button may be hidden (inactive).
            var hintGo = Host.Build.Ui("HintButton", screen, -270, -820, 300, 100);
            hintGo.AddComponent<TextMeshProUGUI>();
            hintGo.AddComponent<Button>().onClick.AddPersistentListener((Action)hint.OnHintButtonClick);
            hintGo.AddComponent<CanvasGroup>();
            hintGo.AddComponent<HintButton>().BackgroundImage = Svg("Background", hintGo.transform, 0, 0, 300, 100);

            var skelly = Btn("SkellyButton", screen, null, 270, -820);
            // The Skelly button and the hint button each carry a CanvasGroup, giving them a group
            // alpha and interactable switch.
            skelly.gameObject.AddComponent<CanvasGroup>();
            var skellyButton = skelly.gameObject.AddComponent<SkellyButton>();
            skellyButton.BackgroundImage = Svg("Background", skelly.transform, 0, 0, 300, 100);
            var head = Host.Build.Ui("Skelly", skelly.transform, 0, 20, 120, 120);
            head.AddComponent<SVGImage>();
            var laugh = head.AddComponent<SkellyLaugh>();
            laugh.bobblingY = 12;
            head.GetComponent<Animator>().AddBehaviour("Laugh", ScriptableObject.CreateInstance<BobbleStateBehaviour>());
            // Listeners run in the order added: SkellyButton.OnClick, then StopLaugh, then Laugh.
            // Each click therefore ends any running laugh before starting a new one.
            skelly.onClick.AddPersistentListener((Action)skellyButton.OnClick);
            skelly.onClick.AddPersistentListener((Action)laugh.StopLaugh);
            skelly.onClick.AddPersistentListener((Action)laugh.Laugh);

            // The timed screen takes the header's exact place, y 880 and 1080 by 140, so it covers
            // the header when shown.
            var timedGo = Host.Build.Ui("TimedPuzzleScreen", screen, 0, 880, 1080, 140);
            var timed = timedGo.AddComponent<TimedPuzzleScreen>();
            timed.RenderGroup = timedGo.GetComponent<CanvasGroup>();
            // Alpha 0, together with the three parts deactivated below, keeps the timed screen
            // invisible until it is shown.
            timed.RenderGroup.alpha = 0;
            var background = Host.Build.Ui("TimedBackground", timedGo.transform, 0, 0, 1080, 140);
            timed.BackgroundTransform = (RectTransform)background.transform;
            timed.BackgroundImage = background.AddComponent<Image>();
            timed.ContentContainer = (RectTransform)Host.Build.Ui("TimedContent", timedGo.transform, 0, 0, 1080, 140).transform;
            timed.ForegroundTransform = (RectTransform)Host.Build.Ui("TimedForeground", timedGo.transform, 0, 0, 1080, 140).transform;
            timed.ForegroundTransform.gameObject.AddComponent<Image>();
            // TimedLevelManager sits under the canvas rather than inside the timed screen. It
            // reaches that screen through TimedScreen and writes its countdown into TimerText
            // inside the content container.
            var clock = Host.Build.Obj("TimedLevelManager", canvas).AddComponent<TimedLevelManager>();
            clock.TimedScreen = timed;
            clock.SkyboxFader = fader;
            clock.TimerText = Text("TimerText", timed.ContentContainer, "", 0, 0, 300, 120);
            foreach (var part in new Transform[] { timed.BackgroundTransform, timed.ContentContainer, timed.ForegroundTransform })
                part.gameObject.SetActive(false);

            // The tutorial layer is a full-canvas sibling added after the game screen, so it draws
            // above it. FTUEManager is given it as ParentCanvas.
            var ftueLayer = Host.Build.Ui("TutorialLayer", canvas, 0, 0, 1080, 1920).transform;
            var ftue = Host.Build.Obj("FTUEManager", canvas).AddComponent<FTUEManager>();
            ftue.ParentCanvas = ftueLayer;
            // These lookups use the prefab names given in CreateTiles, and the two must match.
            ftue.SkellyHandAsset = tiles.prefabs["Skelly-Hand"];
            ftue.GhostTileAsset = tiles.prefabs["Ghost-Tile"];

            // Effects is built here, before the DialogManager, and is moved to the top of the draw
            // order afterwards.
            var effects = Effects(canvas);

            // Added after the round's listeners so their Start (subscribing to OnRoundStart) runs before its own.
            var gm = gmGo.AddComponent<GameManager>();
            gm.GameScreen = screen.gameObject;
            gm.HeaderContainer = header.gameObject;
            gm.CurrentLevelCounter = counter;
            gm.QuestionText = question;
            gm.FirstWordDropZone = first;
            gm.SecondWordDropZone = second;
            gm.Grid = grid;
            gm.SwitchButton = switcher;
            gm.SkellyButton = skelly;
            // The switch button's click can only be wired once the GameManager component exists.
            switchButton.onClick.AddPersistentListener((Action)gm.ToggleCurrentDropZone);

            // Passing gm lets the win dialog's Next button call GameManager.LoadNext.
            CreateDialogManager(canvas, gm);
            // Made last sibling after the DialogManager is added, the effects draw over the
            // dialogs and the tutorial layer.
            effects.SetAsLastSibling();
            canvasGo.SetActive(true);
        }

        static DropZone Zone(string name, Transform parent, float y, LocaleKeys instruction)
        {
            // The BoxCollider2D matches the zone's 900 by 150 box, so the area that accepts drops
            // is the whole visible zone.
            var go = Host.Build.Ui(name, parent, 0, y, 900, 150);
            var zone = go.AddComponent<DropZone>();
            zone.SVGCanvas = go.AddComponent<SVGImage>();
            go.AddComponent<BoxCollider2D>().size = new Vector2(900, 150);
            zone.InstructionTextKey = instruction;
            var placeholder = Host.Build.Ui("Placeholder", go.transform, 0, 0, 100, 100);
            zone.PlaceHolderTile = placeholder.AddComponent<PlaceholderTile>();
            zone.PlaceHolderTile.PlaceholderType = PlaceholderType.DROPZONE;
            // The placeholder starts inactive, so the zone's RowLayout skips it until it is shown.
            placeholder.SetActive(false);
            RowLayout.Add(placeholder);
            zone.InstructionText = Text("Instruction", go.transform, "", 0, 0, 860, 100);
            // The zone's layout is left-aligned with 20 padding and 10 spacing and never resizes
            // the zone. Ignore keeps the instruction text centred instead of treating it as a row
            // item. For example, a 100-wide first child gets centre x = 20 - 900/2 + 50 = -380.
            RowLayout.Add(go, 10, false, 0, true, 20).Ignore = zone.InstructionText.transform;
            return zone;
        }

        static SkeletonAnimation Skeleton(string name, Transform parent, float x, float y, float seconds)
        {
            // Each skeleton gets a single animation named after its object, with the given length
            // in seconds: 2 for the confetti, 1 for the purchase ray.
            var anim = Host.Build.Ui(name, parent, x, y, 400, 400).AddComponent<SkeletonAnimation>();
            anim.skeletonData.Animations.Add(new Spine.Animation(name, seconds));
            return anim;
        }

        internal static Transform Effects(Transform canvas)
        {
            var fx = Host.Build.Ui("Effects", canvas, 0, 0, 1080, 1920).AddComponent<EffectsManager>();
            var t = fx.transform;
            fx.VictoryConfettiLeft = Skeleton("ConfettiLeft", t, -400, 500, 2);
            fx.VictoryConfettiRight = Skeleton("ConfettiRight", t, 400, 500, 2);
            fx.VictoryConfettiTop = Skeleton("ConfettiTop", t, 0, 800, 2);
            fx.HintsPurchaseRay = Skeleton("HintsPurchaseRay", t, 0, 0, 1);
            // The purchase caption is localized once, at build time.
            fx.HintsPurchaseText = Text("HintsPurchaseText", t, L(LocaleKeys.HINTS_PURCHASE), 0, 0, 800, 120);
            var sparkle = Host.Build.Ui("Sparkle", t, 0, 0, 100, 100);
            fx.SparklingEffect = sparkle.AddComponent<ParticleSystem>();
            sparkle.AddComponent<AutoDisableParticle>().WatchedSystem = fx.SparklingEffect;
            // The sparkle starts inactive, and AutoDisableParticle is pointed at the same particle
            // system.
            sparkle.SetActive(false);
            // The transform is returned so GameScene can reorder it; Lobby ignores the result.
            return t;
        }
    }
}
