using System.Windows.Controls;

namespace PictureViewer.View
{
    /// <summary>
    /// The store purchase dialog; its BuyVipViewModel is set in the markup.
    /// </summary>
    public partial class BuyVipView : UserControl
    {
        public BuyVipView()
        {
            InitializeComponent();
        }
    }
}
