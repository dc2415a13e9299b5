/*
 * In sandbox builds only, opens the debug menu when the first touch is held for more than six
 * seconds inside a 100-pixel square at the screen's top-left corner. mouseDownTime holds the press
 * start, with -1 meaning no press is tracked. The first opening in the component's lifetime is
 * recorded in analytics. Update polls the touch path each frame.
 */
using UnityEngine;
using evil.analytics;
using evil.words.ui;

namespace evil.words
{
    /// <summary>
    /// Enables access to debug features needed for development.
    /// </summary>
    public class DebugManager : MonoBehaviour
    {
        /// <summary>
        /// Hold time in seconds needed to open the menu.
        /// </summary>
        private const float TriggerDuration = 6.0f;

        float mouseDownTime;
        bool hasShown;

        /// <summary>
        /// Outside sandbox builds the component removes itself, so Update never runs.
        /// </summary>
        void Awake()
        {
            if (!EvilPlatform.isSandbox)
            {
                Destroy(this);
                return;
            }
        }

        /// <summary>
        /// Unity screen coordinates start at the bottom-left, so y above height minus 100 is the
        /// top strip. On a 1920-pixel-high screen, (50, 1850) qualifies.
        /// </summary>
        bool IsOnScreenTopLeft(float x, float y)
        {
            return (x < 100 && y > Screen.height - 100);
        }

        /// <summary>
        /// Leaving the corner, or the menu already being open, resets the timer, so the hold must
        /// start again. Resetting to -1 after opening stops the menu from reopening on the same
        /// hold. Example: a press at 10.0 s opens the menu on the first frame after 16.0 s.
        /// </summary>
        void CheckDeveloperScreenTrigger(float x, float y)
        {
            if (IsOnScreenTopLeft(x, y) 
                && !DialogManager.Instance.IsOpen(DialogId.DEBUG_MENU))
            {
                if (Time.time - mouseDownTime > TriggerDuration)
                {
                    DialogManager.Instance.ShowDialog(DialogId.DEBUG_MENU, OverlayId.DEFAULT);

                    if (!hasShown)
                    {
                        hasShown = true;
                        AnalyticsManager.Instance.UpdateUserData("god_menu_opened", true);
                    }

                    mouseDownTime = -1f;
                }
            }
            else
            {
                mouseDownTime = -1f;
            }
        }

        void Update()
        {
            CheckTouchTrigger();
        }

        void CheckMouseTrigger()
        {
            if (Input.GetMouseButtonDown(0))
            {
                if (IsOnScreenTopLeft(Input.mousePosition.x, Input.mousePosition.y))
                {
                    mouseDownTime = Time.time;
                }
            }

            // Invoke a timer event if the user is holding down the mouse button
            if (mouseDownTime != -1 && Input.GetMouseButton(0))
            {
                CheckDeveloperScreenTrigger(Input.mousePosition.x, Input.mousePosition.y);
            }
            else if (Input.GetKeyUp(KeyCode.F1))
            {
                DialogManager.Instance.ShowDialog(DialogId.DEBUG_MENU, OverlayId.DEFAULT);
            }
        }

        /// <summary>
        /// A Began touch inside the corner starts timing. Later phases keep checking the hold until
        /// the touch ends or is canceled, which stops tracking.
        /// </summary>
        void CheckTouchTrigger()
        {
            if (Input.touchCount > 0)
            {
                Touch touch = Input.GetTouch(0);
                if (touch.phase == TouchPhase.Began)
                {
                    if (IsOnScreenTopLeft(touch.position.x, touch.position.y))
                    {
                        mouseDownTime = Time.time;
                    }
                }
                else if (mouseDownTime != -1)
                {                    
                    if (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled)
                    {
                        CheckDeveloperScreenTrigger(touch.position.x, touch.position.y);
                    }
                    else
                    {
                        mouseDownTime = -1;
                    }
                }
            }
        }
    }
}
