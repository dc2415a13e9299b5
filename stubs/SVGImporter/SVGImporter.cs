// Stand-in for SVG Importer (SVGImporter): vector assets made of layers of filled shapes, the image that shows them and the modifiers it hands the layers to when it draws; art is blank.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SVGImporter
{
    public struct SVGFill { public Color color; }

    public struct SVGShape { public SVGFill fill; }

    public struct SVGLayer
    {
        // Not read by src/; the host names the layers it builds.
        public string name;
        public SVGShape[] shapes;
    }

    // Nothing here selects layers, so the selection is always empty.
    public class SVGLayerSelection
    {
        public bool Contains(int index) => false;
    }

    public class SVGAsset : ScriptableObject
    {
        public Bounds bounds { get; } = new Bounds(Vector3.zero, new Vector3(100f, 100f, 0f));
        // Stand-in only: the host sets the layers (default: none).
        public SVGLayer[] layers = new SVGLayer[0];
    }

    public abstract class SVGModifier : MonoBehaviour
    {
        public bool useSelection;
        public SVGLayerSelection layerSelection = new SVGLayerSelection();

        protected abstract void PrepareForRendering(SVGLayer[] layers, SVGAsset svgAsset, bool force);

        // A draw of asset by owner: a copy of its layers, handed to each enabled modifier on owner's object.
        internal static void Draw(Component owner, SVGAsset asset, bool force)
        {
            if (asset == null) return;
            var layers = new SVGLayer[asset.layers == null ? 0 : asset.layers.Length];
            for (int i = 0; i < layers.Length; i++)
            {
                layers[i] = asset.layers[i];
                if (layers[i].shapes != null) layers[i].shapes = (SVGShape[])layers[i].shapes.Clone();
            }
            foreach (var m in owner.GetComponents<SVGModifier>())
                if (m.enabled) m.PrepareForRendering(layers, asset, force);
        }
    }

    public class SVGImage : Graphic
    {
        [SerializeField] SVGAsset m_VectorGraphics;
        [NonSerialized] bool dirty = true;

        public SVGAsset vectorGraphics { get => m_VectorGraphics; set { m_VectorGraphics = value; dirty = true; } }

        public override void SetVerticesDirty() => dirty = true;

        void LateUpdate()
        {
            bool force = dirty;
            dirty = false;
            SVGModifier.Draw(this, m_VectorGraphics, force);
        }
    }

    // Only a field type in src/ (SVGLayerColors.targetRenderer); nothing creates one.
    public class SVGRenderer : MonoBehaviour { }

    public class SVGFrameAnimator : MonoBehaviour
    {
        // Stand-in only: set by the host.
        public SVGAsset[] frames = new SVGAsset[0];
        public float frameIndex;

        // Shows frames[frameIndex] on the object's SVGImage (when frames are given).
        void LateUpdate()
        {
            if (frames == null || frames.Length == 0) return;
            var frame = frames[Mathf.Clamp((int)frameIndex, 0, frames.Length - 1)];
            var image = GetComponent<SVGImage>();
            if (image != null && image.vectorGraphics != frame) image.vectorGraphics = frame;
        }
    }
}
