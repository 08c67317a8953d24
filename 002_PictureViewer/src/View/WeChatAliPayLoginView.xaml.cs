/*
 * Code-behind for the WeChat/Alipay login view; it only loads the XAML-defined layout.
 */
using System.Windows.Controls;
namespace PictureViewer.View
{
    /// <summary>
    /// WeChatAliPayLoginView.xaml 的交互逻辑
    /// </summary>
    public partial class WeChatAliPayLoginView : UserControl
    {

        public WeChatAliPayLoginView()
        {
            InitializeComponent();
        }
    }
}
