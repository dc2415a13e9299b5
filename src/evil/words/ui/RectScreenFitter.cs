/*
 * Sizes its RectTransform to the main orthographic camera's view, once, in Start.
 */
namespace evil.words.ui
{
    using UnityEngine;

    [RequireComponent(typeof(RectTransform))]
    public class RectScreenFitter : MonoBehaviour
    {
        public RectTransform rectTransform;

        private void Start()
        {
            CheckAndRefresh();
        }

        private void CheckAndRefresh()
        {
            float height = Camera.main.orthographicSize * 2.0f;
            // Example: an orthographic size of 5 on a 1920 by 1080 screen gives a height of 10 and
            // a width of 10 / 1080 × 1920 ≈ 17.78.
            float width = height / Screen.height * Screen.width;

            rectTransform.sizeDelta = new Vector2(width, height);
        }
    }
}
