/*
 * Runs a simpler purchase dialog that loads privilege tiers, highlights and preselects the
 * highest-priced one, and buys the selected tier directly without a QR code or login handling.
 * LoadedCommand reports a page view and starts GetPrice, and BuyCommand calls the payment manager
 * with only the chosen tier. The purchase is reported with a fixed ApplePay category and a fixed
 * platform value. A successful purchase refreshes the account and closes the dialog with Result 1;
 * CloseCommand closes it with the same result.
 */
using TorlaVex.Account;
using TorlaVex.Payment.Model;
using PictureViewer.Classes;
using PictureViewer.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GalaSoft.MvvmLight.Command;
using TorlaVex.Payment;
using GalaSoft.MvvmLight;
using TorlaVex.Analysis;
using HandyControl.Tools.Extension;

namespace PictureViewer.ViewModels
{
    /// <summary>
    /// Result and CloseAction satisfy IDialogResultable&lt;int&gt;; both the buy path and the close
    /// path set Result to 1 before invoking CloseAction.
    /// </summary>
    public class BuyVipViewModel : ViewModelBase, IDialogResultable<int>
    {
        #region 支付渠道
        public RelayCommand SelectedPriceCommand
        {
            get => _SelectedPriceCommand;
            set
            {
                if (Equals(_SelectedPriceCommand, value))
                    return;
                _SelectedPriceCommand = value;
                RaisePropertyChanged(() => SelectedPriceCommand);
            }
        }

        public RelayCommand BuyCommand
        {
            get => _BuyCommand;
            set
            {
                if (Equals(_BuyCommand, value))
                    return;
                _BuyCommand = value;
                RaisePropertyChanged(() => BuyCommand);
            }
        }

        public string ErrMsg
        {
            get => _ErrMsg;
            set
            {
                if (String.Equals(_ErrMsg, value, StringComparison.Ordinal))
                    return;
                _ErrMsg = value;
                // IsBusy reads ErrMsg, so a load error also ends the busy state.
                RaisePropertyChanged(() => IsBusy);
                RaisePropertyChanged(() => ErrMsg);
            }
        }

        /// <summary>
        /// True only while the tier list is empty and no error message is set.
        /// </summary>
        public bool IsBusy => PrivilegeItems.Count == 0 && ErrMsg == null;

        public RelayCommand CloseCommand
        {
            get => _CloseCommand;
            set
            {
                if (Equals(_CloseCommand, value))
                    return;
                _CloseCommand = value;
                RaisePropertyChanged(() => CloseCommand);
            }
        }

        public RelayCommand LoadedCommand
        {
            get => _LoadedCommand;
            set
            {
                if (Equals(_LoadedCommand, value))
                    return;
                _LoadedCommand = value;
                RaisePropertyChanged(() => LoadedCommand);
            }
        }

        public bool IsShowReadyBuy
        {
            get => _IsShowReadyBuy;
            set
            {
                if (_IsShowReadyBuy == value)
                    return;
                _IsShowReadyBuy = value;
                RaisePropertyChanged(() => IsShowReadyBuy);
            }
        }

        public MsWrapPriceItemModel SelectedPrice
        {
            get => _SelectedPrice;
            set
            {
                if (Equals(_SelectedPrice, value))
                    return;
                _SelectedPrice = value;
                RaisePropertyChanged(() => SelectedPrice);
            }
        }

        /// <summary>
        /// 三档付费方式
        /// </summary>
        public ObservableCollection<MsWrapPriceItemModel> PrivilegeItems
        {
            get => _PrivilegeItems;
            set
            {
                if (Equals(_PrivilegeItems, value))
                    return;
                _PrivilegeItems = value;
                RaisePropertyChanged(() => IsBusy);
                RaisePropertyChanged(() => PrivilegeItems);
            }
        }
        #endregion

        #region
        public int Result
        {
            get => _Result;
            set
            {
                if (_Result == value)
                    return;
                _Result = value;
                RaisePropertyChanged(() => Result);
            }
        }

        public Action CloseAction
        {
            get => _CloseAction;
            set
            {
                if (Equals(_CloseAction, value))
                    return;
                _CloseAction = value;
                RaisePropertyChanged(() => CloseAction);
            }
        }
        #endregion

        #region 私域

        private ObservableCollection<MsWrapPriceItemModel> _PrivilegeItems = new ObservableCollection<MsWrapPriceItemModel>();
        private RelayCommand _SelectedPriceCommand;
        private RelayCommand _BuyCommand;
        private string _ErrMsg;
        private RelayCommand _CloseCommand;
        private RelayCommand _LoadedCommand;
        private bool _IsShowReadyBuy;
        private MsWrapPriceItemModel _SelectedPrice;
        private int _Result;
        private Action _CloseAction;

        public BuyVipViewModel()
        {
            SelectedPriceCommand = new RelayCommand(SelectedPriceCommandHandler);
            BuyCommand = new RelayCommand(BuyCommandHandler);
            CloseCommand = new RelayCommand(CloseCommandHandler);
            LoadedCommand = new RelayCommand(LoadedCommandHandler);
        }

        private void LoadedCommandHandler()
        {
            AnalysisManager.ReportCustomEvent("PageLoad", new List<KeyValuePair<string, object>> { new KeyValuePair<string, object>("Page", "VIP") });
            GetPrice();
        }

        /// <summary>
        /// This command runs no code, so choosing a tier only changes what BuyCommandHandler later
        /// reads from SelectedPrice.
        /// </summary>
        private void SelectedPriceCommandHandler()
        {

        }

        /// <summary>
        /// Buys the tier in SelectedPrice and reports the attempt before checking the result,
        /// passing ret as the success flag, so failed purchases are reported too.
        /// </summary>
        private async void BuyCommandHandler()
        {
            var productItem = SelectedPrice.ToPrivilegeItem();
            var ret = await PaymentManager.Instance.BuyPrivileges(productItem);
            // The price is sent in hundredths, so a DiscountPrice of 30 becomes 3000, and the
            // category and platform are fixed values rather than the app's own settings.
            AnalysisManager.ReportPurchase(TorlaVex.Common.Enums.AccountCategory.ApplePay, (int)(productItem.DiscountPrice * 100), productItem.Unit, TorlaVex.Common.Enums.DataServicesPlatform.QUALARELViewer.ToString(), null, ret, "");

            // Only a successful purchase refreshes the account and closes the dialog; on failure
            // the dialog stays open and ErrMsg is not changed.
            if (ret)
            {
                //刷新登录用户
                await AccountManager.Instance.RefreshCurrentAccount();
                Result = 1;
                CloseAction?.Invoke();
            }
        }

        private void CloseCommandHandler()
        {
            // Closing yields the same Result of 1 as a successful purchase, so Result alone does
            // not tell the caller whether anything was bought.
            Result = 1;
            CloseAction?.Invoke();
        }

        private async void GetPrice()
        {
            // Unlike the QR-code dialog, this requests tiers with no product codes.
            var priviligeItems = await PaymentManager.Instance.GetPrivileges();
            // A null or empty answer sets ErrMsg and leaves the list empty.
            if (priviligeItems == null || priviligeItems.Count() == 0)
            {
                ErrMsg = $"{LanguageHelper.GetValue("GetPriceFail")}";
                return;
            }

            var items = priviligeItems.Select(v => new MsWrapPriceItemModel(v));

            // Sorting by OriginalPrice in descending order makes the first item the highest-priced
            // tier, and the count check above ensures it exists.
            var des = items.OrderByDescending(v => v.OriginalPrice).ToArray();
            var hightPrice = des.FirstOrDefault();
            //#20817 置顶价格高亮
            hightPrice.IsRecommand = true;
            hightPrice.SalePromotionText = $"{LanguageHelper.GetValue("YearSalePromotion")}";

            foreach (var item in des)
            {
                PrivilegeItems.Add(item);
                // Assigns the same tier on each pass; the setter's Equals check means only the
                // first assignment raises a change notification.
                SelectedPrice = hightPrice;
            }
            // Items are appended rather than replacing the collection, so IsBusy must be raised
            // here for the view to leave its busy state.
            RaisePropertyChanged(() => IsBusy);
        }
        #endregion
    }
}
