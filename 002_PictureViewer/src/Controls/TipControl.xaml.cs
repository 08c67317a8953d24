/*
 * Code-behind for a user control whose content comes from its XAML; the constructor only loads
 * that markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace PictureViewer.Controls
{
    /// <summary>
    /// TipControl.xaml 的交互逻辑
    /// </summary>
    public partial class TipControl : UserControl
    {
        public TipControl()
        {
            InitializeComponent();
        }


    }
}
