/*
 * Code-behind for the "more" view; it only loads the XAML-defined layout.
 */
using System.Windows.Controls;

namespace PictureViewer.View
{
    /// <summary>
    /// MoreView.xaml 的交互逻辑
    /// </summary>
    public partial class MoreView : UserControl
    {
        public MoreView()
        {
            InitializeComponent();
        }
    }
}
