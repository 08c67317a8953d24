using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace PictureViewer.Controls
{
    /// <summary>
    /// Holds the edit page's image and its layers and zooms them together, so the layers stay
    /// over the same pixels at every scale.
    /// </summary>
    public class CustomImageViewer : ContentControl
    {
        private const double MinScale = 0.1;
        private const double MaxScale = 8;
        private readonly ScaleTransform scale = new ScaleTransform(1, 1);

        public CustomImageViewer()
        {
            LayoutTransform = scale;
        }

        /// <summary>
        /// Each wheel notch up zooms in by a tenth, each notch down zooms out as much, between a
        /// tenth of the size and eight times it.
        /// </summary>
        public void MouseWheelMove(MouseWheelEventArgs e)
        {
            double factor = Math.Pow(1.1, e.Delta / (double)Mouse.MouseWheelDeltaForOneLine);
            double value = Math.Clamp(scale.ScaleX * factor, MinScale, MaxScale);
            scale.ScaleX = value;
            scale.ScaleY = value;
        }
    }
}
