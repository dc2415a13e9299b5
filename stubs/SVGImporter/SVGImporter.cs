// Stand-in for SVG Importer (SVGImporter): vector assets made of layers of filled shapes, the components that show them and the modifiers they hand the layers to when they draw; art is blank.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SVGImporter
{
    public struct SVGFill { public Color color; }

    public struct SVGShape { public SVGFill fill; }

    public struct SVGLayer
    {
        public string name;
        public SVGShape[] shapes;
    }

    [Serializable]
    public class SVGLayerSelection
    {
        [SerializeField] List<int> layers = new List<int>();
        public bool Contains(int index) => layers.Contains(index);
        // Stand-in only: the host selects layers by index.
        public void Add(int index) => layers.Add(index);
    }

    public class SVGAsset : ScriptableObject
    {
        // Stand-in only: the host sets the size and the layers (default: 100 x 100, no layers).
        public Bounds bounds { get; set; } = new Bounds(Vector3.zero, new Vector3(100f, 100f, 0f));
        public SVGLayer[] layers = new SVGLayer[0];
    }

    public abstract class SVGModifier : MonoBehaviour
    {
        public bool useSelection;
        public SVGLayerSelection layerSelection = new SVGLayerSelection();

        protected abstract void PrepareForRendering(SVGLayer[] layers, SVGAsset svgAsset, bool force);

        // A draw of asset by owner: a copy of its layers, handed to each enabled modifier on owner's object.
        internal static SVGLayer[] Draw(Component owner, SVGAsset asset, bool force)
        {
            if (asset == null) return null;
            var layers = new SVGLayer[asset.layers == null ? 0 : asset.layers.Length];
            for (int i = 0; i < layers.Length; i++)
            {
                layers[i] = asset.layers[i];
                if (layers[i].shapes != null) layers[i].shapes = (SVGShape[])layers[i].shapes.Clone();
            }
            foreach (var m in owner.GetComponents<SVGModifier>())
                if (m.enabled) m.PrepareForRendering(layers, asset, force);
            return layers;
        }
    }

    public class SVGImage : MaskableGraphic
    {
        [SerializeField] SVGAsset m_VectorGraphics;
        [NonSerialized] bool dirty = true;
        // Stand-in only: the layers as last drawn (after the modifiers).
        [NonSerialized] public SVGLayer[] drawnLayers;

        public SVGAsset vectorGraphics { get => m_VectorGraphics; set { m_VectorGraphics = value; dirty = true; } }

        public override void SetVerticesDirty() => dirty = true;

        void LateUpdate()
        {
            bool force = dirty;
            dirty = false;
            drawnLayers = SVGModifier.Draw(this, m_VectorGraphics, force);
        }
    }

    public class SVGRenderer : MonoBehaviour
    {
        [SerializeField] SVGAsset m_VectorGraphics;
        [NonSerialized] bool dirty = true;
        // Stand-in only: the layers as last drawn (after the modifiers).
        [NonSerialized] public SVGLayer[] drawnLayers;

        public SVGAsset vectorGraphics { get => m_VectorGraphics; set { m_VectorGraphics = value; dirty = true; } }

        void LateUpdate()
        {
            bool force = dirty;
            dirty = false;
            drawnLayers = SVGModifier.Draw(this, m_VectorGraphics, force);
        }
    }

    public class SVGFrameAnimator : MonoBehaviour
    {
        public SVGAsset[] frames = new SVGAsset[0];
        public float frameIndex;

        // Shows frames[frameIndex] on the object's SVGImage or SVGRenderer (when frames are given).
        void LateUpdate()
        {
            if (frames == null || frames.Length == 0) return;
            var frame = frames[Mathf.Clamp((int)frameIndex, 0, frames.Length - 1)];
            var image = GetComponent<SVGImage>();
            if (image != null && image.vectorGraphics != frame) image.vectorGraphics = frame;
            var renderer = GetComponent<SVGRenderer>();
            if (renderer != null && renderer.vectorGraphics != frame) renderer.vectorGraphics = frame;
        }
    }
}
