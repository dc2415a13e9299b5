/*
 * Drives a skybox gradient by writing top and bottom colors into a per-instance copy of the skybox
 * material. Normally a coroutine keeps drifting both colors toward random muted targets. A timed
 * level's start stops that drift and sets the timed start color, StartTimerFade fades to the timed
 * end color over a given time, and the level's completion fades back to the normal pair over two
 * seconds before drifting resumes. SetTop and SetBottom keep the public fields and the material in
 * step, and the coroutines rely on those fields when they restart from the current colors.
 */
using System.Collections;
using UnityEngine;

namespace evil.words {
    public class GradientSkyboxFader : MonoBehaviour {
        /// <summary>
        /// The normal pair is where the first drift starts from and what ResetColors fades back to.
        /// </summary>
        private static Color NormalTop = new Color32(117, 86, 230, 255);
        private static Color NormalBottom = new Color32(69, 136, 237, 255);

        private static Color TimedStart = new Color32(255, 204, 000, 255);
        private static Color TimedEnd = new Color32(209, 062, 023, 255);

        private Material GradientMaterial;

        public Color TopColor;
        public Color BottomColor;

        public void Start() {
            var skybox = this.GetComponent<Skybox>();
            this.GradientMaterial = new Material(skybox.material);
            skybox.material = this.GradientMaterial;

            // The inspector colors are applied first, but AutoFadeColor starts from the normal
            // pair on its first frame.
            this.SetTop(this.TopColor);
            this.SetBottom(this.BottomColor);
            // A fade rate of 0.015 per second makes each drift step take about 67 seconds (1 /
            // 0.015).
            this.StartCoroutine(this.AutoFadeColor(0.015f));

            // The events are static, so OnDestroy must remove these handlers to keep a destroyed
            // fader from being called.
            TimedLevelManager.OnTimedLevelInit += this.OnTimedLevelInit;
            TimedLevelManager.OnTimedLevelComplete += this.OnTimedLevelComplete;
        }

        public void OnDestroy() {
            TimedLevelManager.OnTimedLevelInit -= this.OnTimedLevelInit;
            TimedLevelManager.OnTimedLevelComplete -= this.OnTimedLevelComplete;
            Destroy(this.GradientMaterial);
        }

        public void SetTop(Color newColor) {
            this.TopColor = newColor;
            this.GradientMaterial.SetColor("_TopColor", newColor);
        }

        public void SetBottom(Color newColor) {
            this.BottomColor = newColor;
            this.GradientMaterial.SetColor("_BottomColor", newColor);
        }

        private void SetTimeColors() {
            // Stops the drift and any timer fade, which would otherwise overwrite the timed colors
            // on the next frame.
            this.StopAllCoroutines();
            this.SetTop(TimedStart);
            this.SetBottom(TimedStart);
        }

        public void ResetColors() {
            this.StopAllCoroutines();
            // Fades from whatever colors are current to the normal pair in 2 s, then hands over to
            // a fresh drift.
            this.StartCoroutine(this.FadeTimerColor(2f, this.TopColor, this.BottomColor, NormalTop, NormalBottom, this.AutoFadeColor(0.015f)));
        }

        private void OnTimedLevelInit() {
            this.SetTimeColors();
        }

        private void OnTimedLevelComplete() {
            this.ResetColors();
        }

        public void StartTimerFade(float time) {
            // With no chained routine, the colors hold at the timed end color once the fade
            // finishes; other running coroutines are not stopped here.
            this.StartCoroutine(this.FadeTimerColor(time, TimedStart, TimedStart, TimedEnd, TimedEnd, null));
        }

        private IEnumerator AutoFadeColor(float fadeRate) {
            var startTop = NormalTop;
            var startBottom = NormalBottom;
            var newTop = this.GetRandomColor();
            var newBottom = this.GetRandomColor();

            var i = 0f;
            while (true) {
                i += fadeRate * Time.deltaTime;
                this.SetTop(Color.Lerp(startTop, newTop, i));
                this.SetBottom(Color.Lerp(startBottom, newBottom, i));

                // The next step starts from the colors just reached, so the drift continues
                // without a jump.
                if (i >= 1) {
                    i = 0;
                    startTop = this.TopColor;
                    startBottom = this.BottomColor;
                    newTop = this.GetRandomColor();
                    newBottom = this.GetRandomColor();
                }

                yield return null;
            }
        }

        private IEnumerator FadeTimerColor(float fadeSeconds, Color top, Color bottom, Color topEnd, Color bottomEnd, IEnumerator chainRoutine) {
            this.SetTop(top);
            this.SetBottom(bottom);

            var i = fadeSeconds;
            while (i > 0) {
                i -= Time.deltaTime;
                // For fadeSeconds 2, after 0.5 s i is 1.5 and pos is 0.25; on the last frame i can
                // go below zero, but Color.Lerp clamps pos, so the end colors are hit exactly.
                var pos = 1f - (i / fadeSeconds);
                this.SetTop(Color.Lerp(top, topEnd, pos));
                this.SetBottom(Color.Lerp(bottom, bottomEnd, pos));
                yield return null;
            }

            // Yielding an IEnumerator runs it as a nested coroutine, so the chained drift keeps
            // going under this coroutine.
            if (chainRoutine != null) yield return chainRoutine;
        }

        private Color GetRandomColor() {
            // The two hue bounds are random; saturation stays between 0.3 and 0.4 and brightness
            // between 0.7 and 0.8.
            return Random.ColorHSV(Random.value, Random.value, 0.3f, 0.4f, 0.7f, 0.8f);
        }
    }
}
