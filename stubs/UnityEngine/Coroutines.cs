// Stand-in for the engine's coroutines and yield instructions (UnityEngine): Coroutine, WaitFor*, CustomYieldInstruction, AsyncOperation, WWW.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public sealed class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame { }
    public sealed class WaitForFixedUpdate { }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float waitTime;
        float until = -1f;
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (until < 0f) until = Time.realtimeSinceStartup + waitTime;
                bool wait = Time.realtimeSinceStartup < until;
                if (!wait) until = -1f;
                return wait;
            }
        }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal bool done;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        enum Wait { Frame, Seconds, EndOfFrame, Fixed, Custom, Routine, Async }
        Wait wait;
        int frame, frameYieldPhase;
        float deadline;
        object waitOn;
        readonly List<Coroutine> waiters = new List<Coroutine>();

        internal Coroutine(MonoBehaviour owner, IEnumerator root) { this.owner = owner; this.root = root; stack.Push(root); }

        internal void Stop() { done = true; stack.Clear(); }

        // A finished coroutine resumes the ones waiting on it at once, as the engine does.
        void Finish()
        {
            done = true;
            foreach (var w in waiters.ToArray())
                if (!w.done && w.waitOn == this && !w.owner.destroyed && w.owner.gameObject.activeInHierarchy) w.Resume();
            waiters.Clear();
        }

        internal bool ReadyIn(int phase)
        {
            if (owner.destroyed || !owner.gameObject.activeInHierarchy) { Stop(); return false; }
            switch (wait)
            {
                case Wait.Fixed: return phase == 1 && Time.frameCount > frame;
                case Wait.EndOfFrame: return phase == 3 && (Time.frameCount > frame || frameYieldPhase != 3);
                case Wait.Frame: return phase == 2 && Time.frameCount > frame;
                case Wait.Seconds: return phase == 2 && Time.frameCount > frame && Time.time >= deadline;
                default: return phase == 2 && Satisfied();
            }
        }

        bool Satisfied()
        {
            switch (wait)
            {
                case Wait.Custom:
                    try { return !((CustomYieldInstruction)waitOn).keepWaiting; }
                    catch (Exception e) { Debug.LogException(e); Stop(); return false; }
                case Wait.Routine: return ((Coroutine)waitOn).done;
                case Wait.Async: return ((AsyncOperation)waitOn).isDone;
                default: return false;
            }
        }

        internal void Resume()
        {
            while (!done)
            {
                var top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (done) return;
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Finish(); return; }
                    continue;
                }
                object y = top.Current;
                frame = Time.frameCount;
                frameYieldPhase = Engine.phase;
                waitOn = y;
                switch (y)
                {
                    case IEnumerator e: stack.Push(e); continue;
                    case WaitForSeconds ws: wait = Wait.Seconds; deadline = Time.time + ws.seconds; return;
                    case WaitForEndOfFrame _: wait = Wait.EndOfFrame; return;
                    case WaitForFixedUpdate _: wait = Wait.Fixed; return;
                    case CustomYieldInstruction _: wait = Wait.Custom; break;
                    case Coroutine other: wait = Wait.Routine; if (!other.done) { other.waiters.Add(this); return; } break;
                    case AsyncOperation _: wait = Wait.Async; break;
                    default: wait = Wait.Frame; return;
                }
                if (!Satisfied()) return;
            }
        }
    }

    public class AsyncOperation
    {
        internal string scene;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;

        /// <summary>
        /// Loading is stepped per call rather than by real work. The first call sets progress to
        /// 0.9, and a later call with allowSceneActivation true builds the scene at once. So
        /// progress only ever reads 0, 0.9 or 1, unlike Unity's gradual load.
        /// </summary>
        internal void Tick()
        {
            if (isDone) return;
            if (progress < 0.9f) { progress = 0.9f; return; }
            if (!allowSceneActivation) return;
            if (Engine.pendingLoad == this) Engine.pendingLoad = null;
            Engine.LoadScene(scene);
            progress = 1f;
            isDone = true;
        }
    }

    // Reads a local file path or file:// URL at once.
    public class WWW : CustomYieldInstruction
    {
        public string text { get; }
        public string error { get; }
        public override bool keepWaiting => false;

        /// <summary>
        /// Only local files are read, and synchronously. Any other URL, such as http, is treated as
        /// a file path and normally ends in an error, whereas Unity's WWW downloads network URLs in
        /// the background.
        /// </summary>
        public WWW(string url)
        {
            string path = url;
            if (path.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                path = path.Substring(7);
                if (path.Length > 2 && path[0] == '/' && path[2] == ':') path = path.Substring(1);
            }
            try { text = System.Text.Encoding.UTF8.GetString(File.ReadAllBytes(path)); if (text.Length > 0 && text[0] == '\uFEFF') text = text.Substring(1); }
            catch (Exception e) { error = e is FileNotFoundException || e is DirectoryNotFoundException ? "404 Not Found" : e.Message; text = ""; }
        }
    }
}
