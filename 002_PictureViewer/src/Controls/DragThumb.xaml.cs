/*
 * A Thumb that only loads its XAML and carries a DragDirection setting, which this class stores
 * but does not itself use.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace PictureViewer.Controls
{
    /// <summary>
    /// DragThumb.xaml 的交互逻辑
    /// </summary>
    public partial class DragThumb : Thumb
    {
        public DragThumb()
        {
            InitializeComponent();
        }

        public DragDirection DragDirection { get; set; }
    }
}
