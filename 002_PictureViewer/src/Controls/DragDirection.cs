/*
 * Names the nine drag handles of a box, giving each handle its own bit.
 */
namespace PictureViewer.Controls
{
    /// <summary>
    /// 拖动方向
    /// </summary>
    public enum DragDirection
    {
        /// <summary>
        /// Each row of handles uses its own hex digit: top is 0x1–0x4, middle is 0x10–0x40 and
        /// bottom is 0x100–0x400.
        /// </summary>
        TopLeft = 0x1,
        TopCenter = 0x2,
        TopRight = 0x4,
        MiddleLeft = 0x10,
        MiddleCenter = 0x20,
        MiddleRight = 0x40,
        BottomLeft = 0x100,
        BottomCenter = 0x200,
        BottomRight = 0x400
    }
}
