/*
 * Runs a purchase dialog that loads three privilege price tiers, picks the highest by default and
 * shows a QR code for a payment link in the chosen channel. LoadedCommand reports a page view,
 * starts GetPrice and subscribes to login changes, and UnLoadedCommand and CloseCommand remove
 * that subscription. Selecting a price, switching channel or returning from the login dialog all
 * go through GenBarcodeCommandHandler. That handler asks the payment service for a link only when
 * a user is logged in, then turns it into QRCodeSource through PayLinkToBarcode and ToBitmapImage.
 * Closing sets Result to 1, runs CloseAction, then refreshes the account and reports a purchase if
 * the user has just become VIP.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using HandyControl.Controls;
using HandyControl.Tools.Extension;
using TorlaVex.Account;
using TorlaVex.Account.Enum;
using TorlaVex.Analysis;
using TorlaVex.Common.Enums;
using TorlaVex.Payment;
using TorlaVex.Payment.Model;
using PictureViewer.Classes;
using PictureViewer.Model;
using PictureViewer.View;
using QRCoder;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Timers;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace PictureViewer.ViewModels
{
    /// <summary>
    /// Result and CloseAction satisfy IDialogResultable&lt;int&gt;, and every close path here sets
    /// Result to 1 before invoking CloseAction.
    /// </summary>
    public class BuyVipView2Model : ViewModelBase, IDialogResultable<int>
    {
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

        public RelayCommand GenBarcodeCommand
        {
            get => _GenBarcodeCommand;
            set
            {
                if (Equals(_GenBarcodeCommand, value))
                    return;
                _GenBarcodeCommand = value;
                RaisePropertyChanged(() => GenBarcodeCommand);
            }
        }

        public RelayCommand ChangedPayChannelCommand
        {
            get => _ChangedPayChannelCommand;
            set
            {
                if (Equals(_ChangedPayChannelCommand, value))
                    return;
                _ChangedPayChannelCommand = value;
                RaisePropertyChanged(() => ChangedPayChannelCommand);
            }
        }

        public ImageSource QRCodeSource
        {
            get => _QRCodeSource;
            set
            {
                if (Equals(_QRCodeSource, value))
                    return;
                _QRCodeSource = value;
                RaisePropertyChanged(() => QRCodeSource);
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
                // IsBusy reads ErrMsg, so setting a message also re-raises IsBusy and ends the
                // busy state even while PrivilegeItems is still empty.
                RaisePropertyChanged(() => IsBusy);
                RaisePropertyChanged(() => ErrMsg);
            }
        }

        public bool IsUserLogin => AccountManager.Instance.IsLogin;
        /// <summary>
        /// Shows a fixed placeholder text when nobody is logged in; Instance_LoginStatusChanged
        /// re-raises this so the view follows logins made while the dialog is open.
        /// </summary>
        public string UserName => AccountManager.Instance.IsLogin ? AccountManager.Instance.CurrentAccount.UserName : "未登录";
        /// <summary>
        /// True only while no tier has loaded and no error is set; for example, after GetPrice adds
        /// three items the count is 3 and this becomes false.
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

        public RelayCommand LoginCommand
        {
            get => _LoginCommand;
            set
            {
                if (Equals(_LoginCommand, value))
                    return;
                _LoginCommand = value;
                RaisePropertyChanged(() => LoginCommand);
            }
        }
        /// <summary>
        /// Defaults to true, and GenBarcodeCommandHandler maps true to AccountCategory.WeChat and
        /// false to AccountCategory.Ali.
        /// </summary>
        private bool _IsWechatPayChannel = true;
        public bool IsWechatPayChannel
        {
            get => _IsWechatPayChannel;
            set
            {
                // Changing the channel here does not regenerate the QR code by itself;
                // ChangedPayChannelCommand does that.
                if (_IsWechatPayChannel == value)
                    return;
                _IsWechatPayChannel = value;
                RaisePropertyChanged(nameof(IsWechatPayChannel));
            }
        }
        public RelayCommand UnLoadedCommand
        {
            get => _UnLoadedCommand;
            set
            {
                if (Equals(_UnLoadedCommand, value))
                    return;
                _UnLoadedCommand = value;
                RaisePropertyChanged(() => UnLoadedCommand);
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
                // IsBusy depends on the collection, so replacing it re-raises IsBusy; GetPrice
                // only appends to the existing collection and raises IsBusy itself.
                RaisePropertyChanged(() => IsBusy);
                RaisePropertyChanged(() => PrivilegeItems);
            }
        }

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

        #region 私域
        private ObservableCollection<MsWrapPriceItemModel> _PrivilegeItems = new ObservableCollection<MsWrapPriceItemModel>();
        private RelayCommand _SelectedPriceCommand;
        private RelayCommand _GenBarcodeCommand;
        private RelayCommand _ChangedPayChannelCommand;
        private ImageSource _QRCodeSource;
        private string _ErrMsg;
        private RelayCommand _CloseCommand;
        private RelayCommand _LoadedCommand;
        private RelayCommand _LoginCommand;
        private RelayCommand _UnLoadedCommand;
        private bool _IsShowReadyBuy;
        private MsWrapPriceItemModel _SelectedPrice;
        private int _Result;
        private Action _CloseAction;

        public BuyVipView2Model()
        {
            SelectedPriceCommand = new RelayCommand(SelectedPriceCommandHandler);
            GenBarcodeCommand = new RelayCommand(GenBarcodeCommandHandler);
            CloseCommand = new RelayCommand(CloseCommandHandler);
            LoadedCommand = new RelayCommand(LoadedCommandHandler);
            UnLoadedCommand = new RelayCommand(UnLoadedCommandHandler);
            LoginCommand = new RelayCommand(LoginCommandHandler);
            ChangedPayChannelCommand = new RelayCommand(ChangedPayChannelCommandHandler);
        }

        /// <summary>
        /// Subscribed in LoadedCommandHandler and removed in both UnLoadedCommandHandler and
        /// CloseCommandHandler; it only refreshes the login-dependent bindings.
        /// </summary>
        private void Instance_LoginStatusChanged(LoginStatus obj)
        {
            RaisePropertyChanged(() => IsUserLogin);
            RaisePropertyChanged(() => UserName);
        }

        private void ChangedPayChannelCommandHandler()
        {
            GenBarcodeCommandHandler();
        }

        /// <summary>
        /// The login dialog's result is ignored; if the user did not log in,
        /// GenBarcodeCommandHandler finds IsLogin false and leaves the QR code unchanged.
        /// </summary>
        private async void LoginCommandHandler()
        {
            await Dialog.Show<WeChatAliPayLoginView>("").GetResultAsync<int>();
            GenBarcodeCommandHandler();
        }

        private void UnLoadedCommandHandler()
        {
            AccountManager.Instance.LoginStatusChanged -= Instance_LoginStatusChanged;
        }

        private void LoadedCommandHandler()
        {
            AnalysisManager.ReportCustomEvent("PageLoad", new List<KeyValuePair<string, object>> { new KeyValuePair<string, object>("Page", "VIP") });
            // GetPrice is async void, so it returns at its first await and the login subscription
            // below is made before the prices arrive.
            GetPrice();

            AccountManager.Instance.LoginStatusChanged += Instance_LoginStatusChanged;
        }

        private void SelectedPriceCommandHandler()
        {
            GenBarcodeCommandHandler();
        }

        /// <summary>
        /// Does nothing when logged out; when logged in it relies on SelectedPrice, which GetPrice
        /// sets to the highest-priced tier.
        /// </summary>
        private async void GenBarcodeCommandHandler()
        {
            if (AccountManager.Instance.IsLogin)
            {
                var item = SelectedPrice.ToPrivilegeItem();

                var userId = AccountManager.Instance.CurrentAccount.Id;
                var token = AccountManager.Instance.CurrentAccount.Token;
                var payChannel = IsWechatPayChannel ? AccountCategory.WeChat : AccountCategory.Ali;
                // The payment service receives the tier, the account id and token, the channel,
                // and the app platform and install time, and returns the link string that becomes
                // the QR code.
                var ret = await PaymentManager.Instance.BuyPrivileges(item, userId, token, payChannel, App.Platform, App.InstallDateTime);
                PayLinkToBarcode(ret);
            }
        }

        private async void CloseCommandHandler()
        {
            // Unsubscribing first stops later login changes from touching this closed dialog.
            AccountManager.Instance.LoginStatusChanged -= Instance_LoginStatusChanged;
            // Result is 1 whether or not anything was bought, and the dialog closes before the
            // account refresh below finishes.
            Result = 1;
            CloseAction?.Invoke();
            // Checking for a non-VIP user before the refresh and for a VIP user after it detects
            // an upgrade made while the dialog was open.
            if (AccountManager.Instance.IsLogin && !AccountManager.Instance.CurrentAccount.IsVip)
            {
                //刷新登录用户
                await AccountManager.Instance.RefreshCurrentAccount();
                if (AccountManager.Instance.IsLogin && AccountManager.Instance.CurrentAccount.IsVip)
                {
                    var item = SelectedPrice.ToPrivilegeItem();
                    var payChannel = IsWechatPayChannel ? AccountCategory.WeChat : AccountCategory.Ali;
                    // The price is reported in hundredths, so a DiscountPrice of 30 is sent as
                    // 3000, and a new Guid string is generated for each report.
                    AnalysisManager.ReportPurchase(payChannel, (int)(item.DiscountPrice * 100), item.Unit, App.Platform.ToString(), Guid.NewGuid().ToString(), true, null);
                }
            }

        }

        /// <summary>
        /// Requests three fixed product codes; a null or empty answer sets ErrMsg and leaves
        /// PrivilegeItems empty, which also ends IsBusy.
        /// </summary>
        private async void GetPrice()
        {
            var priviligeItems = await PaymentManager.Instance.GetPrivileges("0380", "0381", "0382");
            if (priviligeItems == null || priviligeItems.Count() == 0)
            {
                ErrMsg = $"{LanguageHelper.GetValue("GetPriceFail")}";
                return;
            }

            var items = priviligeItems.Select(v => new MsWrapPriceItemModel(v));

            // Sorting by OriginalPrice in descending order puts the highest-priced tier first; the
            // count check above means that first item exists.
            var des = items.OrderByDescending(v => v.OriginalPrice).ToArray();
            var hightPrice = des.FirstOrDefault();
            //#20817 置顶价格高亮
            hightPrice.IsRecommand = true;
            hightPrice.SalePromotionText = $"{LanguageHelper.GetValue("YearSalePromotion")}";

            // Items are appended to the existing collection rather than replacing it, so the
            // setter's IsBusy notification does not fire, which is why IsBusy is raised explicitly
            // at the end.
            foreach (var item in des)
            {
                PrivilegeItems.Add(item);
            }

            // Preselecting the recommended tier gives GenBarcodeCommandHandler a price to use
            // before the user clicks one.
            SelectedPrice = hightPrice;
            RaisePropertyChanged(() => IsBusy);
        }

        /// <summary>
        /// Encodes the GDI+ bitmap as PNG into a memory stream and lets the WPF BitmapImage decode
        /// from that stream between BeginInit and EndInit.
        /// </summary>
        private System.Windows.Media.Imaging.BitmapImage ToBitmapImage(Bitmap bmp)
        {
            MemoryStream ms = new MemoryStream();
            bmp.Save(ms, ImageFormat.Png);
            var b = new System.Windows.Media.Imaging.BitmapImage();
            b.BeginInit();
            b.StreamSource = ms;
            b.EndInit();
            return b;
        }

        /// <summary>
        /// Encodes the payment link with medium error correction, drawing four pixels per module in
        /// black on white.
        /// </summary>
        private void PayLinkToBarcode(string link)
        {
            QRCodeGenerator qrGenerator = new QRCodeGenerator();
            QRCodeData qrCodeData = qrGenerator.CreateQrCode(link, QRCodeGenerator.ECCLevel.M);
            var qrCode = new QRCode(qrCodeData);
            // With a null icon, the 32 and 2 icon-size arguments have no effect; the final true
            // keeps the quiet-zone border around the code.
            Bitmap qrCodeImage = qrCode.GetGraphic(4, System.Drawing.Color.Black, System.Drawing.Color.White, null, 32, 2, true);
            QRCodeSource = ToBitmapImage(qrCodeImage);
        }
        #endregion
    }
}
