/*
 * Checks PaymentManager against the ServerCommunicateManager in this document: tier data copied
 * from its price table, the promotion overload choosing one active sale, purchase links that
 * differ by account category, and a store purchase that yields false. Every test reads the shared
 * PaymentManager.Instance through Manager. Tiers are fetched by id through Tier.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using TorlaVex.Common.Enums;
using TorlaVex.Payment;
using TorlaVex.Payment.Interface;
using TorlaVex.Payment.Model;
using TorlaVex.ServerCommunicate;
using Xunit;

namespace PictureViewer.Tests
{
    public class PaymentManagerTests
    {
        /// <summary>
        /// A fixed date is passed as the install time of each purchase, so every run builds the
        /// same links.
        /// </summary>
        private static readonly DateTime InstallDate = new DateTime(2026, 1, 2);

        /// <summary>
        /// Activity, priority and ids are set directly. GetPrivilegeFunctionIds ignores the
        /// platform and returns Ids, and SaleName joins them with commas, so Ids { "0380" } gives
        /// "0380".
        /// </summary>
        private class Sale : ISalePromotion
        {
            public bool Active { get; set; }

            public int Priority { get; set; }

            public string[] Ids { get; set; }

            public string SaleName => string.Join(",", Ids);

            public bool IsActived() => Active;

            public string[] GetPrivilegeFunctionIds(DataServicesPlatform dataServicesPlatform) => Ids;
        }

        private static PaymentManager Manager()
        {
            // Initialize runs before every read of Instance, so each test gets an initialized
            // manager whatever order the tests run in.
            PaymentManager.Initialize(string.Empty, "PictureViewer", string.Empty, "1.0");
            return PaymentManager.Instance;
        }

        private static async Task<PrivilegeItem> Tier(string id)
        {
            // Single throws unless exactly one tier comes back, so an id missing from the table
            // fails the test at this point.
            return (await Manager().GetPrivileges(id)).Single();
        }

        [Fact]
        public async Task GetPrivilegesCopiesTheServersAnswerForTheTiersAskedFor()
        {
            var ids = new[] { "0380", "0381", "0382" };
            // The expected tiers come straight from a second server client built with the same
            // arguments. Its table returns 0380, 0381 and 0382 in table order.
            var expected = new ServerCommunicateManager(string.Empty, "PictureViewer", string.Empty, "1.0").GetPrivileges(ids);

            var items = await Manager().GetPrivileges(ids);

            Assert.Equal(expected.Length, items.Length);
            // Zip pairs the two arrays by position, so the manager must also keep the server's
            // order.
            foreach (var (server, item) in expected.Zip(items))
            {
                Assert.Equal((server.FunctionId, server.Description, server.Category, server.Unit), (item.FunctionId, item.Description, item.Category, item.Unit));
                Assert.Equal((server.OriginalPrice, server.Discount), (item.OriginalPrice, item.Discount));
                // For 0382 both sides must read "98.00 CNY" and "78.40 CNY", where 78.40 is 98 ×
                // 0.8 with two decimals.
                Assert.Equal((server.FormatterPrice, server.FormatterDiscountPrice), (item.FormatterPrice, item.FormatterDiscountPrice));
            }
        }

        [Fact]
        public async Task PromotionOverloadTakesTheLowestPriorityActiveSaleOrGivesNull()
        {
            var manager = Manager();

            // When no sale is active, the overload returns a null Task rather than an empty
            // result, and the same happens when no sales are given at all.
            Assert.Null(manager.GetPrivileges(DataServicesPlatform.QUALARELViewer, new Sale { Active = false, Priority = 0, Ids = new[] { "0380" } }));
            Assert.Null(manager.GetPrivileges(DataServicesPlatform.QUALARELViewer));

            // Two sales are active, with priorities 5 and 1, so priority 1 wins and only tier 0382
            // comes back. The inactive sale with priority 0 is skipped even though its priority is
            // the lowest.
            var items = await manager.GetPrivileges(DataServicesPlatform.QUALARELViewer,
                new Sale { Active = true, Priority = 5, Ids = new[] { "0380" } },
                new Sale { Active = false, Priority = 0, Ids = new[] { "0381" } },
                new Sale { Active = true, Priority = 1, Ids = new[] { "0382" } });

            Assert.Equal("0382", Assert.Single(items).FunctionId);
        }

        [Fact]
        public async Task BuyPrivilegesGoesThroughTheServerByAccountCategory()
        {
            var manager = Manager();
            // Tier 0382 has price 98 and discount 0.8.
            var tier = await Tier("0382");

            var evritra = await manager.BuyPrivileges(tier, "user1", "token", AccountCategory.TORLAVEX_HOMECHOICE, DataServicesPlatform.QUALARELViewer, InstallDate);
            var torlavex = await manager.BuyPrivileges(tier, "user1", "token", AccountCategory.TORLAVEX, DataServicesPlatform.QUALARELViewer, InstallDate);
            var weChat = await manager.BuyPrivileges(tier, "user1", "token", AccountCategory.WeChat, DataServicesPlatform.QUALARELViewer, InstallDate);
            var ali = await manager.BuyPrivileges(tier, "user1", "token", AccountCategory.Ali, DataServicesPlatform.QUALARELViewer, InstallDate);
            var other = await manager.BuyPrivileges(tier, "user1", "token", AccountCategory.ApplePay, DataServicesPlatform.QUALARELViewer, InstallDate);

            // TORLAVEX_HOMECHOICE goes through the evritra link, which carries the function id and
            // the whole price, 98.
            Assert.Contains("evritra?", evritra);
            Assert.Contains("function=0382", evritra);
            Assert.Contains("price=98", evritra);
            // The other three categories use the category name in lower case as the link path, so
            // WeChat becomes "wechat?".
            Assert.Contains("torlavex?", torlavex);
            Assert.Contains("wechat?", weChat);
            Assert.Contains("ali?", ali);
            Assert.All(new[] { torlavex, weChat, ali }, link =>
            {
                Assert.Contains("account=user1", link);
                // The discounted amount is 98 × 0.8 = 78.4, written with two decimals as 78.40.
                Assert.Contains("amount=78.40", link);
                // The category parameter carries the integer value of PrivilegeCategory.OneYear.
                Assert.Contains("category=" + (int)PrivilegeCategory.OneYear, link);
            });
            // An account category outside the four above, such as ApplePay, gives a null link.
            Assert.Null(other);
        }

        [Fact]
        public async Task StorePurchaseWithoutAStoreContextBuysNothing()
        {
            // With only the tier given, the store purchase path returns false here.
            Assert.False(await Manager().BuyPrivileges(await Tier("0380")));
        }
    }
}
