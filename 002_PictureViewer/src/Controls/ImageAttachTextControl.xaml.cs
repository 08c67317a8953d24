/*
 * Toolbox that adds draggable text items to the canvas set in AttachCanvas and tracks which one is
 * selected. A press on a text makes it SelectedDragText and flags it IsSelected. Its delete event
 * drops the selection and unhooks the toolbox's handlers. The alignment buttons move the selected
 * text by setting its Canvas.Left and Canvas.Top from the actual sizes of the canvas and the text.
 * The converters after the control turn bound values into brushes, or into check states for single
 * options, and back.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace PictureViewer.Controls
{
    /// <summary>
    /// 工具箱
    /// </summary>
    public partial class ImageAttachTextControl : UserControl
    {
        public ImageAttachTextControl()
        {
            InitializeComponent();
            // Starts with a red CanvasDragText selected that this code never adds to AttachCanvas,
            // so the alignment buttons act on it until a placed text is pressed.
            SelectedDragText = new CanvasDragText { Foreground = Brushes.Red };
        }

        #region DependencyProperty

        public static readonly DependencyProperty SelectedDragTextProperty =
            DependencyProperty.Register("SelectedDragText", typeof(CanvasDragText), 
                typeof(ImageAttachTextControl), new PropertyMetadata(null));

        public static readonly DependencyProperty AttachCanvasProperty =
            DependencyProperty.Register("AttachCanvas", typeof(Canvas), 
                typeof(ImageAttachTextControl), new PropertyMetadata(null));

        #endregion

        public CanvasDragText SelectedDragText
        {
            get { return (CanvasDragText)GetValue(SelectedDragTextProperty); }
            set { SetValue(SelectedDragTextProperty, value); }
        }

        public Canvas AttachCanvas
        {
            get { return (Canvas)GetValue(AttachCanvasProperty); }
            set { SetValue(AttachCanvasProperty, value); }
        }

        public List<CanvasDragText> DragTexts = new List<CanvasDragText>();

        /// <summary>
        /// Needs AttachCanvas to be set; the new black text gets the canvas as its TargetElement
        /// and is hooked up before it is added.
        /// </summary>
        private void btnAddText_Click(object sender, RoutedEventArgs e)
        {
            CanvasDragText text = new CanvasDragText { Foreground = Brushes.Black};
            text.TargetElement = AttachCanvas;
            // PreviewMouseDown tunnels, so the selection changes before the text itself handles
            // the press.
            text.PreviewMouseDown += CustomDragText_MouseDown;
            text.DeleteEvent += CustomDragText_DeleteEvent;
            AttachCanvas.Children.Add(text);
        }

        /// <summary>
        /// Clears the selection only if the deleted text holds it, then removes both subscriptions
        /// so the deleted text no longer holds handlers that point back to this toolbox.
        /// </summary>
        private void CustomDragText_DeleteEvent(CanvasDragText obj)
        {
            if(SelectedDragText == obj)
            {
                SelectedDragText = null;
            }
            obj.PreviewMouseDown -= CustomDragText_MouseDown;
            obj.DeleteEvent -= CustomDragText_DeleteEvent;
            
        }

        private void CustomDragText_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if(sender is CanvasDragText text)
            {
                // The old selection is unflagged first, so the flag moves from the old text to the
                // new one; pressing the selected text again sets it false and then true.
                if(SelectedDragText != null)
                {
                    SelectedDragText.IsSelected = false;
                }
                SelectedDragText = text;
                SelectedDragText.IsSelected = true;
            }
        }

        private void tbAlignHorizontalLeft_Click(object sender, RoutedEventArgs e)
        {
            if(SelectedDragText != null)
            {
                SelectedDragText.SetValue(Canvas.LeftProperty, 0.0d);
            }
        }

        private void tbAlignHorizontalRight_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedDragText != null)
            {
                if(AttachCanvas != null)
                {
                    // Puts the text's right edge on the canvas's right edge: a canvas 800 wide and
                    // a text 200 wide give Left 600.
                    var rightLeft = AttachCanvas.ActualWidth - SelectedDragText.ActualWidth;
                    SelectedDragText.SetValue(Canvas.LeftProperty, rightLeft);
                }
            }
        }

        private void tbAlignHorizontalCenter_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedDragText != null)
            {
                if (AttachCanvas != null)
                {
                    // (800 - 200) / 2 gives Left 300; a text wider than the canvas gets a negative
                    // Left.
                    var rightLeft = (AttachCanvas.ActualWidth - SelectedDragText.ActualWidth)/2;
                    SelectedDragText.SetValue(Canvas.LeftProperty, rightLeft);
                }
            }
        }

        private void tbCentre_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedDragText != null)
            {
                if (AttachCanvas != null)
                {
                    var rightLeft = (AttachCanvas.ActualWidth - SelectedDragText.ActualWidth) / 2;
                    SelectedDragText.SetValue(Canvas.LeftProperty, rightLeft);
                    // Vertical centring uses the same rule: a canvas 600 high and a text 50 high
                    // give Top 275.
                    var rightTop = (AttachCanvas.ActualHeight - SelectedDragText.ActualHeight) / 2;
                    SelectedDragText.SetValue(Canvas.TopProperty, rightTop);
                }
            }
        }
    }
    /// <summary>
    /// Passes a SolidColorBrush through unchanged and turns any other value, null included, into
    /// null; ConvertBack returns its value as is.
    /// </summary>
    public class ColorBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is SolidColorBrush brush)
            {
                return brush;
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
    /// <summary>
    /// Tells whether a bound value equals the converter parameter by comparing their string forms,
    /// giving a check state tied to one option.
    /// </summary>
    public class SomeValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null && parameter != null)
            {
                // Comparing strings lets a parameter written as text match a typed value: a value
                // 12 and a parameter "12" both give "12" and yield true.
                if (value.ToString() == parameter.ToString())
                {
                    return true;
                }
            }
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A checked state returns the parameter as the new value. An unchecked state resets a
            // FontWeight or FontStyle target to Normal and a TextDecorationCollection target to
            // null. A null value or any other target type returns Binding.DoNothing, so the source
            // keeps its value.
            if(value != null)
            {
                if ((bool)value)
                {
                    return parameter;
                }
                else
                {
                    if (targetType == typeof(FontWeight))
                    {
                        return FontWeights.Normal;
                    }
                    if (targetType == typeof(FontStyle))
                    {
                        return FontStyles.Normal;
                    }
                    if (targetType == typeof(TextDecorationCollection))
                    {
                        return null;
                    }
                }
            }

            return Binding.DoNothing;
        }
    }

    public class TextAlignmentConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null && parameter != null)
            {
                if (value.ToString() == parameter.ToString())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Unlike the converter above, an unchecked or null value returns null rather than
        /// Binding.DoNothing.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                if ((bool)value)
                {
                    return parameter;
                }
            }
            return null;
        }
    }

}
