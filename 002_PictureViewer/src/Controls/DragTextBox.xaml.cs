/*
 * Moves a Thumb-based text input across its parent Canvas as it is dragged. The constructor wires
 * the drag and load handlers, OnApplyTemplate fetches the template's TextBox and Border, and the
 * load handler focuses that TextBox, so the template needs a TextBox named PART_Content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace PictureViewer.Controls
{
    /// <summary>
    /// DragTextBox.xaml 的交互逻辑
    /// </summary>
    public partial class DragTextBox : Thumb
    {
        public static readonly DependencyProperty InputTextProperty =
            DependencyProperty.Register("InputText", typeof(string), typeof(DragTextBox), new PropertyMetadata(null));

        private const string ElementBorderDrag = "PART_DragBorder";
        private const string ElementTextContent = "PART_Content";
        private TextBox content;
        private Border drag;

        /// <summary>
        /// 用于绑定输入的文本
        /// </summary>
        public string InputText
        {
            get { return (string)GetValue(InputTextProperty); }
            set { SetValue(InputTextProperty, value); }
        }
        public DragTextBox()
        {
            InitializeComponent();
            DragDelta += DragTextBox_DragDelta;
            Loaded += DragTextBox_Loaded;
        }
        private void DragTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            content.Focus();
        }

        private void DragTextBox_DragDelta(object sender, DragDeltaEventArgs e)
        {
            double left = Canvas.GetLeft(this);
            double top = Canvas.GetTop(this);

            // Canvas.GetLeft and GetTop return NaN when no position has been set, so that counts
            // as 0 before the drag offset is added; for example, an unset left with a
            // HorizontalChange of 5 becomes 5.
            left = double.IsNaN(left) ? 0 : left;
            top = double.IsNaN(top) ? 0 : top;

            left += e.HorizontalChange;
            top += e.VerticalChange;

            Canvas.SetLeft(this, left);
            Canvas.SetTop(this, top);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The as casts yield null when a part is absent or of another type.
            content = GetTemplateChild(ElementTextContent) as TextBox;
            drag = GetTemplateChild(ElementBorderDrag) as Border;
        }
    }

}
