// Stand-in for the engine's Transform, RectTransform and RectTransformUtility (UnityEngine).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentT;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        [NonSerialized] internal Vector3 lpos;
        [NonSerialized] internal Quaternion lrot = Quaternion.identity;
        [NonSerialized] internal Vector3 lscale = Vector3.one;

        internal Transform() { }

        public Transform parent { get => parentT; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (t.parentT != null) t = t.parentT; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// A transform without a parent gives 0 here, while Unity gives its index among the scene's
        /// root objects.
        /// </summary>
        public int GetSiblingIndex() => parentT != null ? parentT.children.IndexOf(this) : 0;
        public void SetSiblingIndex(int index)
        {
            if (parentT == null) return;
            var l = parentT.children; l.Remove(this);
            l.Insert(Math.Max(0, Math.Min(index, l.Count)), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        internal bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.parentT) if (t == p) return true; return false; }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, null) || p.destroyed) p = null;
            if (p == parentT || destroyed) return;
            if (p != null && p.IsChildOf(this)) return;
            Vector3 wp = position; Quaternion wr = rotation; Vector3 ws = lossyScale;
            bool was = go.activeInHierarchy;
            bool keepDdol = parentT != null && root.go.ddol;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            if (p == null) go.ddol = keepDdol;
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                Vector3 ps = p != null ? p.lossyScale : Vector3.one;
                lscale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            Engine.ActiveChanged(go, was);
        }
        static float Div(float a, float b) => b == 0f ? 0f : a / b;

        public Vector3 localPosition { get => lpos; set => lpos = value; }
        public Quaternion localRotation { get => lrot; set => lrot = value; }
        public Vector3 localScale { get => lscale; set => lscale = value; }
        public Vector3 localEulerAngles => lrot.eulerAngles;
        public Quaternion rotation
        {
            get => parentT != null ? parentT.rotation * lrot : lrot;
            set => lrot = parentT != null ? Quaternion.Inverse(parentT.rotation) * value : value;
        }
        internal Vector3 lossyScale => parentT != null ? Vector3.Scale(parentT.lossyScale, lscale) : lscale;
        public Vector3 position
        {
            get => parentT != null ? parentT.TransformPoint(lpos) : lpos;
            set => lpos = parentT != null ? parentT.InverseTransformPoint(value) : value;
        }
        Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        internal Vector3 InverseTransformPoint(Vector3 w)
        {
            Vector3 s = lossyScale, v = Quaternion.Inverse(rotation) * (w - position);
            return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
        }

        public IEnumerator GetEnumerator() { for (int i = 0; i < children.Count; i++) yield return children[i]; }

        // Replaces this plain Transform by a RectTransform in place (as the engine does when a UI component is added).
        internal void ToRect()
        {
            var rt = new RectTransform { lpos = lpos, lrot = lrot, lscale = lscale, go = go, parentT = parentT };
            if (parentT != null) parentT.children[parentT.children.IndexOf(this)] = rt;
            foreach (var c in children) { c.parentT = rt; rt.children.Add(c); }
            children.Clear();
            go.comps[go.comps.IndexOf(this)] = rt;
            go.tr = rt;
            destroyed = true;
        }
    }

    public sealed class RectTransform : Transform
    {
        [NonSerialized] internal Vector2 aMin = new Vector2(0.5f, 0.5f), aMax = new Vector2(0.5f, 0.5f), piv = new Vector2(0.5f, 0.5f), size = new Vector2(100f, 100f);

        public Vector2 anchorMin { get => aMin; set => aMin = value; }
        public Vector2 anchorMax { get => aMax; set => aMax = value; }
        public Vector2 pivot { get => piv; set => piv = value; }
        public Vector2 sizeDelta { get => size; set => SetSize(value); }
        public Vector2 anchoredPosition { get => new Vector2(lpos.x, lpos.y); set => lpos = new Vector3(value.x, value.y, lpos.z); }
        public Vector3 anchoredPosition3D { get => lpos; set => lpos = value; }
        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2Scale(size, piv);
            set
            {
                Vector2 off = value - offsetMin;
                anchoredPosition += Vector2Scale(off, Vector2.one - piv);
                SetSize(size - off);
            }
        }
        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2Scale(size, Vector2.one - piv);
            set
            {
                Vector2 off = value - offsetMax;
                anchoredPosition += Vector2Scale(off, piv);
                SetSize(size + off);
            }
        }
        public Rect rect
        {
            get
            {
                if (!(parentT is RectTransform) && go != null && go.GetComponent<Canvas>() != null)
                    return new Rect(-piv.x * Screen.width, -piv.y * Screen.height, Screen.width, Screen.height);
                Vector2 ps = parentT is RectTransform prt ? prt.rect.size : new Vector2(Screen.width, Screen.height);
                float w = size.x + (aMax.x - aMin.x) * ps.x, h = size.y + (aMax.y - aMin.y) * ps.y;
                return new Rect(-piv.x * w, -piv.y * h, w, h);
            }
        }
        static Vector2 Vector2Scale(Vector2 a, Vector2 b) => new Vector2(a.x * b.x, a.y * b.y);

        void SetSize(Vector2 v)
        {
            if (v == size) { size = v; return; }
            size = v;
            if (go != null && go.activeInHierarchy) Messages.Send(go, "OnRectTransformDimensionsChange", null, onlyEnabled: true);
        }
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);
        /// <summary>
        /// This stub always returns true. Unity returns false when the ray from the screen point
        /// misses the rectangle's plane.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 w = cam == null ? (Vector3)screenPoint : cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0f));
            localPoint = rect.InverseTransformPoint(w);
            return true;
        }
    }
}
