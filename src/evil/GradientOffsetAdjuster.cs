/*
 * Gives an Image its own copy of its material, so the gradient offset and two colors can be read
 * and changed for this instance alone through properties, without touching other users of the
 * shared material.
 */
using UnityEngine;
using UnityEngine.UI;

namespace evil {
    public class GradientOffsetAdjuster : MonoBehaviour
    {
        private Material GradientMaterial;

        public void Awake() {
            var background = this.GetComponent<Image>();
            // The properties all read this copy, so they need Awake to have run first.
            this.GradientMaterial = new Material(background.material);
            background.material = this.GradientMaterial;
        }

        public void OnDestroy() {
            // The copy is owned by this component and is destroyed with it.
            Destroy(this.GradientMaterial);
        }

        public float Offset
        {
            get { return this.GradientMaterial.GetFloat("_Offset"); }
            set { this.GradientMaterial.SetFloat("_Offset", value); }
        }

        public Color ColorOne
        {
            get { return this.GradientMaterial.GetColor("_Color_One"); }
            set { this.GradientMaterial.SetColor("_Color_One", value); }
        }

        public Color ColorTwo
        {
            get { return this.GradientMaterial.GetColor("_Color_Two"); }
            set { this.GradientMaterial.SetColor("_Color_Two", value); }
        }
    }
}
