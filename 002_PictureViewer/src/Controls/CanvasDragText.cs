/*
 * Provides a movable, resizable box that sits on a Canvas over a target element, with drag thumbs
 * in its template for moving and resizing. OnApplyTemplate finds the thumbs in PART_MainGrid and
 * sends every DragDelta to one handler. That handler either moves the box (centre thumb, clamped
 * to the target element's size) or resizes it (edge and corner thumbs, clamped to the box's visual
 * parent through the ResizeFrom helpers). Each drag step stores the resulting rectangle, readable
 * through GetRect, and then raises the bubbling CropChanged event. Deleting raises DeleteEvent and
 * then takes the box off the target when the target is a Canvas.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace PictureViewer.Controls
{
    public partial class CanvasDragText : Control
    {
        #region 暴露出去的事件
        /// <summary>
        /// Bubbling routed event raised after every drag step, whether a move or a resize, with
        /// this control as source; handlers read GetRect for the new bounds.
        /// </summary>
        public static readonly RoutedEvent CropChangedEvent = EventManager.RegisterRoutedEvent("CropChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(CanvasDragText));

        public event RoutedEventHandler CropChanged
        {
            add { this.AddHandler(CropChangedEvent, value); }
            remove { this.RemoveHandler(CropChangedEvent, value); }
        }
        #endregion

        #region 是否被选中
        /// <summary>
        /// Plain bool flag with default false and no change callback.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register
            (
               "IsSelected",
               typeof(bool),
               typeof(CanvasDragText),
               new PropertyMetadata(false)
            );

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }
        #endregion

        #region Text 对齐方式
        /// <summary>
        /// Alignment for the text, typed as HorizontalAlignment rather than TextAlignment; default
        /// Left.
        /// </summary>
        public static readonly DependencyProperty TextAlignmentProperty =
            DependencyProperty.Register
            (
               "TextAlignment",
               typeof(HorizontalAlignment),
               typeof(CanvasDragText),
               new PropertyMetadata(HorizontalAlignment.Left)
            );

        public HorizontalAlignment TextAlignment
        {
            get { return (HorizontalAlignment)GetValue(TextAlignmentProperty); }
            set { SetValue(TextAlignmentProperty, value); }
        }
        #endregion

        #region Text 装饰
        /// <summary>
        /// Decorations for the text; null by default.
        /// </summary>
        public static readonly DependencyProperty TextDecorationsProperty =
            DependencyProperty.Register
            (
               "TextDecorations",
               typeof(TextDecorationCollection),
               typeof(CanvasDragText),
               new PropertyMetadata(null)
            );

        public TextDecorationCollection TextDecorations
        {
            get { return (TextDecorationCollection)GetValue(TextDecorationsProperty); }
            set { SetValue(TextDecorationsProperty, value); }
        }
        #endregion

        #region 内容
        public static readonly DependencyProperty ContentPresenterProperty =
            DependencyProperty.Register
            (
               "ContentPresenterProperty",
               typeof(ContentPresenter),
               typeof(CanvasDragText),
               new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault)
            );

        public ContentPresenter ContentPresenter
        {
            get { return (ContentPresenter)GetValue(ContentPresenterProperty); }
            set { SetValue(ContentPresenterProperty, value); }
        }
        #endregion

        #region 默认的ImageSource
        public static readonly DependencyProperty DefaultImageProperty =
            DependencyProperty.Register
            (
               "DefaultImage",
               typeof(ImageSource),
               typeof(CanvasDragText),
               new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault)
            );

        /// <summary>
        /// The TypeConverter lets XAML assign DefaultImage from a string such as an image path or
        /// URI.
        /// </summary>
        [TypeConverter(typeof(ImageSourceConverter))]
        public ImageSource DefaultImage
        {
            get { return (ImageSource)GetValue(DefaultImageProperty); }
            set { SetValue(DefaultImageProperty, value); }
        }
        #endregion

        #region 目标元素
        /// <summary>
        /// The box's reference element: moves are clamped to its ActualWidth and ActualHeight,
        /// SetPosition centres on it, and deletion removes the box from it when it is a Canvas.
        /// </summary>
        public static readonly DependencyProperty TargetElementProperty =
            DependencyProperty.Register
            (
               "TargetElement",
               typeof(FrameworkElement),
               typeof(CanvasDragText),
               new FrameworkPropertyMetadata(null, TargetElementChanged)
            );

        public FrameworkElement TargetElement
        {
            get { return (FrameworkElement)GetValue(TargetElementProperty); }
            set { SetValue(TargetElementProperty, value); }
        }

        /// <summary>
        /// Centres the box on the target using this box's Width and Height, so both must be set and
        /// TargetElement must be non-null; e.g. a 400×300 target and a 100×50 box give Left 150 and
        /// Top 125.
        /// </summary>
        public void SetPosition()
        {
            Canvas.SetLeft(this, (this.TargetElement.ActualWidth - this.Width) / 2);
            Canvas.SetTop(this, (this.TargetElement.ActualHeight - this.Height) / 2);
        }

        #endregion

        #region 默认画刷颜色
        /// <summary>
        /// Default brush is red; typed SolidColorBrush, so only single-colour brushes fit.
        /// </summary>
        public static readonly DependencyProperty DefaultBrushProperty =
            DependencyProperty.Register
            (
               "DefaultBrush",
               typeof(SolidColorBrush),
               typeof(CanvasDragText),
               new FrameworkPropertyMetadata(Brushes.Red, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault)
            );

        public SolidColorBrush DefaultBrush
        {
            get { return (SolidColorBrush)GetValue(DefaultBrushProperty); }
            set { SetValue(DefaultBrushProperty, value); }
        }
        #endregion

        /// <summary>
        /// Requires the template to contain a Grid named PART_MainGrid. Every DragThumb directly in
        /// that grid gets DragDelta wired to Thumb_DragDelta; edge and corner thumbs are forced to
        /// 12×12, while the centre thumb keeps its template size.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            MainGrid = GetPartFormTemplate<Grid>("PART_MainGrid");
            foreach (var item in MainGrid.Children)
            {
                if (item is DragThumb thumb)
                {
                    if (thumb.DragDirection != DragDirection.MiddleCenter)
                    {
                        thumb.Width = thumb.Height = 12;
                    }
                    thumb.DragDelta += Thumb_DragDelta;
                }
            }
        }

        /// <summary>
        /// Raises DeleteEvent first, while the box is still a child of the target, then removes it
        /// only if the target is a Canvas; with any other target the box stays where it is.
        /// </summary>
        private void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            DeleteEvent?.Invoke(this);
            if (TargetElement is Canvas canvas)
            {
                canvas.Children.Remove(this);
            }
        }

        /// <summary>
        /// Raised with this control just before it is removed on delete.
        /// </summary>
        public event Action<CanvasDragText> DeleteEvent;

        /// <summary>
        /// Makes WPF look up the default style keyed by this type rather than by Control, so the
        /// theme style supplies the template with PART_MainGrid.
        /// </summary>
        static CanvasDragText()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CanvasDragText), new FrameworkPropertyMetadata(typeof(CanvasDragText)));
        }

        /// <summary>
        /// Loads the XAML part of this partial class.
        /// </summary>
        public CanvasDragText()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gives the target element itself the size and Canvas position of the rectangle; does
        /// nothing when there is no target. The Top and Left values only take effect if the target
        /// sits in a Canvas.
        /// </summary>
        protected void SetTargetActualBound(Rect NewBound)
        {
            if (TargetElement != null)
            {
                TargetElement.Width = NewBound.Width;
                TargetElement.Height = NewBound.Height;
                Canvas.SetTop(this.TargetElement, NewBound.Y);
                Canvas.SetLeft(this.TargetElement, NewBound.X);
            }
        }
        /// <summary>
        /// Last bounds produced by a drag; stays the default zero rectangle at (0,0) until the
        /// first DragDelta.
        /// </summary>
        Rect _rect;
        /// <summary>
        /// Shared DragDelta handler for all thumbs. _rect is always updated before CropChanged is
        /// raised, so handlers see the new bounds.
        /// </summary>
        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (sender is DragThumb thumb)
            {
                if (thumb.DragDirection == DragDirection.MiddleCenter)
                {
                    // Move: each axis is clamped to [0, target size − thumb size]; e.g. target 400
                    // wide, thumb 100, Left 280 dragged +50 gives x 330, which is cut to 300. If
                    // the target is narrower than the thumb, the upper clamp runs last and x ends
                    // negative.
                    var x = Canvas.GetLeft(this) + e.HorizontalChange;
                    var y = Canvas.GetTop(this) + e.VerticalChange;
                    if (x < 0) x = 0;
                    if (x > TargetElement.ActualWidth - thumb.ActualWidth) x = TargetElement.ActualWidth - thumb.ActualWidth;
                    if (y < 0) y = 0;
                    if (y > TargetElement.ActualHeight - thumb.ActualHeight) y = TargetElement.ActualHeight - thumb.ActualHeight;
                    Canvas.SetLeft(this, x);
                    Canvas.SetTop(this, y);
                    // A move leaves the size alone, so the box's own ActualWidth and ActualHeight
                    // are reused.
                    _rect = new Rect(x, y, this.ActualWidth, this.ActualHeight);
                }
                else
                {
                    _rect = ResizeElement(thumb, e.HorizontalChange, e.VerticalChange);
                }
                this.RaiseEvent(new RoutedEventArgs(CropChangedEvent, this));
            }
        }

        /// <summary>
        /// Bounds from the latest drag step, in the coordinates of the Canvas holding the box.
        /// </summary>
        public Rect GetRect
        {
            get { return _rect; }
        }


        /// <summary>
        /// Resizes the box for an edge or corner thumb and returns its new bounds. Starting bounds
        /// come from GetActualBound, with NaN or negative parts forced to 0. Left and right blocks
        /// set the horizontal values, top and bottom the vertical ones, so a corner thumb runs two
        /// of the four blocks. Every limit comes from the visual parent (DragHelperParent), not
        /// TargetElement. Returns Rect.Empty for a null thumb.
        /// </summary>
        private Rect ResizeElement(DragThumb HitedThumb, double HorizontalChange, double VerticalChange)
        {
            if (HitedThumb == null)
                return Rect.Empty;

            Rect Bound = GetActualBound();

            double Top = CorrectDoubleValue(Bound.Y);
            double Left = CorrectDoubleValue(Bound.X);
            double Width = CorrectDoubleValue(Bound.Width);
            double Height = CorrectDoubleValue(Bound.Height);

            double CorrectTop = Top;
            double CorrectLeft = Left;
            double CorrectWidth = Width;
            double CorrectHeight = Height;

            #region 调整左，左上、左下
            if (HitedThumb.DragDirection == DragDirection.TopLeft ||
                HitedThumb.DragDirection == DragDirection.MiddleLeft ||
                HitedThumb.DragDirection == DragDirection.BottomLeft)
            {
                ResizeFromLeft(DragHelperParent, Left, Width, HorizontalChange, out CorrectLeft, out CorrectWidth);
            }
            #endregion

            #region 顶部
            if (HitedThumb.DragDirection == DragDirection.TopLeft ||
                HitedThumb.DragDirection == DragDirection.TopCenter ||
                HitedThumb.DragDirection == DragDirection.TopRight)
            {
                ResizeFromTop(DragHelperParent, Top, Height, VerticalChange, out CorrectTop, out CorrectHeight);
            }
            #endregion

            #region 右侧
            if (HitedThumb.DragDirection == DragDirection.TopRight ||
                HitedThumb.DragDirection == DragDirection.MiddleRight ||
                HitedThumb.DragDirection == DragDirection.BottomRight)
            {
                // Right and bottom handles keep the left and top edges fixed, so they take the
                // unchanged Left and Top.
                ResizeFromRight(DragHelperParent, Left, Width, HorizontalChange, out CorrectWidth);
            }
            #endregion

            #region 底部
            if (HitedThumb.DragDirection == DragDirection.BottomLeft ||
                HitedThumb.DragDirection == DragDirection.BottomCenter ||
                HitedThumb.DragDirection == DragDirection.BottomRight)
            {
                ResizeFromBottom(DragHelperParent, Top, Height, VerticalChange, out CorrectHeight);
            }
            #endregion

            // Size and Canvas position are applied together; any value no block touched keeps its
            // starting bound.
            this.Width = CorrectWidth;
            this.Height = CorrectHeight;
            Canvas.SetTop(this, CorrectTop);
            Canvas.SetLeft(this, CorrectLeft);

            return new Rect() { X = CorrectLeft, Y = CorrectTop, Width = CorrectWidth, Height = CorrectHeight };
        }

        /// <summary>
        /// Top-edge resize keeps the bottom edge fixed and the height at least 10: e.g. Top 50,
        /// Height 100, drag +95 would put Top at 145, so Top becomes 140 and Height 10. Top is then
        /// floored at 0, and CorrectNewHeight caps the height to fit inside the parent.
        /// </summary>
        private void ResizeFromTop(FrameworkElement Parent, double TopOld, double HeightOld, double VerticalChange, out double TopNew, out double HeightNew)
        {
            const double MinHeight = 10;
            double TopToCheck = TopOld + VerticalChange;
            TopNew = (TopToCheck + MinHeight) > (HeightOld + TopOld) ? HeightOld + TopOld - MinHeight : TopToCheck;
            TopNew = TopNew < 0 ? 0 : TopNew;
            HeightNew = HeightOld + TopOld - TopNew;
            HeightNew = CorrectNewHeight(Parent, TopNew, HeightNew);
        }

        /// <summary>
        /// Same rule for the left edge: the right edge stays fixed and the width is at least 10
        /// unless Left is floored at 0; CorrectNewWidth then caps the width against the parent.
        /// </summary>
        private void ResizeFromLeft(FrameworkElement Parent, double LeftOld, double WidthOld, double HorizontalChange, out double LeftNew, out double WidthNew)
        {
            const double MinWidth = 10;
            double LeftToCheck = LeftOld + HorizontalChange;
            LeftNew = (LeftToCheck + MinWidth) > (WidthOld + LeftOld) ? WidthOld + LeftOld - MinWidth : LeftToCheck;
            LeftNew = LeftNew < 0 ? 0 : LeftNew;

            WidthNew = WidthOld + LeftOld - LeftNew;
            WidthNew = CorrectNewWidth(Parent, LeftNew, WidthNew);
        }

        /// <summary>
        /// Right-edge resize keeps Left fixed and snaps to the parent's width when it would reach
        /// it: e.g. Left 100, Width 50, parent 200, drag +80 gives Width 100. There is no 10-unit
        /// minimum here; the width only stops at 0.
        /// </summary>
        private void ResizeFromRight(FrameworkElement Parent, double LeftOld, double WidthOld, double HorizontalChange, out double WidthNew)
        {
            if ((LeftOld + WidthOld + HorizontalChange) < Parent.ActualWidth)
            {
                WidthNew = WidthOld + HorizontalChange;
            }
            else
            {
                WidthNew = Parent.ActualWidth - LeftOld;
            }
            WidthNew = WidthNew < 0 ? 0 : WidthNew;
        }

        /// <summary>
        /// Bottom-edge counterpart of ResizeFromRight, limited by the parent's ActualHeight and
        /// floored at 0.
        /// </summary>
        private static void ResizeFromBottom(FrameworkElement Parent, double TopOld, double HeightOld, double VerticalChange, out double HeightNew)
        {
            if ((TopOld + HeightOld + VerticalChange) < Parent.ActualHeight)
            {
                HeightNew = HeightOld + VerticalChange;
            }
            else
            {
                HeightNew = Parent.ActualHeight - TopOld;
            }
            HeightNew = HeightNew < 0 ? 0 : HeightNew;
        }

        private double CorrectNewTop(FrameworkElement Parent, double Top, double Height)
        {
            double Result = (Top + Height) > Parent.ActualHeight ? Parent.ActualHeight - Height : Top;

            return Result < 0 ? 0 : Result;
        }

        private double CorrectNewLeft(FrameworkElement Parent, double Left, double Width)
        {
            double Result = (Left + Width) > Parent.ActualWidth ? Parent.ActualWidth - Width : Left;

            return Result < 0 ? 0 : Result;
        }

        /// <summary>
        /// If Left plus the width passes the parent's width, the result is the parent's whole
        /// ActualWidth; negative results become 0.
        /// </summary>
        private double CorrectNewWidth(FrameworkElement Parent, double Left, double WidthNewToCheck)
        {
            double Result = (Left + WidthNewToCheck) > Parent.ActualWidth ? Parent.ActualWidth : WidthNewToCheck;

            return Result < 0 ? 0 : Result;
        }

        /// <summary>
        /// Caps the height at the room below Top: e.g. parent 300, Top 250, height 80 gives 50;
        /// negative results become 0.
        /// </summary>
        private double CorrectNewHeight(FrameworkElement Parent, double Top, double HeightNewToCheck)
        {
            double Result = (Top + HeightNewToCheck) > Parent.ActualHeight ? Parent.ActualHeight - Top : HeightNewToCheck;

            return Result < 0 ? 0 : Result;
        }

        /// <summary>
        /// Canvas.GetLeft and GetTop return NaN when no position was set, so NaN and negatives both
        /// become 0.
        /// </summary>
        protected static double CorrectDoubleValue(double Value)
        {
            return double.IsNaN(Value) || Value < 0 ? 0 : Value;
        }

        /// <summary>
        /// The box's logical parent as a FrameworkElement, or null if it is something else; the
        /// resize helpers read its ActualWidth and ActualHeight, so it must be non-null while
        /// resizing.
        /// </summary>
        protected FrameworkElement DragHelperParent
        {
            get
            {
                return this.Parent as FrameworkElement;
            }
        }

        /// <summary>
        /// Current box bounds from its Canvas attached position and rendered size; Rect.Empty when
        /// there is no TargetElement.
        /// </summary>
        protected Rect GetActualBound()
        {
            if (this.TargetElement == null)
            {
                return Rect.Empty;
            }
            double Top = CorrectDoubleValue(Canvas.GetTop(this));
            double Left = CorrectDoubleValue(Canvas.GetLeft(this));
            return new Rect
            {
                X = Left,
                Y = Top,
                Width = this.ActualWidth,
                Height = this.ActualHeight,
            };
        }

        private void UpdatePositon(Rect rect)
        {

        }
        #region 一些私有变量
        /// <summary>
        /// Set in OnApplyTemplate; the template grid whose DragThumb children get wired.
        /// </summary>
        Grid MainGrid;
        #endregion

        #region 一些辅助方法
        /// <summary>
        /// Finds a named template part and casts it to T; a part of another type throws
        /// InvalidCastException.
        /// </summary>
        private T GetPartFormTemplate<T>(string name)
        {
            return (T)Template.FindName(name, this);
        }

        #endregion

        #region 文本框里输入的内容
        /// <summary>
        /// Text typed into the box; two-way by default and an empty string at start.
        /// </summary>
        public static readonly DependencyProperty ContentTextProperty =
                    DependencyProperty.Register
                    (
                       "ContentText",
                       typeof(string),
                       typeof(CanvasDragText),
                       new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault)
                    );

        public string ContentText
        {
            get { return (string)GetValue(ContentTextProperty); }
            set { SetValue(ContentTextProperty, value); }
        }

        /// <summary>
        /// Bool flag, default false and two-way by default, stored independently of ContentText.
        /// </summary>
        public static readonly DependencyProperty HasContentProperty =
                    DependencyProperty.Register
                    (
                       "HasContent",
                       typeof(bool),
                       typeof(CanvasDragText),
                       new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault)
                    );

        public bool HasContent
        {
            get { return (bool)GetValue(HasContentProperty); }
            set { SetValue(HasContentProperty, value); }
        }
        #endregion
    }
}
