// Stand-in for TouchKit's swipe recognizer (TKSwipeRecognizer): a swipe read from the engine's touch input.
using UnityEngine;

public class TKSwipeRecognizer
{
    // Screen pixels a touch must travel to count as a swipe.
    const float MinimumDistance = 50f;

    public Vector2 startPoint;
    public Vector2 endPoint;

    bool tracking;

    // Stand-in only: call once a frame; true on the frame a touch that travelled far enough ends.
    internal bool Track()
    {
        if (Input.touchCount > 0)
        {
            var touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Began)
            {
                tracking = true;
                startPoint = endPoint = touch.position;
                return false;
            }
            if (!tracking) return false;
            endPoint = touch.position;
            if (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled) return false;
            tracking = false;
            return touch.phase == TouchPhase.Ended && Travelled();
        }
        if (!tracking) return false;
        tracking = false;
        return Travelled();
    }

    bool Travelled() { return (endPoint - startPoint).magnitude >= MinimumDistance; }
}
