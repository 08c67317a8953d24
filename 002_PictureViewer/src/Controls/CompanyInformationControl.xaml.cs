/*
 * A user control bound to a ProductService whose button clicks build a link and pass it to
 * LinkService.
 */
using System.Windows;
using System.Windows.Controls;

namespace PictureViewer.Controls
{
    /// <summary>
    /// CompanyInformationControl.xaml 的交互逻辑
    /// </summary>
    public partial class CompanyInformationControl : UserControl
    {
        public CompanyInformationControl()
        {
            InitializeComponent();
            this.DataContext = new ProductService();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button button = (sender as Button);
            var linkService = new LinkService();
            // Tag is the prefix and Content the rest. For example, Tag "A" and Content "B" give
            // "AB".
            linkService.Link($"{button.Tag}{button.Content}");
        }
    }
}
