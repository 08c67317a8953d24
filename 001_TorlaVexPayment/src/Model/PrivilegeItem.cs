/*
 * Holds one purchasable privilege's prices, display text and identifiers, filled either from the
 * server or from the store listing.
 */
using TorlaVex.Common.Enums;

namespace TorlaVex.Payment.Model
{
    public class PrivilegeItem
    {
        public double OriginalPrice { get; set; }

        public string FormatterPrice { get; set; }

        public string FormatterDiscountPrice { get; set; }

        /// <summary>
        /// Computed rather than stored: an OriginalPrice of 30 with a Discount of 0.8 gives 24.
        /// </summary>
        public double DiscountPrice => OriginalPrice * Discount;

        public double Discount { get; set; }

        public string Unit { get; set; }

        public string FunctionId { get; set; }

        public string StoreId { get; set; }

        public string Description { get; set; }

        public PrivilegeCategory Category { get; set; }
    }
}
