/*
 * A lookless control with dependency properties for a price option: price text, category
 * description, recommendation text, promotion price and text, a tag flag and a checked state. It
 * has no logic of its own. What it shows, and any response to clicks, comes from the template a
 * style gives it.
 */
using PictureViewer;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PictureViewer.Controls
{
    public class VipPriceButton : Control
    {
        /// <summary>
        /// The registered name must match the CLR wrapper's name for XAML and bindings to reach the
        /// property; the default is false.
        /// </summary>
        public static readonly DependencyProperty IsShowTagProperty =
    DependencyProperty.Register("IsShowTag", typeof(Boolean), typeof(VipPriceButton), new PropertyMetadata(false));
        /// <summary>
        /// The wrappers only call GetValue and SetValue. Bindings, styles and animations bypass
        /// them, so logic added here would not run for those.
        /// </summary>
        public bool IsShowTag
        {
            get { return (bool)GetValue(IsShowTagProperty); }
            set { SetValue(IsShowTagProperty, value); }
        }


        /// <summary>
        /// String properties default to an empty string rather than null, so a template shows blank
        /// text until a value is set.
        /// </summary>
        public static readonly DependencyProperty PriceProperty =
    DependencyProperty.Register("Price", typeof(string), typeof(VipPriceButton), new PropertyMetadata(string.Empty));
        public string Price
        {
            get { return (string)GetValue(PriceProperty); }
            set { SetValue(PriceProperty, value); }
        }

        public static readonly DependencyProperty VipCategoryDescriptionProperty =
DependencyProperty.Register("VipCategoryDescription", typeof(string), typeof(VipPriceButton), new PropertyMetadata(string.Empty));
        public string VipCategoryDescription
        {
            get { return (string)GetValue(VipCategoryDescriptionProperty); }
            set { SetValue(VipCategoryDescriptionProperty, value); }
        }

        public static readonly DependencyProperty RecommandProperty =
DependencyProperty.Register("Recommand", typeof(string), typeof(VipPriceButton), new PropertyMetadata(string.Empty));
        public string Recommand
        {
            get { return (string)GetValue(RecommandProperty); }
            set { SetValue(RecommandProperty, value); }
        }


        public static readonly DependencyProperty SalePromotionOriginalPriceProperty =
DependencyProperty.Register("SalePromotionOriginalPrice", typeof(string), typeof(VipPriceButton), new PropertyMetadata(string.Empty));
        public string SalePromotionOriginalPrice
        {
            get { return (string)GetValue(SalePromotionOriginalPriceProperty); }
            set { SetValue(SalePromotionOriginalPriceProperty, value); }
        }

        public static readonly DependencyProperty SalePromotionTextProperty =
DependencyProperty.Register("SalePromotionText", typeof(string), typeof(VipPriceButton), new PropertyMetadata(string.Empty));
        public string SalePromotionText
        {
            get { return (string)GetValue(SalePromotionTextProperty); }
            set { SetValue(SalePromotionTextProperty, value); }
        }

        /// <summary>
        /// Nothing in this class toggles IsChecked; it changes only when it is set or bound from
        /// outside.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty =
DependencyProperty.Register("IsChecked", typeof(bool), typeof(VipPriceButton), new PropertyMetadata(false));
        public bool IsChecked
        {
            get { return  (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

    }
}
