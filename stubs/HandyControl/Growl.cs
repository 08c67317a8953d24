// Stand-in for HandyControl's Growl (the HandyControl package is not served here): shows the
// message in a small window over the main window that closes by itself.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace HandyControl.Controls
{
    public static class Growl
    {
        /// <summary>
        /// The token argument is ignored in this stub; in HandyControl it selects which registered
        /// Growl panel shows the message, while here every message opens its own small window.
        /// </summary>
        public static void Info(string message, string token = "")
        {
            Show(message, Brushes.SeaGreen);
        }

        public static void Error(string message, string token = "")
        {
            Show(message, Brushes.IndianRed);
        }

        private static void Show(string message, Brush background)
        {
            var window = new Window
            {
                Content = new TextBlock { Text = message, Foreground = Brushes.White, Margin = new Thickness(16, 10, 16, 10), TextWrapping = TextWrapping.Wrap, MaxWidth = 360 },
                Background = background,
                WindowStyle = WindowStyle.None,
                ResizeMode = ResizeMode.NoResize,
                SizeToContent = SizeToContent.WidthAndHeight,
                ShowInTaskbar = false,
                ShowActivated = false,
                Topmost = true,
            };
            window.MouseLeftButtonDown += (sender, e) => window.Close();
            var timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(3) };
            timer.Tick += (sender, e) =>
            {
                timer.Stop();
                window.Close();
            };
            Dialog.ShowOverMainWindow(window);
            timer.Start();
        }
    }
}
