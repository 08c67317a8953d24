/*
 * Crop box that sits on a Canvas and is moved or resized through the DragThumb parts of its
 * template. The middle thumb moves it within TargetElement's size. The edge and corner thumbs
 * resize it through ResizeElement, whose helpers keep it inside its parent element. After every
 * drag step it raises the bubbling SizePositionChanged event, from which a host can copy back its
 * Canvas position, Width and Height.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace PictureViewer.Controls
{
    /// <summary>
    /// 截图控件
    /// </summary>
    public partial class ScreenshotControl : Control
    {
        public ScreenshotControl()
        {
            this.InitializeComponent();
        }

        private Grid MainGrid;

        #region DependencyProperty
        public static readonly DependencyProperty TargetElementProperty =
            DependencyProperty.Register("TargetElement", typeof(FrameworkElement), typeof(ScreenshotControl),
                new FrameworkPropertyMetadata(null, TargetElementChanged));

        public static readonly RoutedEvent SizePositionChangedEvent =
            EventManager.RegisterRoutedEvent(nameof(SizePositionChanged), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ScreenshotControl));

        #endregion

        #region event
        public event RoutedEventHandler SizePositionChanged
        {
            add { AddHandler(SizePositionChangedEvent, value); }
            remove { RemoveHandler(SizePositionChangedEvent, value); }
        } 
        #endregion

        public FrameworkElement TargetElement
        {
            get { return (FrameworkElement)GetValue(TargetElementProperty); }
            set { SetValue(TargetElementProperty, value); }
        }

        /// <summary>
        /// A new target that is smaller than the box's place moves the box back inside it.
        /// </summary>
        private static void TargetElementChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Acts only once the new target is loaded, since its ActualWidth and ActualHeight are
            // 0 before its first layout; unset (NaN) offsets count as 0.
            if (d is ScreenshotControl control && e.NewValue is FrameworkElement target && target.IsLoaded)
            {
                Canvas.SetLeft(control, control.CorrectNewLeft(target, CorrectDoubleValue(Canvas.GetLeft(control)), control.ActualWidth));
                Canvas.SetTop(control, control.CorrectNewTop(target, CorrectDoubleValue(Canvas.GetTop(control)), control.ActualHeight));
            }
        }

        #region  ==========模板==========
        private T GetPartFormTemplate<T>(string name)
        {
            var childItem = (T)this.Template.FindName(name, this);
            return childItem;
        }
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The template must hold a Grid named PART_MainGrid. Only its direct children that are
            // DragThumbs get the DragDelta handler, so thumbs nested deeper are not wired.
            MainGrid = GetPartFormTemplate<Grid>("PART_MainGrid");

            foreach (var item in MainGrid.Children)
            {
                if (item is DragThumb dragThumb)
                {
                    dragThumb.DragDelta += Thumb_DragDelta;
                }
            }
        } 
        #endregion

        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (sender is DragThumb dragThumb)
            {
                // The middle-centre thumb moves the whole box; every other direction resizes it.
                if (dragThumb.DragDirection == DragDirection.MiddleCenter)
                {
                    double newLeft = Canvas.GetLeft(this) + e.HorizontalChange;
                    double newTop = Canvas.GetTop(this) + e.VerticalChange;
                    if (newLeft < 0)
                        newLeft = 0;
                    // The upper bounds subtract the thumb's size, not the box's: with a target 800
                    // wide and a thumb 100 wide, Left stops at 700. A Left of 50 dragged by -80
                    // gives -30, which is raised to 0.
                    if (newLeft > TargetElement.ActualWidth - dragThumb.ActualWidth)
                        newLeft = TargetElement.ActualWidth - dragThumb.ActualWidth;
                    if (newTop < 0)
                        newTop = 0;
                    if (newTop > TargetElement.ActualHeight - dragThumb.ActualHeight)
                        newTop = TargetElement.ActualHeight - dragThumb.ActualHeight;
                    Canvas.SetLeft(this, newLeft);
                    Canvas.SetTop(this, newTop);
                }
                else
                {
                    ResizeElement(dragThumb, e.HorizontalChange, e.VerticalChange);
                }
                // Raised after moves and resizes alike, once the new values are set, so handlers
                // read the final position and size.
                this.RaiseEvent(new RoutedEventArgs(SizePositionChangedEvent, this));
            }



        }

        #region Private Method
        /// <summary>
        /// A corner thumb matches two of the four direction groups; TopLeft, for example, runs
        /// ResizeFromLeft and ResizeFromTop. Left and right never both run, nor do top and bottom,
        /// so each out value has at most one writer. Values a group does not touch keep their old
        /// ones, so a right or bottom drag leaves Left and Top in place.
        /// </summary>
        private void ResizeElement(DragThumb HitedThumb, double HorizontalChange, double VerticalChange)
        {
            if (HitedThumb == null) return;
            Rect rectOld = GetActualBound();//Get Actual Bounds of element
            double topOld = CorrectDoubleValue(rectOld.Y);
            double leftOld = CorrectDoubleValue(rectOld.X);
            double widthOld = CorrectDoubleValue(rectOld.Width);
            double heightOld = CorrectDoubleValue(rectOld.Height);


            double topNew = topOld;
            double leftNew = leftOld;
            double widthNew = widthOld;
            double heightNew = heightOld;
            if ((HitedThumb.DragDirection == DragDirection.TopLeft ||
                HitedThumb.DragDirection == DragDirection.MiddleLeft ||
                HitedThumb.DragDirection == DragDirection.BottomLeft))
            {
                ResizeFromLeft(
                    this.DragHelperParent,
                    leftOld,
                    widthOld,
                    HorizontalChange,
                    out leftNew,
                    out widthNew
                    );
            }

            if (HitedThumb.DragDirection == DragDirection.TopLeft ||
                HitedThumb.DragDirection == DragDirection.TopCenter ||
                HitedThumb.DragDirection == DragDirection.TopRight)
            {
                ResizeFromTop(
                    this.DragHelperParent,
                    topOld,
                    heightOld,
                    VerticalChange,
                    out topNew,
                    out heightNew);
            }

            if (HitedThumb.DragDirection == DragDirection.TopRight ||
                HitedThumb.DragDirection == DragDirection.MiddleRight ||
                HitedThumb.DragDirection == DragDirection.BottomRight)
            {
                ResizeFromRight(
                    this.DragHelperParent,
                    leftOld,
                    widthOld,
                    HorizontalChange,
                    out widthNew);
            }

            if (HitedThumb.DragDirection == DragDirection.BottomLeft ||
                HitedThumb.DragDirection == DragDirection.BottomCenter ||
                HitedThumb.DragDirection == DragDirection.BottomRight)
            {
                ResizeFromBottom(
                     this.DragHelperParent,
                     topOld,
                     heightOld,
                     VerticalChange,
                     out heightNew);
            }
            //SetPositions

            this.Width = widthNew;
            this.Height = heightNew;
            Canvas.SetTop(this, topNew);
            Canvas.SetLeft(this, leftNew);
        }

        /// <summary>
        /// Keeps the old bottom edge fixed and lets the top come no closer than 10 to it. A top of
        /// 100, a height of 50 and a change of 45 give a tentative top of 145, which is limited to
        /// 140, so the height is 10. A top dragged above 0 is held at 0 and the height grows to
        /// reach the old bottom. CorrectNewHeight then caps the height at the parent's height minus
        /// the top.
        /// </summary>
        private void ResizeFromTop(FrameworkElement Parent, double TopOld, double HeightOld, double VerticalChange, out double TopNew, out double HeightNew)
        {
            double MinHeight = 10;
            double tempTopNew = TopOld + VerticalChange;
            TopNew = (tempTopNew + MinHeight > HeightOld + TopOld) ? HeightOld + TopOld - MinHeight : tempTopNew;
            TopNew = TopNew < 0 ? 0 : TopNew;
            HeightNew = HeightOld + TopOld - TopNew;
            HeightNew = CorrectNewHeight(Parent, TopNew, HeightNew);
        }

        /// <summary>
        /// Same rule as ResizeFromTop on the horizontal axis, with the right edge fixed. A left of
        /// 20, a width of 100 and a change of -50 give -30, which is held at 0, so the width
        /// becomes 120 before CorrectNewWidth caps it to the parent.
        /// </summary>
        private void ResizeFromLeft(FrameworkElement Parent, double LeftOld, double WidthOld, double HorizontalChange, out double LeftNew, out double WidthNew)
        {
            double MinWidth = 10;
            double tempLeftNew = LeftOld + HorizontalChange;
            LeftNew = tempLeftNew + MinWidth > WidthOld + LeftOld ? WidthOld + LeftOld - MinWidth : tempLeftNew;
            LeftNew = LeftNew < 0 ? 0 : LeftNew;
            WidthNew = WidthOld + LeftOld - LeftNew;
            WidthNew = CorrectNewWidth(Parent, LeftNew, WidthNew);
        }
        /// <summary>
        /// Keeps Left fixed and stops the right edge at the parent's width. A left of 100, a width
        /// of 200 and a change of 50 in a parent 320 wide give 350, which is not below 320, so the
        /// width becomes 220. Shrinking has no minimum here other than 0.
        /// </summary>
        private void ResizeFromRight(FrameworkElement Parent, double LeftOld, double WidthOld, double HorizontalChange, out double WidthNew)
        {
            if (LeftOld + WidthOld + HorizontalChange < (Parent.ActualWidth))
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
        /// Vertical counterpart of ResizeFromRight: the top stays, the bottom edge stops at the
        /// parent's height and the height is floored at 0.
        /// </summary>
        private static void ResizeFromBottom(FrameworkElement Parent, double TopOld, double HeightOld, double VerticalChange, out double HeightNew)
        {
            if (TopOld + HeightOld + VerticalChange < (Parent.ActualHeight))
            {
                HeightNew = HeightOld + VerticalChange;
            }

            else
            {
                HeightNew = Parent.ActualHeight - TopOld;
            }
            HeightNew = HeightNew < 0 ? 0 : HeightNew;
        }

        /// <summary>
        /// Moves the box up so its bottom fits in the parent, then floors the result at 0. A top of
        /// 500 and a height of 200 in a parent 600 high give 400; a box taller than its parent ends
        /// at 0.
        /// </summary>
        private double CorrectNewTop(FrameworkElement Parent, double Top, double Height)
        {
            double tempTop = Top + Height > Parent.ActualHeight ? Parent.ActualHeight - Height : Top;
            return tempTop < 0 ? 0 : tempTop;
        }

        private double CorrectNewLeft(FrameworkElement Parent, double Left, double Width)
        {
            double tempLeft = Left + Width > Parent.ActualWidth ? Parent.ActualWidth - Width : Left;
            return tempLeft < 0 ? 0 : tempLeft;
        }

        /// <summary>
        /// Trims the width so the right edge reaches no further than the parent: a left of 300 and
        /// a width of 400 in a parent 600 wide give 300.
        /// </summary>
        private double CorrectNewWidth(FrameworkElement Parent, double Left, double WidthNewToCheck)
        {
            double tempWidth = Left + WidthNewToCheck > Parent.ActualWidth ? Parent.ActualWidth - Left : WidthNewToCheck;
            return tempWidth < 0 ? 0 : tempWidth;
        }

        private double CorrectNewHeight(FrameworkElement Parent, double Top, double HeightNewToCheck)
        {
            double tempHeight = Top + HeightNewToCheck > Parent.ActualHeight ? Parent.ActualHeight - Top : HeightNewToCheck;
            return tempHeight < 0 ? 0 : tempHeight;
        }

        /// <summary>
        /// Canvas.Left and Canvas.Top read back as NaN when never set, so NaN and negative values
        /// both become 0.
        /// </summary>
        protected static double CorrectDoubleValue(double Value)
        {
            return double.IsNaN(Value) || Value < 0 ? 0 : Value;
        }


        /// <summary>
        /// Resizing clamps to this element, the box's logical parent, while moving clamps to
        /// TargetElement.
        /// </summary>
        protected FrameworkElement DragHelperParent
        {
            get { return this.Parent as FrameworkElement; }
        }

        /// <summary>
        /// Returns Rect.Empty when TargetElement is not set. Otherwise the size comes from
        /// ActualWidth and ActualHeight, so it is the size from the last layout pass.
        /// </summary>
        protected Rect GetActualBound()
        {
            if (this.TargetElement == null)
            {
                return Rect.Empty;
            }
            double top = CorrectDoubleValue(Canvas.GetTop(this));
            double left = CorrectDoubleValue(Canvas.GetLeft(this));


            Rect actualBound = new Rect
            {
                X = left,
                Y = top,
                Width = this.ActualWidth,
                Height = this.ActualHeight,
            };
            return actualBound;
        }
        #endregion
    }
}
