/*
 * Code-behind for the image display view; it does nothing beyond loading the XAML-defined layout.
 */
using PictureViewer.Controls;
using System.Windows.Controls;

namespace PictureViewer.View
{
    /// <summary>
    /// DisplayImageView.xaml 的交互逻辑
    /// </summary>
    public partial class DisplayImageView : UserControl
    {
        public DisplayImageView()
        {
            InitializeComponent();
        }
    }
}
