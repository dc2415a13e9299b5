/*
 * Caret side, with None as 0, Left as 1 and Right as 2.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum CaretPosition { None = 0, Left = 1, Right = 2 };
}
