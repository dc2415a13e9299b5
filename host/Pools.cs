// Host: the prefab pools (Tiles, Dialogs, Shop) with the prefabs the game spawns by name, and the DialogManager.
using System;
using System.Collections;
using evil.words;
using evil.words.ui;
using evil.word;
using PathologicalGames;
using SVGImporter;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    public static class Pools
    {
        // Puzzle ids the scene data names (auto dialogs and survey).
        public const string PushAskAfter = "first-set-3", NameAskAfter = "first-set-4", ReviewAfter = "first-set-6", YesNoAskAfter = "first-set-8";

        /// <summary>
        /// Strings are looked up through LocaleManager when the scene is built and set once.
        /// </summary>
        internal static string L(LocaleKeys key) { return LocaleManager.GetLocalizedString(key); }

        /// <summary>
        /// Label always makes a 400 by 80 box, so this replaces that size with w by h.
        /// </summary>
        internal static TextMeshProUGUI Text(string name, Transform parent, string text, float x = 0, float y = 0, float w = 400, float h = 80)
        {
            var t = Build.Label(name, parent, text, x, y);
            ((RectTransform)t.transform).sizeDelta = new Vector2(w, h);
            return t;
        }

        internal static SVGImage Svg(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 100)
        {
            return Build.Ui(name, parent, x, y, w, h).AddComponent<SVGImage>();
        }

        internal static Button Btn(string name, Transform parent, string label, float x, float y, Delegate onClick = null, params object[] args)
        {
            // Build.Button places the button at the parent's origin, and the anchored position
            // then moves it to x, y. args are forwarded with onClick, for example true and false
            // for the like and dislike buttons.
            var b = Build.Button(name, parent, label, onClick, args);
            ((RectTransform)b.transform).anchoredPosition = new Vector2(x, y);
            return b;
        }

        /// <summary>
        /// includeInactive true also finds labels under hidden objects, and the search includes c's
        /// own object, as with HintButton's label.
        /// </summary>
        internal static TextMeshProUGUI LabelOf(Component c) { return c.GetComponentInChildren<TextMeshProUGUI>(true); }

        internal static Toggle Tog(string name, Transform parent, string label, float x, float y, Delegate onChange)
        {
            var go = Build.Ui(name, parent, x, y, 500, 80);
            go.AddComponent<Image>();
            var t = go.AddComponent<Toggle>();
            if (label != null) Text("Label", go.transform, label, 0, 0, 480, 80);
            // Unlike Button, onChange is registered with no null check.
            t.onValueChanged.AddPersistentListener(onChange);
            return t;
        }

        static SpawnPool NewPool(string name, Transform parent)
        {
            // The pool object is named after the pool, for example "TilesPool" with poolName
            // "Tiles". A null parent leaves it at scene root.
            var pool = Build.Obj(name + "Pool", parent).AddComponent<SpawnPool>();
            pool.poolName = name;
            return pool;
        }

        static GameObject Prefab(SpawnPool pool, string name, float w = 100, float h = 100)
        {
            var go = Build.Prefab(name);
            ((RectTransform)go.transform).sizeDelta = new Vector2(w, h);
            // Each prefab is registered in the pool under its name, which is the key the
            // prefabs["..."] lookups in GameScene and CreateDialogManager use.
            pool.AddPrefab(go.transform);
            return go;
        }

        // ---- Tiles: the nine prefabs GameManager looks up, plus the tutorial's hand and ghost tile.
        public static SpawnPool CreateTiles(Transform parent)
        {
            var pool = NewPool("Tiles", parent);
            var placeholder = Prefab(pool, "Placeholder-Tile");
            placeholder.AddComponent<PlaceholderTile>().PlaceholderType = PlaceholderType.TILE_POOL;
            // The placeholder has no children, so its fit-to-content RowLayout returns early every
            // frame and keeps the 100 by 100 size.
            RowLayout.Add(placeholder);

            var container = Prefab(pool, "Letter-Tile-Container");
            var tileGo = Build.Ui("Letter-Tile", container.transform, 0, 0, 100, 100);
            var tile = tileGo.AddComponent<LetterTile>();
            tile.TileImage = tileGo.AddComponent<Image>();
            tile.CanvasGroup = tileGo.AddComponent<CanvasGroup>();
            container.AddComponent<LetterTileContainer>().LetterTileObject = tileGo.transform;
            RowLayout.Add(tileGo);
            // The tile has no child rects, so its own layout never resizes it. The container fits
            // itself to its one 100 by 100 tile.
            RowLayout.Add(container);

            // The three block prefabs share one shape: 80 by 100, an SVG canvas and a letter text
            // filling the box.
            foreach (var name in new[] { "Tile-Block", "Placeholder-Tile-Block", "Placeholder-Drop-Block" })
            {
                var go = Prefab(pool, name, 80, 100);
                var block = go.AddComponent<TileBlock>();
                block.Canvas = go.AddComponent<SVGImage>();
                block.TileText = Text("Letter", go.transform, "", 0, 0, 80, 100);
            }
            foreach (var name in new[] { "Tile-Connector", "Tile-Connector-Shadow", "Drop-Placeholder-Tile-Connector" })
                Prefab(pool, name, 12, 100).AddComponent<SVGImage>();

            var hintGo = Prefab(pool, "Hint-Block", 60, 80);
            var hint = hintGo.AddComponent<HintBlock>();
            // The hint block's CanvasGroup is stored as RenderGroup so the block can be faded.
            hint.RenderGroup = hintGo.AddComponent<CanvasGroup>();
            hint.LetterText = Text("HintLetter", hintGo.transform, "", 0, 0, 60, 80);

            var hand = Prefab(pool, "Skelly-Hand", 150, 150);
            Svg("Hand", hand.transform, 0, 0, 150, 150);
            // The pointer is a one-character text drawn over the hand image.
            Text("Pointer", hand.transform, "\u261D", 0, 0, 150, 150);

            var ghostGo = Prefab(pool, "Ghost-Tile", 80, 100);
            var ghost = ghostGo.AddComponent<GhostTile>();
            ghost.RenderGroup = ghostGo.AddComponent<CanvasGroup>();
            // Blocks sit 92 apart, which is an 80-wide block plus a 12-wide connector, covering x
            // 0 to 644.
            for (int i = 0; i < 8; i++) Svg("Ghost-Block", ghostGo.transform, i * 92, 0, 80, 100);
            return pool;
        }

        // ---- Shop: one hint-pack row.
        public static SpawnPool CreateShop(Transform parent)
        {
            var pool = NewPool("Shop", parent);
            var row = Prefab(pool, "Hint-Row", 800, 140);
            row.AddComponent<Image>();
            row.AddComponent<Button>();
            var entry = row.AddComponent<HintMintEntry>();
            // The title sits left and the price right, with the spinner over the price and hidden
            // until needed.
            entry.Title = Text("Title", row.transform, "", -150, 0, 450, 100);
            entry.Price = Text("Price", row.transform, "", 280, 0, 200, 100);
            entry.Spinner = Build.Ui("Spinner", row.transform, 280, 0, 80, 80);
            entry.Spinner.AddComponent<SVGImage>();
            Text("SpinnerText", entry.Spinner.transform, "...", 0, 0, 80, 80);
            entry.Spinner.SetActive(false);
            return pool;
        }

        static T NewDialog<T>(SpawnPool pool, string name, DialogId id, float w, float h) where T : Dialog
        {
            // Every dialog prefab gets its id, its size and the overlay switched on.
            var d = Prefab(pool, name, w, h).AddComponent<T>();
            d.dialogId = id;
            d.enableOverlay = true;
            return d;
        }

        // ---- Dialogs: the two overlays and every dialog DialogManager registers. `game` wires the win dialog's next button.
        public static SpawnPool CreateDialogs(Transform parent, GameManager game = null)
        {
            var pool = NewPool("Dialogs", parent);

            // Both overlays are full-canvas prefabs of 1080 by 1920.
            var overlay = Prefab(pool, "Default-Overlay", 1080, 1920).AddComponent<Overlay>();
            overlay.BackgroundImage = overlay.gameObject.AddComponent<Image>();

            var celebration = Prefab(pool, "Celebration-Overlay", 1080, 1920).AddComponent<CelebrationOverlay>();
            celebration.BackgroundImage = celebration.gameObject.AddComponent<Image>();
            var gradient = Build.Ui("Gradient", celebration.transform, 0, 0, 1080, 1920);
            gradient.AddComponent<Image>();
            celebration.GradientAdjuster = gradient.AddComponent<evil.GradientOffsetAdjuster>();
            for (int i = 0; i < 4; i++)
                celebration.Images.Add(Build.Ui("Bar" + (i + 1), celebration.transform, 0, 300 - i * 200, 40, 160).AddComponent<Image>());

            var win = NewDialog<Dialog>(pool, "Victory-UI", DialogId.WIN_LEVEL, 800, 700);
            Text("WinText", win.transform, L(LocaleKeys.WIN_TEXT), 0, 150, 700, 120);
            var rating = Build.Ui("RatePuzzle", win.transform, 0, -20, 700, 120).AddComponent<FeedbackSelector>();
            Text("RatePuzzleText", rating.transform, L(LocaleKeys.RATE_PUZZLE), 0, 80, 700, 80);
            // Like and dislike share OnButtonClick, and the extra argument, true or false, tells
            // them apart.
            rating.LikeButton = Btn("LikeButton", rating.transform, "+", -120, -20, (Action<bool>)rating.OnButtonClick, true);
            rating.DislikeButton = Btn("DislikeButton", rating.transform, "-", 120, -20, (Action<bool>)rating.OnButtonClick, false);
            // LoadNext is wired only when a GameManager is given. ResetButtons is added after it,
            // so it runs after LoadNext on each click.
            var next = Btn("NextButton", win.transform, L(LocaleKeys.NEXT_BUTTON), 0, -230, game == null ? null : (Action)game.LoadNext);
            next.onClick.AddPersistentListener((Action)rating.ResetButtons);

            BuildDeveloperMenu(pool);
            BuildAskScreen(pool);

            var mint = NewDialog<HintMint>(pool, "Hint-Mint-Screen", DialogId.HINT_MINT, 900, 1300);
            Text("HintMintTitle", mint.transform, L(LocaleKeys.HINT_MINT), 0, 560, 800, 100);
            mint.LoadingText = Text("LoadingText", mint.transform, "", 0, 0, 800, 100).gameObject;
            // Close sits at the top-right corner and the tweet button at the bottom, below the
            // hint-pack list.
            mint.CloseButton = Btn("CloseButton", mint.transform, "X", 380, 580, (Action)mint.Hide);
            mint.TweetButton = Btn("TweetButton", mint.transform, L(LocaleKeys.ASK_TWEET_FOR_HINTS), 0, -520, (Action)mint.OnTweetForHints).gameObject;

            BuildSystemAlert(pool);

            var badge = NewDialog<BadgeScreen>(pool, "Badge-Screen", DialogId.BADGE, 700, 700);
            badge.BadgeImage = Svg("BadgeImage", badge.transform, 0, 0, 400, 400);
            badge.BummedSkelly = Svg("BummedSkelly", badge.transform, 0, -100, 300, 300);
            // These texts hang under BummedSkelly, so they show and hide with it.
            Text("BummerText", badge.BummedSkelly.transform, L(LocaleKeys.BUMMER), 0, 200, 600, 100);
            Text("NoHintsText", badge.BummedSkelly.transform, L(LocaleKeys.NO_HINTS), 0, -200, 600, 100);
            badge.Banner = Svg("Banner", badge.transform, 0, -220, 600, 120);
            badge.TopText = Text("TopText", badge.transform, "", 0, 250, 600, 100);
            badge.CenterText = Text("CenterText", badge.transform, "", 0, 0, 300, 160);
            badge.BottomText = Text("BottomText", badge.transform, "", 0, -220, 600, 100);

            var menu = NewDialog<PopupMenu>(pool, "Popup-Menu", DialogId.POPUP_MENU, 600, 800);
            // Each menu row's CanvasGroup is handed to PopupMenu so the row can be faded or
            // disabled as a whole.
            menu.CloseButtonCanvas = Btn("MenuCloseButton", menu.transform, "X", 240, 340, (Action)menu.Hide).gameObject.AddComponent<CanvasGroup>();
            var mintButton = Btn("MenuHintMintButton", menu.transform, "", 0, 150, (Action)menu.OpenHintMint);
            menu.HintMintCanvas = mintButton.gameObject.AddComponent<CanvasGroup>();
            menu.HintMintText = LabelOf(mintButton);
            var sound = Build.Ui("SoundRow", menu.transform, 0, 0, 560, 100);
            menu.SoundCanvas = sound.AddComponent<CanvasGroup>();
            menu.SoundText = Text("SoundText", sound.transform, "", -100, 0, 300, 100);
            menu.Toggle = Tog("SoundToggle", sound.transform, null, 180, 0, (Action)menu.ToggleSound);
            ((RectTransform)menu.Toggle.transform).sizeDelta = new Vector2(120, 100);
            var icon = Build.Ui("SoundIcon", menu.Toggle.transform, 0, 0, 80, 80);
            icon.AddComponent<SVGImage>();
            menu.SoundIcon = icon.AddComponent<CanvasGroup>();
            var feedback = Btn("FeedbackButton", menu.transform, "", 0, -150, (Action)menu.OnSendFeedback);
            menu.FeedbackCanvas = feedback.gameObject.AddComponent<CanvasGroup>();
            menu.FeedbackText = LabelOf(feedback);
            return pool;
        }

        static void BuildDeveloperMenu(SpawnPool pool)
        {
            // The developer dialog lays its buttons out in two columns at x -250 and 250, with a
            // level list filling the lower half.
            var dev = NewDialog<DeveloperScreen>(pool, "DeveloperMenu", DialogId.DEBUG_MENU, 1000, 1700);
            var t = dev.transform;
            dev.versionText = Text("Version", t, "", 0, 780, 800, 80);
            Btn("AddHintsButton", t, "Add 5 hints", -250, 620, (Action)dev.AddHints);
            Btn("DeleteHintsButton", t, "Delete hints", 250, 620, (Action)dev.OnDeleteHints);
            dev.fpsToggle = Tog("FPSToggle", t, "FPS counter", -220, 480, (Action)dev.OnToggleFPS);
            dev.dontCompletePurchaseToggle = Tog("DontCompletePurchaseToggle", t, "Don't complete purchase", 250, 480, (Action)dev.OnToggleCompletePurchase);
            Text("DailyHintIntervalLabel", t, "Daily hint interval (hours)", -220, 340, 500, 80);
            dev.dailyHintIntervalInput = Build.Ui("DailyHintInterval", t, 250, 340, 300, 80).AddComponent<TMP_InputField>();
            Btn("LevelSelectButton", t, "Level select", -250, 200, (Action)dev.OnShowLevelSelection);
            Btn("ForceCrashButton", t, "Force crash", 250, 200, (Action)dev.ForceCrash);
            Btn("DevCloseButton", t, "Close", 0, 60, (Action)dev.Hide);
            var list = Build.Ui("LevelList", t, 0, -400, 900, 800);
            dev.levelScrollRect = list.AddComponent<ScrollRect>();
            dev.levelScrollRect.content = (RectTransform)Build.Ui("Content", list.transform, 0, 0, 900, 800).transform;

            // The level-item template and the FPS counter come from Build.Prefab, not from the
            // pool, so neither is registered with it. The template stays inactive.
            var item = Build.Prefab("Level-Item");
            ((RectTransform)item.transform).sizeDelta = new Vector2(200, 80);
            item.AddComponent<TextMeshProUGUI>();
            item.AddComponent<Button>();
            item.SetActive(false);
            dev.itemTemplate = item;

            var fps = Build.Prefab("FPS-Counter");
            fps.AddComponent<TextMeshProUGUI>();
            fps.AddComponent<FPSCounter>();
            dev.FPSCounterPrefab = fps;
        }

        static void BuildAskScreen(SpawnPool pool)
        {
            var ask = NewDialog<AskScreen>(pool, "Ask-Screen", DialogId.TESTER_SURVEY, 800, 600);
            var t = ask.transform;
            // This screen uses the legacy Text and InputField components rather than TextMeshPro.
            ask.CanvasGroup = ask.GetComponent<CanvasGroup>();
            ask.QuestionBox = Build.Ui("Question", t, 0, 150, 700, 160).AddComponent<Text>();
            ask.InputBox = Build.Ui("NameInput", t, 0, -20, 600, 90).AddComponent<InputField>();
            // No passes false and Yes passes true to the same OnAnswerClick.
            ask.CancelButton = Btn("NoButton", t, L(LocaleKeys.NO_BUTTON), -170, -200, (Action<bool>)ask.OnAnswerClick, false);
            ask.AcceptButton = Btn("YesButton", t, L(LocaleKeys.YES_BUTTON), 170, -200, (Action<bool>)ask.OnAnswerClick, true);
            // There are two asks: a typed name after NameAskAfter and a yes/no question after
            // YesNoAskAfter.
            ask.Asks.Add(new AskInfo { LevelId = NameAskAfter, QuestionTextKey = LocaleKeys.USER_FEEDBACK_ASK_NAME, AskType = AskType.USER_INPUT });
            ask.Asks.Add(new AskInfo { LevelId = YesNoAskAfter, QuestionTextKey = LocaleKeys.USER_FEEDBACK_DIRTY_ENOUGH, AskType = AskType.YESNO });
        }

        static void BuildSystemAlert(SpawnPool pool)
        {
            var alert = NewDialog<SystemAlertScreen>(pool, "System-Alert", DialogId.SYSTEM_ALERT, 800, 700);
            var t = alert.transform;
            alert.gameObject.AddComponent<VerticalLayoutGroup>();
            alert.HeaderImage = Svg("HeaderImage", t, 0, 280, 700, 200);
            alert.HeaderImage.gameObject.AddComponent<LayoutElement>();
            var sprite = Build.Ui("HeaderSprite", t, 0, 280, 700, 200);
            alert.HeaderSprite = sprite.AddComponent<Image>();
            sprite.AddComponent<LayoutElement>();
            alert.TitleText = Text("Title", t, "", 0, 150, 700, 100);
            alert.BodyText = Text("Body", t, "", 0, 0, 700, 200);
            alert.DashedLines = Svg("DashedLines", t, 0, -150, 700, 10).gameObject;
            // Left passes false and right passes true. Their empty labels give LabelOf a text to
            // find for LeftButtonText and RightButtonText.
            var left = Btn("LeftButton", t, "", -190, -250, (Action<bool>)alert.OnButtonClick, false);
            var right = Btn("RightButton", t, "", 190, -250, (Action<bool>)alert.OnButtonClick, true);
            alert.LeftButton = left.gameObject;
            alert.RightButton = right.gameObject;
            alert.LeftButtonText = LabelOf(left);
            alert.RightButtonText = LabelOf(right);
        }

        // The auto dialogs of the game's scenes: the push ask and the rating offer (scene data).
        static DialogConditionInfo[] AutoDialogs()
        {
            // Both entries fire on ROUND_COMPLETE, each only once. The push ask also needs the
            // push-enabled condition after PushAskAfter, and the review offer comes after
            // ReviewAfter. Their OnConfirm and OnCancel start as empty events rather than null.
            return new[]
            {
                new DialogConditionInfo
                {
                    Id = 1, EventType = DialogConditionInfo.Event.ROUND_COMPLETE,
                    ConditionType = DialogConditionInfo.Condition.ROUND_COMPLETE_PUSH_ENABLED, TargetValue = PushAskAfter,
                    Mode = SystemAlertScreen.Mode.DOUBLE, DialogCopyKey = LocaleKeys.PUSH_ASK,
                    AlertTag = SystemAlertTag.REGISTER_FOR_PUSH, RepeatType = DialogConditionInfo.RepeatTypes.ONCE,
                    OnConfirm = new UnityEvent(), OnCancel = new UnityEvent(),
                },
                new DialogConditionInfo
                {
                    Id = 2, EventType = DialogConditionInfo.Event.ROUND_COMPLETE,
                    ConditionType = DialogConditionInfo.Condition.ROUND_COMPLETE, TargetValue = ReviewAfter,
                    Mode = SystemAlertScreen.Mode.DOUBLE, DialogCopyKey = LocaleKeys.USER_FEEDBACK_HINTS_FOR_REVIEW,
                    AlertTag = SystemAlertTag.HINTS_FOR_REVIEW, RepeatType = DialogConditionInfo.RepeatTypes.ONCE,
                    OnConfirm = new UnityEvent(), OnCancel = new UnityEvent(),
                },
            };
        }

        // The Dialogs and Shop pools and a DialogManager under `canvas`; the survey screen is parked in the pool
        // after its first frame (its Start subscribes to wins), so ShowDialog(TESTER_SURVEY) reuses it.
        public static DialogManager CreateDialogManager(Transform canvas, GameManager game = null)
        {
            // Both pools go to scene root. The Shop pool is built for the game to spawn from but
            // is not returned.
            var dialogs = CreateDialogs(null, game);
            CreateShop(null);
            var dm = Build.Ui("DialogManager", canvas, 0, 0, 1080, 1920).AddComponent<DialogManager>();
            dm.AutoDialogs = AutoDialogs();
            // One Ask-Screen instance is spawned now, so its Start runs and its win subscription
            // is in place before any round ends.
            var ask = dialogs.Spawn(dialogs.prefabs["Ask-Screen"]);
            dialogs.StartCoroutine(Park(dialogs, ask));
            return dm;
        }

        static IEnumerator Park(SpawnPool pool, Transform instance)
        {
            // Two yields put the despawn on the second frame after the coroutine starts, by which
            // point the instance's Start has run. The coroutine runs on the pool's own behaviour.
            yield return null;
            yield return null;
            // Despawning returns the instance to the pool under the pool's transform.
            pool.Despawn(instance, pool.transform);
        }
    }
}
