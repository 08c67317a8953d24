using System.Windows.Controls;

namespace PictureViewer.Controls
{
    /// <summary>
    /// The image information dialog; its ImageFileInfoViewModel is set in the markup.
    /// </summary>
    public partial class ImageFileInfoControl : UserControl
    {
        public ImageFileInfoControl()
        {
            InitializeComponent();
        }
    }
}
