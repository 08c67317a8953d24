// Stand-in for the maker's billing server client TorlaVex.ServerCommunicate (not served): tiers
// come from the small price table below, and a purchase returns a pay link built from its
// arguments. Nothing here marks an account paid.
using System;
using System.Globalization;
using System.Linq;
using TorlaVex.Common.Enums;

namespace TorlaVex.ServerCommunicate
{
    public class ServerPrivilege
    {
        public string FunctionId { get; set; }

        public string Description { get; set; }

        public PrivilegeCategory Category { get; set; }

        public double OriginalPrice { get; set; }

        public double Discount { get; set; }

        public string Unit { get; set; }

        public string FormatterPrice => OriginalPrice.ToString("F2", CultureInfo.InvariantCulture) + " " + Unit;

        public string FormatterDiscountPrice => (OriginalPrice * Discount).ToString("F2", CultureInfo.InvariantCulture) + " " + Unit;
    }

    public class ServerCommunicateManager
    {
        private const string PayLinkBase = "https://pay.torlavex.invalid/";

        private static readonly ServerPrivilege[] PriceTable =
        {
            new ServerPrivilege { FunctionId = "0380", Description = "VIP 1 month", Category = PrivilegeCategory.OneMonth, OriginalPrice = 18, Discount = 1, Unit = "CNY" },
            new ServerPrivilege { FunctionId = "0381", Description = "VIP 3 months", Category = PrivilegeCategory.ThreeMonth, OriginalPrice = 38, Discount = 1, Unit = "CNY" },
            new ServerPrivilege { FunctionId = "0382", Description = "VIP 1 year", Category = PrivilegeCategory.OneYear, OriginalPrice = 98, Discount = 0.8, Unit = "CNY" },
            new ServerPrivilege { FunctionId = "0390", Description = "VIP forever", Category = PrivilegeCategory.Forever, OriginalPrice = 198, Discount = 1, Unit = "CNY" },
        };

        private readonly string appPackageName;

        public ServerCommunicateManager(string alipayAppId, string appPackageName, string authSalt, string versionCode)
        {
            this.appPackageName = appPackageName;
        }

        /// <summary>
        /// The tiers with the given ids, in table order; every tier when no id is given.
        /// </summary>
        public ServerPrivilege[] GetPrivileges(params string[] ids)
        {
            if (ids == null || ids.Length == 0)
            {
                return PriceTable.ToArray();
            }
            return PriceTable.Where(v => ids.Contains(v.FunctionId)).ToArray();
        }

        public string PurchaseEvritraAccount(string accountId, string accountToken, string functionId, int price, string discountPrice, string description, string installTime)
        {
            return PayLinkBase + "evritra?" + Query(("app", appPackageName), ("account", accountId), ("function", functionId),
                ("price", price.ToString(CultureInfo.InvariantCulture)), ("amount", discountPrice), ("subject", description), ("install", installTime));
        }

        public string PurchaseTorlavexAccount(string accountId, double amount, string description, int category, string installTime, AccountCategory accountCategory)
        {
            return PayLinkBase + accountCategory.ToString().ToLowerInvariant() + "?" + Query(("app", appPackageName), ("account", accountId),
                ("amount", amount.ToString("F2", CultureInfo.InvariantCulture)), ("category", category.ToString(CultureInfo.InvariantCulture)),
                ("subject", description), ("install", installTime));
        }

        private static string Query(params (string Key, string Value)[] parameters)
        {
            return string.Join("&", parameters.Select(p => p.Key + "=" + Uri.EscapeDataString(p.Value ?? string.Empty)));
        }
    }
}
