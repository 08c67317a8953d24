/*
 * Keeps a canvas's children in step with a bound collection: each item gets a DragTextBox whose
 * DataContext is the item and whose font size, family and colour bind to the item's Size,
 * FontFamily and FontColor. Replacing ItemsSource rebuilds all the children. Later Add, Remove and
 * Reset notifications add, remove or clear boxes one change at a time. SeletedItemValue holds the
 * item of the box most recently added or focused, and a box that loses focus with no text is
 * collapsed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace PictureViewer.Controls
{
    /// <summary>
    /// 专门为图片编辑用的Canvas,具有绑定集合自动添加TextBox的能力
    /// </summary>
    public class EditTextCanvas : Canvas
    {
        public EditTextCanvas() : base() { }

        #region ========DependencyProperty========

        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(EditTextCanvas), new PropertyMetadata(null, OnItemsSourceChanged), null);

        public static readonly DependencyProperty SeletedItemValueProperty =
            DependencyProperty.Register("SeletedItemValue", typeof(object), typeof(EditTextCanvas), new PropertyMetadata(null));

        #endregion

        #region ========  属性  ========
        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public object SeletedItemValue
        {
            get { return GetValue(SeletedItemValueProperty); }
            set { SetValue(SeletedItemValueProperty, value); }
        }


        /// <summary>
        /// The old collection is detached before the new one is attached, so notifications from a
        /// replaced collection stop reaching this canvas. AddItem selects each item it places, so
        /// the last item enumerated ends up in SeletedItemValue. Every rebuilt box is placed at the
        /// current pointer position.
        /// </summary>
        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var canvas = d as EditTextCanvas;
            if (e.OldValue is INotifyCollectionChanged oldCollection)
            {
                oldCollection.CollectionChanged -= canvas.ItemsSource_CollectionChanged;
            }
            if (e.NewValue is INotifyCollectionChanged newCollection)
            {
                newCollection.CollectionChanged += canvas.ItemsSource_CollectionChanged;
            }
            canvas.Children.Clear();
            if (e.NewValue is IEnumerable items)
            {
                foreach (var item in items)
                {
                    canvas.AddItem(item);
                }
            }
        }

        #endregion

        /// <summary>
        /// Only Add, Remove and Reset are acted on; any other action leaves the children as they
        /// are. Reset clears every box and the selection without reading the collection again.
        /// </summary>
        private void ItemsSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var item in e.NewItems)
                {
                    AddItem(item);
                }
            }
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (var item in e.OldItems)
                {
                    RemoveItem(item);
                }
            }
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                Children.Clear();
                SeletedItemValue = null;
            }
        }
        private void AddItem(object itemContextData)
        {
            DragTextBox dragTextBox = new DragTextBox { MinWidth = 20 };
            dragTextBox.DataContext = itemContextData;
            dragTextBox.SetBinding(Control.FontSizeProperty, new Binding("Size"));
            dragTextBox.SetBinding(Control.FontFamilyProperty, new Binding("FontFamily"));
            dragTextBox.SetBinding(Control.ForegroundProperty, new Binding("FontColor"));
            dragTextBox.Focus();
            SeletedItemValue = itemContextData;
            // WeakEventManager holds the canvas only weakly, so these focus subscriptions do not
            // keep it alive through its boxes.
            WeakEventManager<UIElement, EventArgs>.AddHandler(dragTextBox, nameof(UIElement.GotFocus), OnDragFocus);
            WeakEventManager<UIElement, EventArgs>.AddHandler(dragTextBox, nameof(UIElement.LostFocus), OnDragLostFocus);

            // The box's top-left corner goes where the pointer is, relative to this canvas; a
            // pointer at (120, 40) gives Left 120 and Top 40.
            Point mousePoint = Mouse.GetPosition(this);
            dragTextBox.SetValue(Canvas.TopProperty, mousePoint.Y);
            dragTextBox.SetValue(Canvas.LeftProperty, mousePoint.X);
            this.Children.Add(dragTextBox);
        }

        private void OnDragFocus(object sender, EventArgs eventArgs)
        {
            if (sender is DragTextBox dragTextBox)
            {
                SeletedItemValue = dragTextBox.DataContext;
            }
        }

        /// <summary>
        /// A box left empty is only collapsed: it stays in Children and its item stays in the
        /// collection.
        /// </summary>
        private void OnDragLostFocus(object sender, EventArgs eventArgs)
        {
            if (sender is DragTextBox dragTextBox)
            {
                if (string.IsNullOrEmpty(dragTextBox.InputText))
                {
                    dragTextBox.Visibility = Visibility.Collapsed;
                }
            }

        }

        /// <summary>
        /// Matches DataContext by reference equality and removes only the first match. Returning
        /// straight after Remove keeps the loop from going on over the changed Children collection.
        /// </summary>
        private void RemoveItem(object itemContextData)
        {
            foreach (var child in this.Children)
            {
                var dragTextBox = child as Control;
                if (dragTextBox != null)
                {
                    if (dragTextBox.DataContext == itemContextData)
                    {
                        this.Children.Remove(dragTextBox);
                        return;
                    }
                }
            }
        }
    }
}
