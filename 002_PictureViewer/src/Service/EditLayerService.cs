using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PictureViewer.Controls;

namespace PictureViewer.Service
{
    /// <summary>
    /// Holds the edit page's layers, which lie over the image at its pixel size, and renders them
    /// for compositing into the image.
    /// </summary>
    public class EditLayerService
    {
        private static readonly Lazy<EditLayerService> instance = new Lazy<EditLayerService>(() => new EditLayerService());

        public static EditLayerService Instance => instance.Value;

        public EditTextCanvas TextLayer { get; set; }

        public InkCanvas DrawLayer { get; set; }

        public ScreenshotControlPanel CropLayer { get; set; }

        public BitmapSource TextLayerImageSource()
        {
            return RenderLayer(TextLayer);
        }

        public BitmapSource DrawLayerImageSource()
        {
            return RenderLayer(DrawLayer);
        }

        /// <summary>
        /// Lets go of the layers, so a closed edit page can be collected.
        /// </summary>
        public void ClearForGC()
        {
            TextLayer = null;
            DrawLayer = null;
            CropLayer = null;
        }

        /// <summary>
        /// Renders the layer's own area, from its top-left corner, into a 96 DPI bitmap of its size,
        /// which is the image's pixel size; zooming the viewer does not change it.
        /// </summary>
        private static BitmapSource RenderLayer(FrameworkElement layer)
        {
            int width = (int)Math.Round(layer.ActualWidth);
            int height = (int)Math.Round(layer.ActualHeight);
            var brush = new VisualBrush(layer)
            {
                Viewbox = new Rect(0, 0, width, height),
                ViewboxUnits = BrushMappingMode.Absolute,
                Stretch = Stretch.Fill,
            };
            var visual = new DrawingVisual();
            using (var context = visual.RenderOpen())
            {
                context.DrawRectangle(brush, null, new Rect(0, 0, width, height));
            }
            var bitmap = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            bitmap.Freeze();
            return bitmap;
        }
    }
}
