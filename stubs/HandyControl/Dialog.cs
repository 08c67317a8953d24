// Stand-in for HandyControl's Dialog (the HandyControl package is not served here): shows the
// content in a frameless window owned by the main window, which stays disabled until the last
// open dialog closes; the caller is not blocked, and the content's own buttons close it.
using System;
using System.Windows;

namespace HandyControl.Controls
{
    public class Dialog
    {
        private static int openDialogs;

        private readonly Window window;

        private Dialog(Window window)
        {
            this.window = window;
            window.Closed += (sender, e) => Closed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raised once the dialog window has closed, by Close.
        /// </summary>
        public event EventHandler Closed;

        /// <summary>
        /// The DataContext of the shown content, which the extension methods hand on.
        /// </summary>
        public object DataContext => (window.Content as FrameworkElement)?.DataContext;

        public static Dialog Show<T>(string token = "") where T : new()
        {
            var window = new Window
            {
                Content = new T(),
                Title = Application.Current?.MainWindow?.Title ?? string.Empty,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                WindowStyle = WindowStyle.None,
                ShowInTaskbar = false,
            };
            // The main window stays disabled until the last open dialog closes, in whatever order.
            var owner = Application.Current?.MainWindow;
            if (owner != null)
            {
                openDialogs++;
                owner.IsEnabled = false;
                window.Closed += (sender, e) => owner.IsEnabled = --openDialogs == 0;
            }
            ShowOverMainWindow(window);
            return new Dialog(window);
        }

        /// <summary>
        /// Shows the window centred over the main window and owned by it, once the main window is
        /// visible; before that, centred on the screen.
        /// </summary>
        internal static void ShowOverMainWindow(Window window)
        {
            var owner = Application.Current?.MainWindow;
            bool owned = owner != null && owner != window && owner.IsVisible;
            if (owned)
            {
                window.Owner = owner;
            }
            window.WindowStartupLocation = owned ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
            window.Show();
        }

        public void Close()
        {
            window.Close();
        }
    }
}
