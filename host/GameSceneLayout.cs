// Host: stands in for game-scene's horizontal layout groups (the engine stand-in has no layout pass): each frame it
// lays its active children out in rows (left-aligned or centred, wrapping at MaxWidth) and can size itself to them.
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    public class RowLayout : MonoBehaviour
    {
        public float Spacing, Padding, MaxWidth;
        public bool LeftAligned, FitToContent;
        public Transform Ignore;

        /// <summary>
        /// The layout is recomputed every frame in LateUpdate, after Update has run. Children
        /// added, hidden or resized show up in their new place on the next frame.
        /// </summary>
        void LateUpdate()
        {
            var rows = new List<List<RectTransform>>();
            var row = new List<RectTransform>();
            float width = 0, rowHeight = 0;
            foreach (Transform child in transform)
            {
                var r = child as RectTransform;
                // Non-rect children, inactive children and the Ignore child take no part in rows,
                // width or height.
                if (r == null || !child.gameObject.activeSelf || child == Ignore) continue;
                float w = r.sizeDelta.x;
                // A new row starts only when the current one is non-empty and adding the child
                // would pass MaxWidth. For example, widths 100, 100, 100 with spacing 20 and
                // MaxWidth 250 give 100, then 220, then 340 > 250, so the rows are [100, 100] and
                // [100].
                if (MaxWidth > 0 && row.Count > 0 && width + Spacing + w > MaxWidth)
                {
                    rows.Add(row);
                    row = new List<RectTransform>();
                    width = 0;
                }
                width += (row.Count > 0 ? Spacing : 0) + w;
                // rowHeight is the tallest child across all rows, and every row uses that one
                // height.
                rowHeight = Mathf.Max(rowHeight, r.sizeDelta.y);
                row.Add(r);
            }
            if (row.Count > 0) rows.Add(row);
            if (rows.Count == 0) return;

            var self = (RectTransform)transform;
            // The first row starts half the stack's extra height above centre, which centres the
            // stack vertically. With 2 rows of height 100 and spacing 20, y runs 60 then -60.
            float y = (rows.Count - 1) * (rowHeight + Spacing) / 2, widest = 0;
            foreach (var line in rows)
            {
                float lineWidth = -Spacing;
                foreach (var r in line) lineWidth += r.sizeDelta.x + Spacing;
                widest = Mathf.Max(widest, lineWidth);
                // A centred row of width 220 starts at x -110, giving centres -60 and 60. A
                // left-aligned row starts Padding in from the parent's left edge.
                float x = LeftAligned ? Padding - self.sizeDelta.x / 2 : -lineWidth / 2;
                foreach (var r in line)
                {
                    r.anchoredPosition = new Vector2(x + r.sizeDelta.x / 2, y);
                    x += r.sizeDelta.x + Spacing;
                }
                y -= rowHeight + Spacing;
            }
            // For the example above, FitToContent sets the size to 220 wide by 100*2 + 20 = 220
            // high. With no rows the method returns earlier and the size is left as it was.
            if (FitToContent) self.sizeDelta = new Vector2(widest, rowHeight * rows.Count + Spacing * (rows.Count - 1));
        }

        public static RowLayout Add(GameObject go, float spacing = 0, bool fit = true, float maxWidth = 0, bool left = false, float padding = 0)
        {
            var l = go.AddComponent<RowLayout>();
            l.Spacing = spacing;
            l.FitToContent = fit;
            l.MaxWidth = maxWidth;
            l.LeftAligned = left;
            l.Padding = padding;
            return l;
        }
    }
}
