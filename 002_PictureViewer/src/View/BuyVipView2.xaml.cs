/*
 * Code-behind for the VIP purchase view; it only loads the XAML-defined layout.
 */
using System.Windows.Controls;

namespace PictureViewer.View
{
    /// <summary>
    /// BuyVipView2.xaml 的交互逻辑
    /// </summary>
    public partial class BuyVipView2 : UserControl
    {
        public BuyVipView2()
        {
            InitializeComponent();
        }
    }
}
