// Small builder helpers the scene builders share (host).
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class Build
    {
        /// <summary>
        /// The object is parented with worldPositionStays false before its rect is set. This keeps
        /// x and y as offsets from the parent's anchor point and w and h as the box size. A null
        /// parent leaves the object at scene root.
        /// </summary>
        public static GameObject Ui(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 100)
        {
            var go = new GameObject(name, typeof(RectTransform));
            var rt = (RectTransform)go.transform;
            if (parent != null) rt.SetParent(parent, false);
            rt.anchoredPosition = new Vector2(x, y);
            rt.sizeDelta = new Vector2(w, h);
            return go;
        }

        /// <summary>
        /// This is the non-UI twin of Ui: the object keeps a plain Transform, and x and y become
        /// its local position with z always 0.
        /// </summary>
        public static GameObject Obj(string name, Transform parent, float x = 0, float y = 0)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.localPosition = new Vector3(x, y, 0);
            return go;
        }

        public static TextMeshProUGUI Label(string name, Transform parent, string text, float x = 0, float y = 0)
        {
            // Every label starts as a 400 by 80 box; Pools.Text resizes it afterwards.
            var t = Ui(name, parent, x, y, 400, 80).AddComponent<TextMeshProUGUI>();
            t.text = text;
            return t;
        }

        /// <summary>
        /// The button is a 300 by 100 box at the parent's origin, and callers move it afterwards,
        /// as Pools.Btn does. The label child is named "Text", and a null label means no text child
        /// at all. onClick and args reach AddPersistentListener only when onClick is non-null, so
        /// args given alone register nothing.
        /// </summary>
        public static Button Button(string name, Transform parent, string label, Delegate onClick = null, params object[] args)
        {
            var go = Ui(name, parent, 0, 0, 300, 100);
            go.AddComponent<Image>();
            var b = go.AddComponent<Button>();
            if (label != null) Label("Text", go.transform, label);
            if (onClick != null) b.onClick.AddPersistentListener(onClick, args);
            return b;
        }

        public static GameObject Prefab(string name, bool ui = true)
        {
            var go = Engine.CreatePrefab(name);
            // A RectTransform is added only when ui is true and none is present, so Pools.Prefab
            // can cast the transform to RectTransform.
            if (ui && go.GetComponent<RectTransform>() == null) go.AddComponent<RectTransform>();
            return go;
        }

        // The scene's main camera: orthographic, 960 units up from the centre, so 1 unit is 1 pixel.
        public static Camera Camera(string name = "Main Camera")
        {
            var go = new GameObject(name);
            // The MainCamera tag is what Camera.main looks up.
            go.tag = "MainCamera";
            var cam = go.AddComponent<Camera>();
            cam.orthographic = true;
            // 960 is half the 1920-unit canvas height, so the view spans the canvas from top to
            // bottom.
            cam.orthographicSize = 960;
            return cam;
        }

        public static GameObject Canvas(string name, Transform parent = null)
        {
            // Every builder lays its UI out against this 1080 by 1920 portrait box. The
            // GraphicRaycaster is what lets buttons and toggles under it receive pointer hits.
            var go = Ui(name, parent, 0, 0, 1080, 1920);
            go.AddComponent<Canvas>();
            go.AddComponent<CanvasScaler>();
            go.AddComponent<GraphicRaycaster>();
            return go;
        }
    }
}
