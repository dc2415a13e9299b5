// Plays the engine's part for one session: start, commands, settling and the printed screen (host).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using evil;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    public class Runner
    {
        /// <summary>
        /// The listing is compared only on every Check-th frame. A screen counts as settled after
        /// StableFrames frames (one second of frames) without a change. MaxSettleFrames caps the
        /// wait at eight seconds, so a screen that keeps changing still returns.
        /// </summary>
        const int Check = 5;                       // frames between screen comparisons
        const int StableFrames = Engine.FrameRate; // screen unchanged this long = settled
        const int MaxSettleFrames = 8 * Engine.FrameRate;

        public TextWriter Output { get; }
        public bool Quitted { get; private set; }
        public string LastScreen { get; private set; }
        public RuntimePlatform Platform { get; }
        public string DataDir { get; }

        /// <summary>
        /// stable counts frames since the listing last changed and is reset by every command except
        /// wait. frame counts every observed frame for the modulo check. lastListing holds the
        /// previous listing with its digits removed.
        /// </summary>
        int stable, frame;
        string lastListing;

        public Runner(string platform = "Android", string dataDir = null, TextWriter output = null)
        {
            Output = output ?? Console.Out;
            Platform = ParsePlatform(platform);
            DataDir = dataDir ?? DefaultDataDir();
            // CreateDirectory does nothing when the folder already exists, so reusing a data
            // folder keeps what it holds.
            Directory.CreateDirectory(DataDir);
            Engine.Reset();
            PluginStandIns.Reset();
            Engine.Log = Output;
            Engine.Configure(Platform, DataDir);
            Scenes.RegisterAll();
            Engine.LoadScene(Scenes.First);
            Settle();
            Print();
        }

        public static string DefaultDataDir() =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "words-host");

        public static RuntimePlatform ParsePlatform(string name)
        {
            if (string.IsNullOrEmpty(name)) return RuntimePlatform.Android;
            // Enum.TryParse also accepts numeric strings such as "3", and numbers that name no
            // member. IsDefined rejects undefined values and the digit check rejects numeric
            // names, so only member names, in any case, get through.
            if (Enum.TryParse(name, true, out RuntimePlatform p) && Enum.IsDefined(p) && !char.IsDigit(name[0])) return p;
            throw new ArgumentException("unknown platform: " + name);
        }

        // Runs one command line, steps until the screen settles and returns what it printed.
        public string Execute(string line)
        {
            // Run returns an error string or null, and a thrown exception becomes "cmd: message".
            // After quit nothing is printed. On an error the message is printed instead of the
            // screen.
            var args = Split(line ?? "");
            if (args.Count == 0) return "";
            string cmd = args[0].ToLowerInvariant();
            string error = null;
            try { error = Run(cmd, args, line); }
            catch (Exception e) { error = cmd + ": " + e.Message; }
            if (Quitted) return "";
            if (error != null) { Output.WriteLine(error); return error; }
            return Print();
        }

        string Run(string cmd, List<string> a, string line)
        {
            // Every command but wait zeroes the stable count, so the settling after it needs a
            // full StableFrames of unchanged screen. A wait keeps the count built up while
            // advancing, so an unchanged screen returns at once.
            if (cmd != "wait") stable = 0;
            switch (cmd)
            {
                case "tap":
                    if (a.Count < 2) return "usage: tap TARGET";
                    { var t = Find(a[1]); if (t == null) return NoTarget(a[1]); Tap(t); }
                    break;
                case "drag":
                    if (a.Count < 3) return "usage: drag TARGET TARGET";
                    {
                        var from = Find(a[1]); if (from == null) return NoTarget(a[1]);
                        // The drop target is searched with the dragged object excluded, so a name
                        // shared by both resolves to some other object.
                        var to = Find(a[2], from); if (to == null) return NoTarget(a[2]);
                        Drag(from, to);
                    }
                    break;
                case "hold":
                    if (a.Count < 4 || !Num(a[1], out var x) || !Num(a[2], out var y) || !Num(a[3], out var s))
                        return "usage: hold X Y SECONDS";
                    Hold(x, y, s);
                    break;
                case "type":
                    if (a.Count < 3) return "usage: type TARGET TEXT";
                    {
                        var t = Find(a[1]); if (t == null) return NoTarget(a[1]);
                        // The text is cut from the raw line, so spaces survive: `type Name "Ann
                        // Lee"` skips two words and strips the quotes, giving Ann Lee.
                        if (!Type(t, RestAfter(line, 2))) return "not a text field: " + a[1];
                    }
                    break;
                case "back":
                    Engine.PressKeyUp(KeyCode.Escape);
                    break;
                case "focus":
                    if (a.Count < 2 || (a[1] != "on" && a[1] != "off")) return "usage: focus off|on";
                    Engine.SetFocus(a[1] == "on");
                    break;
                case "notification":
                    Notify(RestAfter(line, 1));
                    break;
                case "wait":
                    // Negative or non-numeric seconds are rejected before any frame is stepped.
                    if (a.Count < 2 || !Num(a[1], out var secs) || secs < 0) return "usage: wait SECONDS";
                    Advance(secs);
                    break;
                case "quit":
                case "exit":
                    Quit();
                    // Returning before SettleFrames steps no more frames after quitting. Execute
                    // then sees Quitted and returns an empty string.
                    return null;
                default:
                    return "unknown command: " + cmd + " (tap, drag, hold, type, back, focus, notification, wait, quit)";
            }
            // Each successful command is followed by stepping until the screen settles, so the
            // printed screen shows the result rather than a mid-animation frame.
            SettleFrames();
            return null;
        }

        static string NoTarget(string t) => "no such target: " + t;

        public void Quit()
        {
            if (Quitted) return;
            Engine.Quit();
            Quitted = true;
        }

        // ---- time ----

        public void Step(int frames)
        {
            // Each frame goes through Observe, so stepping also counts toward settling.
            for (int i = 0; i < frames; i++) { Engine.Step(); Observe(1); }
        }

        void Observe(int frames)
        {
            stable += frames;
            // stable grows on every frame, but the listing is rebuilt and compared only on every
            // Check-th one. A change resets stable to 0.
            if (++frame % Check != 0) return;
            var now = Listing(out _);
            // A running clock's digits alone do not keep the screen from settling.
            now = Regex.Replace(now, "[0-9]", "");
            // For example, "Time 0:59" and "Time 1:00" both become "Time :" and leave stable
            // running.
            if (now != lastListing) { lastListing = now; stable = 0; }
        }

        // Steps a simulated span; long spans go in coarse frames so `wait 3600` ends in seconds.
        public void Advance(double seconds)
        {
            // wait 3600 gives 3600·FrameRate frames. fine is 2·FrameRate, so 3598·FrameRate frames
            // go to 600 coarse steps of about 5.997 seconds each, then two seconds of ordinary
            // frames. Spans up to fine+600 frames are stepped frame by frame.
            int frames = (int)Math.Round(seconds * Engine.FrameRate);
            const int fine = 2 * Engine.FrameRate, maxCoarse = 600;
            if (frames > fine + maxCoarse)
            {
                int coarse = frames - fine;
                // per is the coarse span in seconds divided over the maxCoarse steps.
                float per = (float)(coarse / (double)Engine.FrameRate / maxCoarse);
                for (int i = 0; i < maxCoarse; i++) { Engine.Step(1, per); Observe(1); }
                frames = fine;
            }
            // The last fine frames are always stepped one at a time, after any coarse steps.
            Step(frames);
        }

        public void Settle()
        {
            // Zeroing stable demands a fresh settled period even if the previous screen was
            // already stable.
            stable = 0;
            SettleFrames();
        }

        void SettleFrames()
        {
            int n = 0;
            // The loop also keeps going while a scene transition runs. n still caps the loop at
            // MaxSettleFrames, even during a transition.
            while (n < MaxSettleFrames && (stable < StableFrames || TransitionManager.IsInTransition))
            {
                Engine.Step(); Observe(1); n++;
            }
        }

        // ---- input ----

        static Vector2 ScreenPoint(GameObject go)
        {
            var cam = Camera.main;
            var p = go.transform.position;
            // With a main camera the world position is projected. Without one, the position is
            // taken as an offset from the screen centre.
            if (cam != null) { var s = cam.WorldToScreenPoint(p); return new Vector2(s.x, s.y); }
            return new Vector2(p.x + Screen.width / 2f, p.y + Screen.height / 2f);
        }

        static PointerEventData Pointer(Vector2 pos, Vector2 press, GameObject drag)
        {
            var e = new PointerEventData(EventSystem.current);
            e.position = pos;
            e.pressPosition = press;
            e.pointerDrag = drag;
            return e;
        }

        /// <summary>
        /// Walks from the object up to the root and returns the first one that has a component
        /// implementing T. Returns null if none does.
        /// </summary>
        static GameObject Handler<T>(GameObject go) where T : class
        {
            for (var t = go.transform; t != null; t = t.parent)
                if (t.gameObject.GetComponents<Component>().Any(c => c is T)) return t.gameObject;
            return null;
        }

        // What a touch on the object hits: the object, or behind a part that blocks raycasts the nearest one above it.
        static GameObject HitTarget(GameObject go)
        {
            // Returns null when the object and all its ancestors are blocked. Tap and Drag then
            // only step two frames.
            for (var t = go.transform; t != null; t = t.parent)
                if (!Blocked(t)) return t.gameObject;
            return null;
        }

        static bool Blocked(Transform t)
        {
            // Missing or disabled CanvasGroups are passed over. An enabled group that blocks no
            // raycasts blocks the object. ignoreParentGroups ends the walk, so groups above it
            // don't count.
            for (; t != null; t = t.parent)
            {
                var cg = t.GetComponent<CanvasGroup>();
                if (cg == null || !cg.enabled) continue;
                if (!cg.blocksRaycasts) return true;
                if (cg.ignoreParentGroups) return false;
            }
            return false;
        }

        public void Tap(GameObject target)
        {
            target = HitTarget(target);
            if (target == null) { Step(2); return; }
            var p = ScreenPoint(target);
            // pointerDrag is set to the nearest drag handler so press and release events carry it,
            // as a real touch would.
            var drag = Handler<IDragHandler>(target);
            // ExecuteHierarchy delivers each event to the first handler up the hierarchy. The
            // order is down, a frame, up and click, then a frame.
            ExecuteEvents.ExecuteHierarchy(target, Pointer(p, p, drag), ExecuteEvents.pointerDownHandler);
            Step(1);
            ExecuteEvents.ExecuteHierarchy(target, Pointer(p, p, drag), ExecuteEvents.pointerUpHandler);
            ExecuteEvents.ExecuteHierarchy(target, Pointer(p, p, drag), ExecuteEvents.pointerClickHandler);
            Step(1);
        }

        public void Drag(GameObject from, GameObject to)
        {
            from = HitTarget(from);
            if (from == null) { Step(2); return; }
            var a = ScreenPoint(from);
            var b = ScreenPoint(to);
            // When no drag handler exists, the object itself is used, and the drag events find
            // nothing to run.
            var drag = Handler<IDragHandler>(from) ?? from;
            // over is the nearest object from the parent upward that handles pointer exit, for
            // example the container the dragged piece leaves.
            var over = from.transform.parent != null ? Handler<IPointerExitHandler>(from.transform.parent.gameObject) : null;
            ExecuteEvents.ExecuteHierarchy(from, Pointer(a, a, drag), ExecuteEvents.pointerDownHandler);
            Step(1);
            const int steps = 10;
            for (int i = 1; i <= steps; i++)
            {
                var p = Vector2.Lerp(a, b, i / (float)steps);
                // Halfway (i = 5), over gets an exit unless the drop target lies inside it, so a
                // move within the same container sends no exit. The target gets an enter on the
                // last step, and every step sends a drag event with the press position a.
                if (i == steps / 2 && over != null && !IsUnder(to, over))
                    ExecuteEvents.ExecuteHierarchy(over, Pointer(p, a, drag), ExecuteEvents.pointerExitHandler);
                if (i == steps)
                    ExecuteEvents.ExecuteHierarchy(to, Pointer(p, a, drag), ExecuteEvents.pointerEnterHandler);
                ExecuteEvents.Execute(drag, Pointer(p, a, drag), ExecuteEvents.dragHandler);
                Step(1);
            }
            // The release is sent at the target's point to the dragged object's hierarchy.
            ExecuteEvents.ExecuteHierarchy(from, Pointer(b, a, drag), ExecuteEvents.pointerUpHandler);
            Step(1);
        }

        static bool IsUnder(GameObject go, GameObject ancestor)
        {
            for (var t = go.transform; t != null; t = t.parent) if (t.gameObject == ancestor) return true;
            return false;
        }

        static Touch TouchAt(float x, float y, TouchPhase phase)
        {
            var t = new Touch();
            t.fingerId = 0;
            t.position = new Vector2(x, y);
            t.phase = phase;
            return t;
        }

        public void Hold(double x, double y, double seconds)
        {
            // A hold of 2 seconds runs 1 Began frame, 2·FrameRate−1 Stationary frames and 1 Ended
            // frame. The touches are then cleared, so no touch lingers into later frames.
            Engine.SetTouches(TouchAt((float)x, (float)y, TouchPhase.Began));
            Step(1);
            Engine.SetTouches(TouchAt((float)x, (float)y, TouchPhase.Stationary));
            // Math.Max keeps a hold of 0 seconds from stepping a negative count.
            Step(Math.Max(0, (int)Math.Round(seconds * Engine.FrameRate) - 1));
            Engine.SetTouches(TouchAt((float)x, (float)y, TouchPhase.Ended));
            Step(1);
            Engine.SetTouches();
        }

        static bool Type(GameObject go, string text)
        {
            // A TextMeshPro field is preferred over a legacy InputField. The search covers the
            // object itself and its children, and the text is assigned directly without key
            // events.
            var tmp = go.GetComponentInChildren<TMP_InputField>();
            if (tmp != null) { tmp.text = text; return true; }
            var field = go.GetComponentInChildren<InputField>();
            if (field != null) { field.text = text; return true; }
            return false;
        }

        static void Notify(string title)
        {
            // The given title goes to OpenNotification with an empty second argument.
            OneSignal.OpenNotification(title, "");
        }

        // ---- screen ----

        class Entry
        {
            /// <summary>
            /// Printed marks the entries that appear in the listing. Visible is false inside
            /// zero-alpha subtrees, and Depth is the indent level.
            /// </summary>
            public GameObject Go;
            public string Text;
            public bool Tappable, Visible, Printed;
            public int Depth;
        }

        public string Print()
        {
            var text = ScreenText();
            // LastScreen keeps the full printed screen, including the scene header.
            LastScreen = text;
            Output.Write(text);
            Output.Flush();
            return text;
        }

        public string ScreenText() => "== " + Engine.ActiveScene + " ==\n" + Listing(out _);

        string Listing(out List<Entry> entries)
        {
            entries = new List<Entry>();
            foreach (var root in Engine.SceneRoots.ToList())
                if (root != null && root.name != "[DOTween]") Walk(root.transform, 0, 1f, false, entries);
            var sb = new StringBuilder();
            foreach (var e in entries.Where(e => e.Printed))
            {
                sb.Append(' ', 2 * e.Depth);
                // Tappable objects are shown in brackets and text follows in quotes. A tappable
                // object with a Toggle also shows (on) or (off).
                sb.Append(e.Tappable ? "[" + e.Go.name + "]" : e.Go.name);
                if (!string.IsNullOrEmpty(e.Text)) sb.Append(" \"").Append(e.Text).Append('"');
                var toggle = e.Tappable ? e.Go.GetComponent<Toggle>() : null;
                if (toggle != null) sb.Append(toggle.isOn ? " (on)" : " (off)");
                sb.Append('\n');
            }
            return sb.ToString();
        }

        void Walk(Transform t, int depth, float alpha, bool absorbed, List<Entry> entries)
        {
            var go = t.gameObject;
            if (!go.activeInHierarchy) return;
            var cg = go.GetComponent<CanvasGroup>();
            // Only enabled CanvasGroups multiply the inherited alpha. A group at 0 hides its whole
            // subtree.
            if (cg != null && cg.enabled) alpha *= cg.alpha;
            var e = new Entry { Go = go, Visible = alpha > 0, Depth = depth };
            entries.Add(e);
            // Hidden subtrees still get entries, so Find can reach them by name, but never prints
            // them.
            if (!e.Visible) { AddHidden(t, entries); return; }
            // An object with pointer handlers but blocked by a CanvasGroup counts as locked: it is
            // printed without brackets and can't be tapped.
            e.Tappable = IsTappable(go) && !Blocked(t);
            var own = OwnText(go);
            bool locked = !e.Tappable && IsTappable(go);
            if (e.Tappable || locked)
            {
                // Tappable and locked objects take their own text or else the joined texts below
                // them. A button whose child label reads "Play" prints as [Name] "Play".
                e.Text = !string.IsNullOrEmpty(own) ? own : JoinedText(t);
                e.Printed = true;
            }
            else if (!string.IsNullOrEmpty(own))
            {
                e.Text = own;
                // A text inside a tappable or locked ancestor is absorbed into that ancestor's
                // line and not printed again.
                e.Printed = !absorbed;
            }
            // Unprinted entries don't add indentation, so printed children line up under the
            // nearest printed ancestor.
            int childDepth = e.Printed ? depth + 1 : depth;
            // Absorption passes down the whole subtree, but the children are still walked so Find
            // can match them.
            bool childAbsorbed = e.Tappable || locked || absorbed;
            for (int i = 0; i < t.childCount; i++) Walk(t.GetChild(i), childDepth, alpha, childAbsorbed, entries);
        }

        static void AddHidden(Transform t, List<Entry> entries)
        {
            for (int i = 0; i < t.childCount; i++)
            {
                var c = t.GetChild(i);
                if (!c.gameObject.activeInHierarchy) continue;
                // Hidden entries keep Depth 0 and Printed false. Only their names can match in
                // Find, and they rank last.
                entries.Add(new Entry { Go = c.gameObject, Visible = false, Tappable = IsTappable(c.gameObject) });
                AddHidden(c, entries);
            }
        }

        static bool IsTappable(GameObject go)
        {
            // A component implementing any pointer interface counts as tappable, besides the
            // standard buttons, toggles and input fields.
            foreach (var c in go.GetComponents<Component>())
                if (c is Button || c is Toggle || c is InputField || c is TMP_InputField || c is IPointerDownHandler || c is IPointerUpHandler ||
                    c is IPointerClickHandler || c is IPointerEnterHandler || c is IPointerExitHandler)
                    return true;
            return false;
        }

        static string OwnText(GameObject go)
        {
            string s = null;
            foreach (var c in go.GetComponents<Component>())
            {
                // Input field text counts whatever its colour. Label text counts only if the label
                // is enabled and not fully transparent.
                if (c is TMP_InputField tf) s = tf.text;
                else if (c is InputField f) s = f.text;
                else if (c is TMP_Text tt) { if (tt.enabled && tt.color.a > 0) s = tt.text; }
                else if (c is Text ut) { if (ut.enabled && ut.color.a > 0) s = ut.text; }
                // The first non-empty text in component order wins. Line breaks become " / " to
                // keep each entry on one line.
                if (!string.IsNullOrEmpty(s)) return s.Replace("\r", "").Replace("\n", " / ").Trim();
            }
            return null;
        }

        // The visible texts under a tappable object (not those of nested tappables); single letters join without spaces.
        static string JoinedText(Transform t)
        {
            var parts = new List<string>();
            Collect(t, 1f, parts);
            if (parts.Count == 0) return "";
            // Letters "W", "O", "R", "D" give "WORD", while "Play" and "3" give "Play 3".
            return string.Join(parts.All(p => p.Length == 1) ? "" : " ", parts);
        }

        static void Collect(Transform t, float alpha, List<string> parts)
        {
            for (int i = 0; i < t.childCount; i++)
            {
                var c = t.GetChild(i);
                var go = c.gameObject;
                // Inactive children, nested tappables with their whole subtrees, and zero-alpha
                // subtrees add nothing.
                if (!go.activeInHierarchy || IsTappable(go)) continue;
                var cg = go.GetComponent<CanvasGroup>();
                // Alpha is carried down like in Walk, so a fully faded group hides the texts below
                // it.
                float a = cg != null && cg.enabled ? alpha * cg.alpha : alpha;
                if (a <= 0) continue;
                var s = OwnText(go);
                if (!string.IsNullOrEmpty(s)) parts.Add(s);
                Collect(c, a, parts);
            }
        }

        // A TARGET: an object's name or the text it shows, preferring visible tappable objects, then the
        // least nested; "PARENT/TARGET" narrows to objects under PARENT, "TARGET#N" takes the Nth match.
        public GameObject Find(string target, GameObject exclude = null)
        {
            // The listing is rebuilt on each call, so matching always uses the current screen.
            Listing(out var entries);
            int nth = 1;
            int hash = target.LastIndexOf('#');
            // "Level#2" takes the second match. A target that starts with '#' or has a
            // non-positive or unparsable suffix is matched literally.
            if (hash > 0 && int.TryParse(target.Substring(hash + 1), out var n) && n > 0) { nth = n; target = target.Substring(0, hash); }
            // Each path part is squashed, so "start level" matches "StartLevel", but hyphens still
            // count.
            var path = target.Split('/').Select(Squash).ToArray();
            // An object matches by name, or by its text, but text counts only when the object is
            // printed.
            bool Is(Entry e, string want) => Squash(e.Go.name) == want || (e.Printed && e.Text != null && Squash(e.Text) == want);
            var byGo = new Dictionary<GameObject, Entry>();
            foreach (var e in entries) byGo[e.Go] = e;
            bool Under(Entry e)
            {
                // The parts before the last are matched against ancestors from nearest upward, in
                // order but not necessarily direct parents. "Nodes/Level-3" only needs some
                // ancestor called Nodes. Ancestors without entries are skipped.
                int k = path.Length - 2;
                for (var t = e.Go.transform.parent; t != null && k >= 0; t = t.parent)
                    if (byGo.TryGetValue(t.gameObject, out var pe) && Is(pe, path[k])) k--;
                return k < 0;
            }
            // Ranks run from visible tappable (0), visible printed (1) and other visible (2) to
            // hidden tappable (3) and the rest (4).
            int Rank(Entry e) => e.Visible && e.Tappable ? 0 : e.Visible && e.Printed ? 1 : e.Visible ? 2 : e.Tappable ? 3 : 4;
            // Ties are broken by lower depth, then by order in the listing.
            var hits = entries.Select((e, i) => (e, i))
                .Where(x => x.e.Go != exclude && Is(x.e, path[path.Length - 1]) && Under(x.e))
                .OrderBy(x => Rank(x.e)).ThenBy(x => x.e.Depth).ThenBy(x => x.i).ToList();
            // Returns null when there are fewer matches than the requested N.
            return hits.Count >= nth ? hits[nth - 1].e.Go : null;
        }

        /// <summary>
        /// Removes all whitespace and lowercases, so matching ignores spacing and case.
        /// </summary>
        static string Squash(string s) => new string(s.Where(c => !char.IsWhiteSpace(c)).ToArray()).ToLowerInvariant();

        // ---- parsing ----

        static bool Num(string s, out double v) => double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v);

        static List<string> Split(string line)
        {
            var list = new List<string>();
            var cur = new StringBuilder();
            bool quoted = false, any = false;
            // `tap "Start Level"` splits into tap and Start Level. Quote marks are dropped, not
            // kept.
            foreach (char c in line.Trim())
            {
                // Marking a quote as content makes an empty pair "" still yield an empty argument.
                if (c == '"') { quoted = !quoted; any = true; continue; }
                if (char.IsWhiteSpace(c) && !quoted)
                {
                    // Runs of whitespace outside quotes end the current word once, so repeated
                    // spaces give no empty arguments.
                    if (any) { list.Add(cur.ToString()); cur.Clear(); any = false; }
                    continue;
                }
                cur.Append(c); any = true;
            }
            if (any) list.Add(cur.ToString());
            return list;
        }

        // The rest of the line after the first n words (quotes around it removed).
        static string RestAfter(string line, int n)
        {
            var s = line.Trim();
            for (int i = 0; i < n && s.Length > 0; i++)
            {
                // A word that starts with a quote is skipped up to its closing quote. An unclosed
                // quote leaves nothing.
                if (s[0] == '"') { int q = s.IndexOf('"', 1); s = q < 0 ? "" : s.Substring(q + 1); }
                else { int sp = s.IndexOfAny(new[] { ' ', '\t' }); s = sp < 0 ? "" : s.Substring(sp); }
                s = s.TrimStart();
            }
            // Only one pair of quotes around the whole remaining text is removed.
            if (s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"') s = s.Substring(1, s.Length - 2);
            return s;
        }
    }
}
