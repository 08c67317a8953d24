/*
 * Binds a crop rectangle, given as CropPoint, CropSizeWidth and CropSizeHeight, to a
 * ScreenshotControl in the template and keeps the two in step. Changes to the properties move or
 * size the box through their callbacks. The box's SizePositionChanged event writes its Canvas
 * position, Width and Height back into the properties.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace PictureViewer.Controls
{
    public partial class ScreenshotControlPanel : Control
    {
        public ScreenshotControlPanel()
        {
            this.InitializeComponent();
        }

        #region DependencyProperty
        /// <summary>
        /// The 0 defaults become the box's Width and Height in OnApplyTemplate until other values
        /// arrive.
        /// </summary>
        public static readonly DependencyProperty CropSizeWidthProperty =
            DependencyProperty.Register("CropSizeWidth", typeof(double), typeof(ScreenshotControlPanel), 
                new PropertyMetadata(0.0d, CropSizeWidthPropertyChangedCallback));

        public static readonly DependencyProperty CropSizeHeightProperty =
            DependencyProperty.Register("CropSizeHeight", typeof(double), typeof(ScreenshotControlPanel),
                new PropertyMetadata(0.0d, CropSizeHeightPropertyChangedCallback));

        public static readonly DependencyProperty CropPointProperty =
            DependencyProperty.Register("CropPoint", typeof(Point), typeof(ScreenshotControlPanel), 
                new PropertyMetadata(new Point(0, 0), CropPointPropertyChangedCallback));

        public static readonly DependencyProperty CropConfirmCommandProperty =
            DependencyProperty.Register("CropConfirmCommand", typeof(ICommand), typeof(ScreenshotControlPanel), new PropertyMetadata(null));

        public static readonly DependencyProperty CropCancelCommandProperty =
            DependencyProperty.Register("CropCancelCommand", typeof(ICommand), typeof(ScreenshotControlPanel), new PropertyMetadata(null));
        #endregion

        #region properties
        public double CropSizeWidth
        {
            get { return (double)GetValue(CropSizeWidthProperty); }
            set { SetValue(CropSizeWidthProperty, value); }
        }

        public double CropSizeHeight
        {
            get { return (double)GetValue(CropSizeHeightProperty); }
            set { SetValue(CropSizeHeightProperty, value); }
        }

        public Point CropPoint
        {
            get { return (Point)GetValue(CropPointProperty); }
            set { SetValue(CropPointProperty, value); }
        }

        /// <summary>
        /// Sizes the crop box to match CropSizeWidth; while sc is null, OnApplyTemplate applies it.
        /// </summary>
        private static void CropSizeWidthPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ScreenshotControlPanel screenshotControlPanel && screenshotControlPanel.sc != null)
            {
                screenshotControlPanel.sc.Width = (double)e.NewValue;
            }
        }

        private static void CropSizeHeightPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ScreenshotControlPanel screenshotControlPanel && screenshotControlPanel.sc != null)
            {
                screenshotControlPanel.sc.Height = (double)e.NewValue;
            }
        }

        /// <summary>
        /// Moves the crop box to match CropPoint. Changes that arrive while sc is null are applied
        /// by OnApplyTemplate.
        /// </summary>
        private static void CropPointPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var screenshotControlPanel = d as ScreenshotControlPanel;

            if (screenshotControlPanel != null && screenshotControlPanel.sc != null)
            {
                // Unboxes the box's current Canvas offsets. The comparison skips the write when
                // the new point already matches, as it does when Sc_SizePositionChanged copies the
                // box's own position into CropPoint.
                var oldPostion = new Point((double)screenshotControlPanel.sc.GetValue(Canvas.LeftProperty),
                    (double)screenshotControlPanel.sc.GetValue(Canvas.TopProperty));

                var newPostion = (Point)e.NewValue;

                if (oldPostion != newPostion)
                {
                    screenshotControlPanel.sc.SetValue(Canvas.LeftProperty, newPostion.X);
                    screenshotControlPanel.sc.SetValue(Canvas.TopProperty, newPostion.Y);
                }
            }
        }

        /// <summary>
        /// Only stored by this class; nothing here invokes either command.
        /// </summary>
        public ICommand CropConfirmCommand
        {
            get { return (ICommand)GetValue(CropConfirmCommandProperty); }
            set { SetValue(CropConfirmCommandProperty, value); }
        }

        public ICommand CropCancelCommand
        {
            get { return (ICommand)GetValue(CropCancelCommandProperty); }
            set { SetValue(CropCancelCommandProperty, value); }
        }
        #endregion

        /// <summary>
        /// Null until OnApplyTemplate finds the part, or if the template has none; the property
        /// callbacks skip the box while it is null.
        /// </summary>
        private ScreenshotControl sc;

        #region Template
        private T GetPartFormTemplate<T>(string name)
        {
            return (T)Template.FindName(name, this);
        }

        /// <summary>
        /// Finds the crop box, places it at CropPoint with the crop size, and writes its place and
        /// size back whenever the user moves or resizes it.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Unhooks the box of the previous template, so a template applied again leaves no
            // handler on the replaced box.
            if (sc != null)
            {
                sc.SizePositionChanged -= Sc_SizePositionChanged;
            }
            sc = GetPartFormTemplate<ScreenshotControl>("PART_ScreenshotControl");
            if (sc != null)
            {
                sc.Width = CropSizeWidth;
                sc.Height = CropSizeHeight;
                Canvas.SetLeft(sc, CropPoint.X);
                Canvas.SetTop(sc, CropPoint.Y);
                sc.SizePositionChanged += Sc_SizePositionChanged;
            }
        }

        private void Sc_SizePositionChanged(object sender, RoutedEventArgs e)
        {
            // Each write runs its property callback, which pushes the same values back onto the
            // box. The point callback skips it because the positions match, and the size callbacks
            // set Width and Height to what they already are. Width and Height here are the local
            // values that ResizeElement sets, not ActualWidth.
            CropPoint = new Point(Canvas.GetLeft(sc), Canvas.GetTop(sc));
            CropSizeWidth = sc.Width;
            CropSizeHeight = sc.Height;
        }

        #endregion
    }
}
