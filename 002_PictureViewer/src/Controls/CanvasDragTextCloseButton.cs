/*
 * Defines a Button subclass whose appearance values are exposed as dependency properties: a width
 * and height value, images for the default, selected and unavailable states, two background
 * brushes and a text. The static constructor points the default style key at this type, so a theme
 * style keyed on this class supplies the template. The instance constructor loads the class's XAML
 * part. The properties carry only storage and, for most, two-way binding by default, so how each
 * value shows up is decided by that style.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PictureViewer.Controls
{
    /// <summary>
    /// 自定义关闭按钮实现,确保按钮size不因为父容器的变化而改变
    /// </summary>
    public partial class CanvasDragTextCloseButton : Button
    {
        #region 宽度
        /// <summary>
        /// Width value for the style to bind to; it is a separate property from
        /// FrameworkElement.Width, so setting it does not change layout by itself. Defaults to 0.0.
        /// </summary>
        public static readonly DependencyProperty WidthValueProperty =
            DependencyProperty.Register
            (
               "WidthValue",
               typeof(Double),
               typeof(CanvasDragTextCloseButton),
               new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault)
            );

        /// <summary>
        /// Loads the markup of this partial class.
        /// </summary>
        public CanvasDragTextCloseButton()
        {
            InitializeComponent();
        }
        static CanvasDragTextCloseButton()//这个静态构造函数是必要的，如果省略VS会有警告，并且运行异常
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CanvasDragTextCloseButton), new FrameworkPropertyMetadata(typeof(CanvasDragTextCloseButton)));
        }

        public Double WidthValue
        {
            get { return (Double)GetValue(WidthValueProperty); }
            set { SetValue(WidthValueProperty, value); }
        }
        #endregion

        #region 是否可用
        /// <summary>
        /// A separate property from the inherited IsEnabled, default true; its change callback does
        /// nothing, so changing it leaves IsEnabled untouched.
        /// </summary>
        public static readonly DependencyProperty IsEnableProperty =
            DependencyProperty.Register
            (
               "IsEnable",
               typeof(bool),
               typeof(CanvasDragTextCloseButton),
               new PropertyMetadata(true, new PropertyChangedCallback(IsEnableChanged))
            );

        public bool IsEnable
        {
            get { return (bool)GetValue(IsEnableProperty); }
            set { SetValue(IsEnableProperty, value); }
        }
        private static void IsEnableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        #endregion

        #region 高度
        /// <summary>
        /// Height counterpart of WidthValue, also 0.0 by default and two-way by default.
        /// </summary>
        public static readonly DependencyProperty HeightValueProperty =
            DependencyProperty.Register
            (
               "HeightValue",
               typeof(Double),
               typeof(CanvasDragTextCloseButton),
               new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault)
            );

        public Double HeightValue
        {
            get { return (Double)GetValue(HeightValueProperty); }
            set { SetValue(HeightValueProperty, value); }
        }
        #endregion

        #region 默认图片
        /// <summary>
        /// Typed ImageSource, so any image kind fits, unlike SelectedImage and NoEnableImage, which
        /// accept only DrawingImage.
        /// </summary>
        public static readonly DependencyProperty DefaultImageProperty =
           DependencyProperty.Register
           (
              "DefaultImage",
              typeof(ImageSource),
              typeof(CanvasDragTextCloseButton),
              new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault)
           );

        public ImageSource DefaultImage
        {
            get { return (ImageSource)GetValue(DefaultImageProperty); }
            set { SetValue(DefaultImageProperty, value); }
        }
        #endregion

        #region 选中图片
        public static readonly DependencyProperty SelectedImageProperty =
           DependencyProperty.Register
           (
              "SelectedImage",
              typeof(DrawingImage),
              typeof(CanvasDragTextCloseButton),
              new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault)
           );

        public DrawingImage SelectedImage
        {
            get { return (DrawingImage)GetValue(SelectedImageProperty); }
            set { SetValue(SelectedImageProperty, value); }
        }
        #endregion

        #region 变成不可用情况下
        /// <summary>
        /// Image for the unavailable state; DrawingImage only, null by default.
        /// </summary>
        public static readonly DependencyProperty NoEnableImageProperty =
           DependencyProperty.Register
           (
              "NoEnableImage",
              typeof(DrawingImage),
              typeof(CanvasDragTextCloseButton),
              new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault)
           );

        public DrawingImage NoEnableImage
        {
            get { return (DrawingImage)GetValue(NoEnableImageProperty); }
            set { SetValue(NoEnableImageProperty, value); }
        }
        #endregion

        #region 默认背景颜色
        public static readonly DependencyProperty DefaultBrushProperty =
            DependencyProperty.Register
            (
               "DefaultBrush",
               typeof(Brush),
               typeof(CanvasDragTextCloseButton),
               new FrameworkPropertyMetadata(Brushes.White, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault)
            );

        public Brush DefaultBrush
        {
            get { return (Brush)GetValue(DefaultBrushProperty); }
            set { SetValue(DefaultBrushProperty, value); }
        }
        #endregion

        #region 选中状态背景颜色
        /// <summary>
        /// Shares the White default with DefaultBrush, so the two backgrounds differ only once one
        /// of them is set.
        /// </summary>
        public static readonly DependencyProperty SelectedBrushProperty =
        DependencyProperty.Register
        (
               "SelectedBrush",
               typeof(Brush),
               typeof(CanvasDragTextCloseButton),
               new FrameworkPropertyMetadata(Brushes.White, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault)
        );

        public Brush SelectedBrush
        {
            get { return (Brush)GetValue(SelectedBrushProperty); }
            set { SetValue(SelectedBrushProperty, value); }
        }
        #endregion

        #region 内容实现
        /// <summary>
        /// Text for the button, empty by default and two-way by default; a separate property from
        /// Button.Content.
        /// </summary>
        public static readonly DependencyProperty ContentTextProperty =
            DependencyProperty.Register
            (
               "ContentText",
               typeof(string),
               typeof(CanvasDragTextCloseButton),
               new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault)
            );
        public string ContentText
        {
            get { return (string)GetValue(ContentTextProperty); }
            set { SetValue(ContentTextProperty, value); }
        }
        #endregion
    }
}
