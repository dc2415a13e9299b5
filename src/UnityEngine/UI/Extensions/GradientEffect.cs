/*
 * Gradient direction choices, and whether a gradient is global or local.
 */
namespace UnityEngine.UI.Extensions {
    public enum GradientDir { Vertical, Horizontal, DiagonalLeftToRight, DiagonalRightToLeft }
    public enum GradientMode { Global, Local }
}
