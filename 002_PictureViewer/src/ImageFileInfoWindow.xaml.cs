/*
 * Shows a small window describing one image file: its name, extension, size, pixel dimensions,
 * creation and last-write times, and full path. The constructor stores the path before
 * InitializeComponent, so it is set when the Loaded handler fills the text blocks. Clicking the
 * image opens Explorer with that file selected. Both handlers swallow any exception, so fields not
 * filled before a failure keep their design-time values.
 */
using PictureViewer.Classes;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace PictureViewer
{
    /// <summary>
    /// ImageFileInfoWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ImageFileInfoWindow : Window
    {
        public string ImageFilePath { get; set; }


        public ImageFileInfoWindow(string imageFilePath)
        {
            this.ImageFilePath = imageFilePath;
            InitializeComponent();
        }

        private void WindowClose(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }

        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var psi = new ProcessStartInfo("Explorer.exe");
                // The /select switch makes Explorer highlight the file in its folder. The path is
                // quoted so that spaces do not split it into several arguments.
                string param = "/e,/select,\"" + ImageFilePath + "\"";
                psi.Arguments = param;
                Process.Start(psi);
            }
            catch (Exception)
            {
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                FileInfo fileInfo = new FileInfo(ImageFilePath);
                this.tbImgName.Text = System.IO.Path.GetFileNameWithoutExtension(ImageFilePath);
                // Gives the extension without its dot, so "photo.jpg" yields "jpg".
                this.tbImgType.Text = System.IO.Path.GetExtension(ImageFilePath).Replace(".", "");
                this.tbImgFileSize.Text = Utils.CountSize(fileInfo.Length);
                //实例化BitmapImage对象
                BitmapImage bmp = new BitmapImage();
                bmp.BeginInit();
                // Read whole at EndInit, so the file is not kept open and locked.
                bmp.CacheOption = BitmapCacheOption.OnLoad;
                //传入图片文件
                bmp.UriSource = new Uri(ImageFilePath);
                // EndInit decodes the file. If the file is not a readable image, it throws, and
                // the dimensions, times and path are left unset.
                bmp.EndInit();
                this.tbImgSize.Text = bmp.PixelWidth + "x" + bmp.PixelHeight;
                this.tbImgCreateTime.Text = fileInfo.CreationTime.ToString("yyyy/MM/dd HH:mm:ss");
                this.tbImgEditTime.Text = fileInfo.LastWriteTime.ToString("yyyy/MM/dd HH:mm:ss");
                this.tbImgPath.Text = ImageFilePath;
            }
            catch (Exception)
            {
            }
        }
    }
}
