using System.Windows;
using PictureViewer.ViewModels;

namespace PictureViewer
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A file dropped anywhere on the window goes to the page shown, when that page takes drops;
        /// only the first of several files is opened.
        /// </summary>
        private void Window_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetData(DataFormats.FileDrop) is string[] files && files.Length > 0
                && PageHost.Content is FrameworkElement page && page.DataContext is IDragViewModel dragViewModel)
            {
                dragViewModel.LoadDragFile(files[0]);
            }
        }
    }
}
