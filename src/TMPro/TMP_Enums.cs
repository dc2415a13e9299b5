/*
 * Small enums for text processing: distance-transform progress, masking offset units and mask
 * types, element kind, overflow handling, render flags and vertex sort order.
 */
namespace TMPro
{
    public enum Compute_DistanceTransform_EventTypes
    {
        Processing,
        Completed
    }

    public enum MaskingOffsetMode
    {
        Percentage,
        Pixel
    }

    public enum MaskingTypes
    {
        MaskOff,
        MaskHard,
        MaskSoft
    }

    public enum TMP_TextElementType
    {
        Character,
        Sprite
    }

    public enum TextOverflowModes
    {
        Overflow,
        Ellipsis,
        Masking,
        Truncate,
        ScrollRect,
        Page
    }

    public enum TextRenderFlags
    {
        DontRender = 0x0,
        /// <summary>
        /// Render is 0xFF, with all eight low bits set, while DontRender is zero.
        /// </summary>
        Render = 0xFF
    }

    public enum VertexSortingOrder
    {
        Normal,
        Reverse,
        Depth
    }
}
