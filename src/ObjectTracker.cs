/*
 * Each frame, moves a UI element a weighted part of the way toward where a target appears on
 * screen, staying within fixed limits. Update projects the target through the camera into the
 * parent's local space, scales the offset from the start position by Weight, clamps the result and
 * steps toward it at Speed units per second.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class ObjectTracker : MonoBehaviour {

    public RectTransform Target;
    public Camera Camera;
    public Vector2 MinLimit = -Vector2.one;
    public Vector2 MaxLimit = Vector2.one;
    [Tooltip("This will determine how far will this tracker go towards target")]
    public float Weight = 1f;
    [Tooltip("Movement speed")]
    public float Speed = 1f;

    private RectTransform myTransf;
    private Vector2 startPosition;

    // Use this for initialization
    void Start() {
        myTransf = GetComponent<RectTransform>();
        startPosition = myTransf.anchoredPosition;
    }

    // Update is called once per frame
    void Update() {
        if (Camera == null || Target == null) return;

        var parent = (RectTransform)myTransf.parent;
        var targetPositionScreenPoint = RectTransformUtility.WorldToScreenPoint(Camera, Target.position);
        Vector2 pos;

        RectTransformUtility.ScreenPointToLocalPointInRectangle(parent, targetPositionScreenPoint, Camera, out pos);

        // Example: start (0,0), target at local (10,0), Weight 0.2 gives (2,0); clamping to the
        // default MaxLimit.x of 1 gives (1,0). The clamp applies to the absolute position, not to
        // the offset.
        var dir = pos - startPosition;
        pos = startPosition + (dir.normalized * (dir.magnitude * Weight));
        pos.x = Mathf.Clamp(pos.x, MinLimit.x, MaxLimit.x);
        pos.y = Mathf.Clamp(pos.y, MinLimit.y, MaxLimit.y);

        myTransf.anchoredPosition = Vector2.MoveTowards(myTransf.anchoredPosition, pos, Speed * Time.deltaTime);
    }
}
