/*
 * Code-behind for a XAML user control; the constructor only loads its markup through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace PictureViewer.Controls
{
    /// <summary>
    /// AskControl.xaml 的交互逻辑
    /// </summary>
    public partial class AskControl : UserControl
    {
        public AskControl()
        {
            InitializeComponent();
        }
    }
}
