using GalaSoft.MvvmLight;
using TorlaVex.Payment.Model;

namespace PictureViewer.Model
{
    /// <summary>
    /// One price tier as the purchase dialogs show it, wrapping the PrivilegeItem it is bought with.
    /// </summary>
    public class MsWrapPriceItemModel : ViewModelBase
    {
        private readonly PrivilegeItem privilegeItem;
        private bool isRecommand;
        private string salePromotionText;

        public MsWrapPriceItemModel(PrivilegeItem privilegeItem)
        {
            this.privilegeItem = privilegeItem;
        }

        public double OriginalPrice => privilegeItem.OriginalPrice;

        /// <summary>
        /// The price to pay, after any discount.
        /// </summary>
        public string Price => privilegeItem.FormatterDiscountPrice;

        public string Description => privilegeItem.Description;

        /// <summary>
        /// The price before the discount, shown struck through; empty when there is no discount.
        /// </summary>
        public string SalePromotionOriginalPrice => privilegeItem.Discount < 1 ? privilegeItem.FormatterPrice : string.Empty;

        public bool IsRecommand
        {
            get => isRecommand;
            set => Set(ref isRecommand, value);
        }

        public string SalePromotionText
        {
            get => salePromotionText;
            set => Set(ref salePromotionText, value);
        }

        public PrivilegeItem ToPrivilegeItem()
        {
            return privilegeItem;
        }
    }
}
