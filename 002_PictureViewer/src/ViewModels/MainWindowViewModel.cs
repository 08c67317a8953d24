/*
 * Main window view model: it exposes the current file name and path, a flag for the buy-VIP
 * button, and the commands behind the window's buttons. Loaded must run first: it subscribes to
 * login-status changes, starts an automatic login and checks file associations, so the VIP flag
 * only updates after that call. Editing and the more page go through the injected navigation
 * service, while account and purchase actions open HandyControl dialogs. In a packaged run, the
 * association command opens the system default-apps settings and the account command does nothing.
 */
using System.Runtime.CompilerServices;
using System.Windows;

namespace PictureViewer.ViewModels
{
    using System;
    using System.Diagnostics;

    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;
    using GalaSoft.MvvmLight.Messaging;
    using GalaSoft.MvvmLight.Threading;
    using GalaSoft.MvvmLight.Views;

    using System.Windows.Controls;

    using HandyControl.Controls;
    using HandyControl.Tools.Extension;

    using TorlaVex.Account;
    using TorlaVex.Account.Enum;
    using TorlaVex.Common.Utility;

    using PictureViewer.Classes;
    using PictureViewer.Navigation;
    using PictureViewer.Service;
    using PictureViewer.View;

    public class MainWindowViewModel : ViewModelBase
    {
        /// <summary>
        /// The title starts as the localized Title string and stays until a file name is assigned.
        /// </summary>
        private string _imageFileName = LanguageHelper.GetValue("Title");
        private string _imageFilePath;
        private INavigationService navigationService;
        /// <summary>
        /// True by default, so the buy button shows until a login reports a VIP account.
        /// </summary>
        private bool isShowBuyVipButton=true;
        private RelayCommand _loadedCommand;
        private RelayCommand _settingFileAssociationCommand;
        private RelayCommand _editCommand;
        private RelayCommand _buyVipCommand;
        private RelayCommand showAccountCommand;
        private RelayCommand _evaluateCommand;
        private RelayCommand _moreCommand;

        /// <summary>
        /// Every command is built before the navigation service is stored. None of them runs during
        /// construction, so this order does not matter. The service is used later by the edit and
        /// more commands.
        /// </summary>
        public MainWindowViewModel(INavigationService navigationService)
        {
            this.LoadedCommand = new RelayCommand(this.Loaded);
            this.EditCommand = new RelayCommand(this.EditCommandHandler);
            this.BuyVipCommand = new RelayCommand(this.BuyVipCommandHandler);
            this.SettingFileAssociationCommand = new RelayCommand(this.SettingFileAssociationCommandHandler);
            this.MoreCommand = new RelayCommand(this.MoreCommandHandler);
            this.ShowAccountCommand=new RelayCommand(this.ShowAccountCommandHandler);
            this.EvaluateCommand = new RelayCommand(this.EvaluateCommandHandler);
            this.navigationService = navigationService;
        }

        public string ImageFileName
        {
            get => this._imageFileName;
            set
            {
                if (string.Equals(this._imageFileName, value, StringComparison.Ordinal)) return;
                this._imageFileName = value;
                this.RaisePropertyChanged();
            }
        }

        public bool IsShowBuyVipButton
        {
            get => this.isShowBuyVipButton;
            set
            {
                if (this.isShowBuyVipButton == value) return;
                this.isShowBuyVipButton = value;
                this.RaisePropertyChanged();
            }
        }

        public string ImageFilePath
        {
            get => this._imageFilePath;
            set
            {
                if (string.Equals(this._imageFilePath, value, StringComparison.Ordinal)) return;
                this._imageFilePath = value;
                this.RaisePropertyChanged();
            }
        }

        public RelayCommand LoadedCommand
        {
            get => this._loadedCommand;
            private set
            {
                if (Equals(this._loadedCommand, value)) return;
                this._loadedCommand = value;
                this.RaisePropertyChanged();
            }
        }

        public RelayCommand SettingFileAssociationCommand
        {
            get => this._settingFileAssociationCommand;
            set
            {
                if (Equals(this._settingFileAssociationCommand, value)) return;
                this._settingFileAssociationCommand = value;
                this.RaisePropertyChanged();
            }
        }

        public RelayCommand EditCommand
        {
            get => this._editCommand;
            private set
            {
                if (Equals(this._editCommand, value)) return;
                this._editCommand = value;
                this.RaisePropertyChanged();
            }
        }

        public RelayCommand BuyVipCommand
        {
            get => this._buyVipCommand;
            set
            {
                if (Equals(this._buyVipCommand, value)) return;
                this._buyVipCommand = value;
                this.RaisePropertyChanged();
            }
        }

        public RelayCommand ShowAccountCommand
        {
            get => this.showAccountCommand;
            set
            {
                if (Equals(this.showAccountCommand, value)) return;
                this.showAccountCommand = value;
                this.RaisePropertyChanged();
            }
        }

        public RelayCommand EvaluateCommand
        {
            get => this._evaluateCommand;
            set
            {
                if (Equals(this._evaluateCommand, value)) return;
                this._evaluateCommand = value;
                this.RaisePropertyChanged();
            }
        }

        public RelayCommand MoreCommand
        {
            get => this._moreCommand;
            set
            {
                if (Equals(this._moreCommand, value)) return;
                this._moreCommand = value;
                this.RaisePropertyChanged();
            }
        }

        private void ShowAccountCommandHandler()
        {
            // In a packaged run the command has no effect. Otherwise it opens the user info dialog
            // when logged in and the login dialog when not.
            if (UWPPlatformCheckTool.IsRunningAsUwp)
            {
            }
            else
            {
                // The dialog result task is not awaited, so the handler returns at once while the
                // dialog stays open.
                if (AccountManager.Instance.IsLogin)
                {
                    //异步打开窗口
                    Dialog.Show<UserInfo>().GetResultAsync<int>();
                }
                else
                {
                    Dialog.Show<WeChatAliPayLoginView>().GetResultAsync<int>();
                }
            }
        }

        private void MoreCommandHandler()
        {
            // Navigation only; the more page comes back through its own GoBack command.
            navigationService.NavigateTo(NavigatablePageNames.MoreView);
        }

        /// <summary>
        /// async void lets the handler await the purchase dialog's result. Nothing follows the
        /// await, so the result value is discarded.
        /// </summary>
        private async void BuyVipCommandHandler()
        {
            //异步打开窗口
            await Dialog.Show<BuyVipView2>().GetResultAsync<int>();
        }

        private void EditCommandHandler()
        {
            // The current file path is passed as the navigation parameter, so the edit view opens
            // the same image; the button is off while no file is open.
            navigationService.NavigateTo(NavigatablePageNames.EditView, ImageFilePath);
        }

        private void Loaded()
        {
            // The subscription is made before LoginByAuto, so a status change raised by the
            // automatic login reaches Instance_LoginStatusChanged. Each run of Loaded adds another
            // subscription.
            AccountManager.Instance.LoginStatusChanged += this.Instance_LoginStatusChanged;
            AccountManager.Instance.LoginByAuto();
            SetAssoicateService.CheckAndSetAssociation();
        }

        private void Instance_LoginStatusChanged(LoginStatus obj)
        {
            // Only a logged-in state updates the flag: a VIP account hides the buy button, and a
            // non-VIP account shows it. A logout leaves the last value in place.
            if (AccountManager.Instance.IsLogin)  this.IsShowBuyVipButton=AccountManager.Instance.CurrentAccount.IsVip == false;
        }

        private void SettingFileAssociationCommandHandler()
        {
            // Packaged runs open the system default-apps settings page through the ms-settings URI
            // and return early. Other runs repeat the same association check that Loaded performs.
            if (UWPPlatformCheckTool.IsRunningAsUwp)
            {
                try
                {
                    Process.Start(new ProcessStartInfo("ms-settings:defaultapps") { UseShellExecute = true });

                }
                catch (Exception e)
                {

                }
                return;
            }

            SetAssoicateService.CheckAndSetAssociation();
        }

        private void EvaluateCommandHandler()
        {
            try
            { 
                // UseShellExecute is needed for a URI target, so the shell resolves the
                // ms-windows-store scheme and opens the store review page for the given product.
                Process.Start(new ProcessStartInfo("ms-windows-store://review/?ProductId=9PN9B16NJK3J") { UseShellExecute = true });
            }
            catch (Exception e)
            {
            }
        }
    }
}
