/*
 * A toggle button that drives its template's visual states from its checked state and exposes
 * brushes, images, size, text and corner radii as dependency properties for the XAML to bind to.
 * When the control loads, it jumps to "OpenLoaded" or "CloseLoaded" to match its current state.
 * Later, checking and unchecking switch it to "Open" and "Close".
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace PictureViewer.Controls
{
    /// <summary>
    /// ColorToggleButton.xaml 的交互逻辑
    /// </summary>
    public partial class ColorToggleButton : ToggleButton
    {
        public ColorToggleButton()
        {
            // IsChecked is read with .Value, so it must be true or false by load time. The state
            // is set with transitions off, so the first render snaps to position instead of
            // animating.
            Loaded += (d, e) => {
                VisualStateManager.GoToState(this, IsChecked.Value ? "OpenLoaded" : "CloseLoaded", false);
            };
        }

        /// <summary>
        /// Like the other size, image, brush and text properties here, this binds two-way by
        /// default, so bound sources receive changes without Mode=TwoWay.
        /// </summary>
        public static readonly DependencyProperty WidthValueProperty =
            DependencyProperty.Register("WidthValue", typeof(double), typeof(ColorToggleButton), new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public double WidthValue
        {
            get { return (double)GetValue(WidthValueProperty); }
            set { SetValue(WidthValueProperty, value); }
        }

        public static readonly DependencyProperty HeightValueProperty =
            DependencyProperty.Register("HeightValue", typeof(double), typeof(ColorToggleButton), new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public double HeightValue
        {
            get { return (double)GetValue(HeightValueProperty); }
            set { SetValue(HeightValueProperty, value); }
        }

        /// <summary>
        /// Defaults to null, so nothing is drawn for this image until a value is supplied.
        /// </summary>
        public static readonly DependencyProperty DefaultImageProperty = 
            DependencyProperty.Register("DefaultImage", typeof(DrawingImage), typeof(ColorToggleButton), new FrameworkPropertyMetadata(default(DrawingImage), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public DrawingImage DefaultImage
        {
            get { return (DrawingImage)GetValue(DefaultImageProperty); }
            set { SetValue(DefaultImageProperty, value); }
        }

        public static readonly DependencyProperty SelectedImageProperty =
            DependencyProperty.Register("SelectedImage", typeof(DrawingImage), typeof(ColorToggleButton), new FrameworkPropertyMetadata(default(DrawingImage), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public DrawingImage SelectedImage
        {
            get { return (DrawingImage)GetValue(SelectedImageProperty); }
            set { SetValue(SelectedImageProperty, value); }
        }

        /// <summary>
        /// Both brushes default to white, so checked and unchecked look alike unless at least one
        /// brush is set.
        /// </summary>
        public static readonly DependencyProperty DefaultBrushProperty =
            DependencyProperty.Register("DefaultBrush", typeof(Brush), typeof(ColorToggleButton), new FrameworkPropertyMetadata(Brushes.White, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public Brush DefaultBrush
        {
            get { return (Brush)GetValue(DefaultBrushProperty); }
            set { SetValue(DefaultBrushProperty, value); }
        }

        public static readonly DependencyProperty SelectedBrushProperty =
            DependencyProperty.Register("SelectedBrush", typeof(Brush), typeof(ColorToggleButton), new FrameworkPropertyMetadata(Brushes.White, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public Brush SelectedBrush
        {
            get { return (Brush)GetValue(SelectedBrushProperty); }
            set { SetValue(SelectedBrushProperty, value); }
        }

        /// <summary>
        /// Defaults to an empty string rather than null.
        /// </summary>
        public static readonly DependencyProperty ContentTextProperty =
            DependencyProperty.Register("ContentText", typeof(string), typeof(ColorToggleButton), new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public string ContentText
        {
            get { return (string)GetValue(ContentTextProperty); }
            set { SetValue(ContentTextProperty, value); }
        }

        /// <summary>
        /// Registered with plain PropertyMetadata, so bindings default to one-way. The default
        /// radius is 10 on every corner.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(ColorToggleButton), new PropertyMetadata(new CornerRadius(10)));

        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        /// <summary>
        /// Defaults to 12, two more than CornerRadius, so an outer border drawn with it curves
        /// slightly wider than the inner shape.
        /// </summary>
        public static readonly DependencyProperty BorderCornerRadiusProperty =
            DependencyProperty.Register("BorderCornerRadius", typeof(CornerRadius), typeof(ColorToggleButton), new PropertyMetadata(new CornerRadius(12)));

        public CornerRadius BorderCornerRadius
        {
            get { return (CornerRadius)GetValue(BorderCornerRadiusProperty); }
            set { SetValue(BorderCornerRadiusProperty, value); }
        }

        protected override void OnChecked(RoutedEventArgs e)
        {
            // GoToState returns false and changes nothing if the template defines no state with
            // this name. The state changes before base runs, so Checked handlers already see the
            // new visual state.
            VisualStateManager.GoToState(this, "Open", false);
            base.OnChecked(e);
        }

        protected override void OnUnchecked(RoutedEventArgs e)
        {
            // Mirrors OnChecked: switches to "Close" without transitions before the Unchecked
            // event is raised.
            VisualStateManager.GoToState(this, "Close", false);
            base.OnUnchecked(e);
        }
    }
}
