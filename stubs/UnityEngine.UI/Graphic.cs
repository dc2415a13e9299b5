// Stand-in for uGUI's Graphic, Image and Text (UnityEngine.UI): they hold colour, material, sprite and text; nothing is drawn.
using System;
using System.Collections;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    // Named only by src/TMPro/ITextElement.cs; no member is used.
    public enum CanvasUpdate { }

    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] Material m_Material;
        [NonSerialized] IEnumerator fade;
        static Material s_DefaultMaterial;

        public Color color { get => m_Color; set { m_Color = value; SetVerticesDirty(); } }

        public Material material
        {
            get
            {
                if (m_Material != null) return m_Material;
                if (s_DefaultMaterial == null) s_DefaultMaterial = new Material { name = "Default UI Material" };
                return s_DefaultMaterial;
            }
            set => m_Material = value;
        }

        public RectTransform rectTransform => transform as RectTransform;

        // Marks the graphic for a redraw; only SVGImage draws anything.
        public virtual void SetVerticesDirty() { }

        // Fades color.a to alpha over duration seconds of scaled (or unscaled) time; at once when inactive.
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            if (fade != null) StopCoroutine(fade);
            fade = null;
            if (duration <= 0f || !isActiveAndEnabled) { SetAlpha(alpha); return; }
            fade = Fade(color.a, alpha, duration, ignoreTimeScale);
            StartCoroutine(fade);
        }

        IEnumerator Fade(float from, float to, float duration, bool unscaled)
        {
            for (float t = 0f; t < duration;)
            {
                yield return null;
                t += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
                SetAlpha(Mathf.Lerp(from, to, t / duration));
            }
            fade = null;
        }

        internal void SetAlpha(float a) { var c = color; c.a = a; color = c; }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";
        public string text { get => m_Text; set => m_Text = value ?? ""; }
    }
}
