/*
 * Lists purchasable privileges and buys them, through the Windows Store when running as UWP and
 * through ServerCommunicateManager otherwise. Initialize must run before Instance is read, and it
 * builds the single server client. The promotion overload picks one active promotion and passes
 * its function ids to the id-based listing. The store context is created lazily by the store
 * listing and reused by the store purchase overload, so a store listing must come before a store
 * purchase.
 */
using TorlaVex.Common.Enums;
using TorlaVex.Common.Utility;
using TorlaVex.Payment.Interface;
using TorlaVex.Payment.Model;
using TorlaVex.ServerCommunicate;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Windows.Data.Json;
using Windows.Services.Store;

namespace TorlaVex.Payment
{
    public class PaymentManager
    {
        /// <summary>
        /// Server client built once in the constructor; every non-store listing and purchase goes
        /// through it.
        /// </summary>
        private ServerCommunicateManager scm;

        private static PaymentManager instance;

        /// <summary>
        /// Set lazily by DoGetAllPrivilegeItem and read by the store BuyPrivileges; it stays null
        /// until a store listing has run.
        /// </summary>
        private StoreContext microsoftStoreContext;

        private PaymentManager(string alipayAppId, string appPackageName, string authSalt, string versionCode)
        {
            scm = new ServerCommunicateManager(alipayAppId, appPackageName, authSalt, versionCode);
        }

        public static PaymentManager Instance
        {
            get
            {
                // Reading this before Initialize throws; calling Initialize again replaces the
                // instance, and with it the cached store context.
                if (instance == null)
                {
                    throw new NullReferenceException("Must initialize PaymentManager manager befor you use");
                }
                return instance;
            }
        }


        public static void Initialize(string alipayAppId, string appPackageName, string authSalt, string versionCode)
        {
            instance = new PaymentManager(alipayAppId, appPackageName, authSalt, versionCode);
        }

        /// <summary>
        /// 获取某个特权的信息，包括描述、原价、现价
        /// </summary>
        /// <param name="ids">不填为获取全部特权</param>
        public Task<PrivilegeItem[]> GetPrivileges(params string[] ids)
        {
            // UWP runs list store products through DoGetAllPrivilegeItem; other runs query the
            // server on a pool thread and copy each result into a PrivilegeItem, leaving StoreId
            // unset.
            if (UWPPlatformCheckTool.IsRunningAsUwp)
            {
                return DoGetAllPrivilegeItem();
            }
            else
            {
                return Task.Run(() =>
                {
                    return scm.GetPrivileges(ids).Select(v => new PrivilegeItem()
                    {
                        OriginalPrice = v.OriginalPrice,
                        FormatterPrice = v.FormatterPrice,
                        FunctionId = v.FunctionId,
                        Description = v.Description,
                        Category = v.Category,
                        Discount = v.Discount,
                        FormatterDiscountPrice = v.FormatterDiscountPrice,
                        Unit = v.Unit
                    }).ToArray();
                });
            }
        }

        /// <summary>
        /// 从一组sale中选出符合当前时间的sale的特权限制
        /// </summary>
        /// <param name="sale">促销列表</param>
        public Task<PrivilegeItem[]> GetPrivileges(DataServicesPlatform dataServicesPlatform, params ISalePromotion[] sale)
        {
            if (sale.Length > 0)
            {
                // Among active promotions the lowest Priority wins: with active priorities 2 and
                // 1, the one with 1 is used, and ties keep array order.
                var activeSale = sale.Where(v => v.IsActived()).OrderBy(v => v.Priority).FirstOrDefault();
                if (activeSale != null)
                {
                    return GetPrivileges(activeSale.GetPrivilegeFunctionIds(dataServicesPlatform));
                }
            }
            // An empty list or no active promotion gives null instead of a task, so callers must
            // check before awaiting.
            return null;
        }

        public StoreContext GetDefaultStoreContext()
        {
            var storeContext = StoreContext.GetDefault();
            // The process's main window becomes the owner of the store's purchase dialogs, which
            // desktop apps must supply.
            var hWnd = Process.GetCurrentProcess().MainWindowHandle;

            // On .NET a projected Windows Runtime object is no COM wrapper, so the interface is
            // reached through the projection's interop helper rather than a cast.
            WinRT.Interop.InitializeWithWindow.Initialize(storeContext, hWnd);
            return storeContext;
        }

        /// <summary>
        /// 获取微软商店的商品列表
        /// </summary>
        private async Task<PrivilegeItem[]> DoGetAllPrivilegeItem()
        {
            if (microsoftStoreContext == null)
            {
                microsoftStoreContext = GetDefaultStoreContext();
            }

            List<PrivilegeItem> items = new List<PrivilegeItem>();

            // Only this app's associated products of the three listed kinds are returned; an empty
            // result yields null, not an empty array.
            var result = await microsoftStoreContext.GetAssociatedStoreProductsAsync(new string[] { "Durable", "Consumable", "Subscription" });

            if (result.Products.Count == 0)
            {
                return null;
            }

            // Products are ordered by their first SKU's CustomDeveloperData string, descending, so
            // the store listing controls the display order.
            foreach (var pair in result.Products.OrderByDescending(x => x.Value.Skus[0].CustomDeveloperData))
            {
                var product = pair.Value;

                // Products whose description is exactly HIDDEN are left out of the list.
                if (product.Description == "HIDDEN")
                {
                    continue;
                }


                // The list price comes from the first SKU availability in the product's extended
                // JSON, not from the formatted Price.
                JsonObject skuAvailability = JsonObject.Parse(product.ExtendedJsonData)["DisplaySkuAvailabilities"].GetArray()[0].GetObject();
                double defaultPrice = skuAvailability["Availabilities"].GetArray()[0].GetObject()["OrderManagementData"].GetObject()["Price"].GetObject()["ListPrice"].GetNumber();
                JsonObject sku = skuAvailability["Sku"].GetObject();
                // Stays at the enum's zero value when the recurrence unit is none of Year, Month
                // or Quarter.
                PrivilegeCategory category = 0;

                // A SKU with a recurrence policy is a subscription, mapped by its duration unit;
                // one without is a permanent purchase.
                if (sku["RecurrencePolicy"].ValueType != JsonValueType.Null)
                {

                    var unitType = sku["RecurrencePolicy"].GetObject()["Duration"].GetObject()["UnitType"].GetString();
                    if (unitType == "Year")
                    {
                        category = PrivilegeCategory.OneYear;
                    }
                    if (unitType == "Month")
                    {
                        category = PrivilegeCategory.OneMonth;
                    }
                    if (unitType == "Quarter")
                    {
                        category = PrivilegeCategory.ThreeMonth;
                    }

                }
                else
                {
                    category = PrivilegeCategory.Forever;
                }



                // Discount is 1, so DiscountPrice equals OriginalPrice and both formatted prices
                // show the same store string; FunctionId is not set for store items.
                PrivilegeItem item = new PrivilegeItem()
                {

                    StoreId = product.StoreId,
                    Discount = 1,
                    FormatterPrice = product.Price.FormattedPrice,
                    Description = product.Title,
                    Unit = product.Price.CurrencyCode,
                    OriginalPrice = defaultPrice,
                    Category = category,
                    FormatterDiscountPrice = product.Price.FormattedPrice
                };
                items.Add(item);
            }
            return items.ToArray();
        }

        /// <summary>
        /// 一个账户的普通购买操作
        /// </summary>
        /// <param name="accountId">账户的id</param>
        /// <param name="privilegeItem">某个特权</param>
        public Task<string> BuyPrivileges(PrivilegeItem privilegeItem, string accountId, string accountToken, AccountCategory accountCategory, DataServicesPlatform dataServicesPlatform, DateTime installDateTime)
        {
            return Task.Run(() =>
            {
                // TORLAVEX_HOMECHOICE accounts buy through Evritra; TORLAVEX and UNKNOW accounts and
                // the WeChat and Ali pay channels through Torlavex; any other category returns null.
                if (accountCategory == AccountCategory.TORLAVEX_HOMECHOICE)
                {
                    // OriginalPrice is truncated to int, so 29.9 becomes 29, while the discounted
                    // price is sent as text; the platform suffix is appended with no separator.
                    return scm.PurchaseEvritraAccount(accountId, accountToken, privilegeItem.FunctionId,
                        (int)privilegeItem.OriginalPrice, privilegeItem.DiscountPrice.ToString(),
                        privilegeItem.Description + DataServicesPlatformHelper.GetPaymentSuffix(dataServicesPlatform), installDateTime.ToString());
                }
                else if (accountCategory == AccountCategory.TORLAVEX || accountCategory == AccountCategory.UNKNOW
                    || accountCategory == AccountCategory.WeChat || accountCategory == AccountCategory.Ali)
                {
                    // Here the price is passed as a double and the category as its int value; the
                    // suffix follows a hyphen.
                    return scm.PurchaseTorlavexAccount(accountId, privilegeItem.DiscountPrice,
                        privilegeItem.Description + "-" + DataServicesPlatformHelper.GetPaymentSuffix(dataServicesPlatform), (int)privilegeItem.Category, installDateTime.ToString(), accountCategory);
                }
                return null;
            });
        }

        public async Task<bool> BuyPrivileges(PrivilegeItem privilegeItem)
        {
            // Needs microsoftStoreContext already set by a UWP GetPrivileges call; without it, as
            // outside a Store build, nothing is bought.
            if (microsoftStoreContext == null)
            {
                return false;
            }
            // Purchases by StoreId, which only store-listed items carry.
            StorePurchaseResult result = await microsoftStoreContext.RequestPurchaseAsync(privilegeItem.StoreId);

            // Any status other than Succeeded, such as an already owned product or a cancelled
            // dialog, or any extended error, reports false.
            if (result.Status == StorePurchaseStatus.Succeeded && result.ExtendedError == null)
            {
                return true;
            }
            return false;
        }
    }
}
