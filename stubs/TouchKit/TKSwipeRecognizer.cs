// Stand-in for TouchKit's swipe recognizer (TKSwipeRecognizer): a swipe read from the engine's touch input.
using UnityEngine;

public class TKSwipeRecognizer
{
    public Vector2 startPoint;
    public Vector2 endPoint;
    // Stand-in only: screen pixels a touch must travel to count as a swipe.
    public float minimumDistance = 50f;

    bool tracking;
    Vector2 last;

    // Stand-in only: call once a frame; true on the frame a touch that travelled far enough ends.
    internal bool Track()
    {
        if (Input.touchCount > 0)
        {
            var touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Began)
            {
                tracking = true;
                last = touch.position;
                startPoint = touch.position;
                return false;
            }
            if (!tracking) return false;
            last = touch.position;
            if (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled) return false;
            tracking = false;
            return touch.phase == TouchPhase.Ended && Finish();
        }
        if (!tracking) return false;
        tracking = false;
        return Finish();
    }

    bool Finish()
    {
        endPoint = last;
        return (endPoint - startPoint).magnitude >= minimumDistance;
    }
}
