// Stand-in for Mobile Touch Camera (BitBenderGames): the camera it drives and whether a touch is dragging.
using UnityEngine;

namespace BitBenderGames
{
    public class MobileTouchCamera : MonoBehaviour
    {
        // Screen pixels a touch must move before it counts as a drag.
        const float DragStartDistance = 20f;

        Camera cam;
        bool touching;
        Vector2 touchStart;

        public Camera Cam
        {
            get
            {
                if (cam == null) cam = GetComponent<Camera>();
                return cam != null ? cam : Camera.main;
            }
        }

        public bool IsDragging { get; private set; }

        void Update()
        {
            if (Input.touchCount == 0)
            {
                touching = IsDragging = false;
                return;
            }
            var touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Began || !touching)
            {
                touching = true;
                IsDragging = false;
                touchStart = touch.position;
            }
            else if ((touch.position - touchStart).magnitude >= DragStartDistance)
                IsDragging = true;
            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) touching = IsDragging = false;
        }
    }
}
