/*
 * Button callback that opens the popup menu dialog over the default overlay.
 */
namespace evil.words.ui
{
    using UnityEngine;

    public class MenuButton : MonoBehaviour
    {
        public MenuButton() { }

        public void OpenMenu()
        {
            DialogManager.Instance.ShowDialog(DialogId.POPUP_MENU, OverlayId.DEFAULT, null);
        }
    }
}
