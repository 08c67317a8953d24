/*
 * Code-behind for the editing view. On load it gives its three canvas layers to the shared
 * EditLayerService instance. Click handlers scroll the parameter panel to fixed vertical offsets.
 * Wheel input over the grid goes to the image viewer.
 */
using PictureViewer.Controls;
using PictureViewer.Service;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PictureViewer.View
{
    /// <summary>
    /// EditView.xaml 的交互逻辑
    /// </summary>
    public partial class EditView : UserControl
    {
        public EditView()
        {
            InitializeComponent();
            // The layer properties are set each time Loaded fires, overwriting whatever the
            // service held before.
            Loaded += EditView_Loaded;
        }

        /// <summary>
        /// Jumps svEditParam to an absolute offset, not a relative one; the handlers below pass
        /// fixed values, such as 0 for color and 1000 for drawing.
        /// </summary>
        public void ToArea(double height)
        {
            svEditParam.ScrollToVerticalOffset(height);
        }

        private void EditView_Loaded(object sender, RoutedEventArgs e)
        {
            EditLayerService.Instance.TextLayer = this.cvTextLayer;
            EditLayerService.Instance.DrawLayer = this.cvDrawLayer;
            EditLayerService.Instance.CropLayer = this.cvCropLayer;
        }

        private void CropClick(object sender, MouseButtonEventArgs e)
        {
            ToArea(500);
        }

        private void TextClick(object sender, MouseButtonEventArgs e)
        {
            ToArea(800);
        }

        private void DrawClick(object sender, MouseButtonEventArgs e)
        {
            ToArea(1000);
        }

        private void ColorClick(object sender, MouseButtonEventArgs e)
        {
            ToArea(0);
        }

        private void FilterClick(object sender, MouseButtonEventArgs e)
        {
            ToArea(200);
        }

        private void Grid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            this.cimViewer.MouseWheelMove(e);
            // Handling the preview event stops the bubbling MouseWheel from reaching the scroll
            // viewer, so the wheel only drives cimViewer.
            e.Handled = true;
        }
    }
}
