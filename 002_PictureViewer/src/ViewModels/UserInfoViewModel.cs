/*
 * Backs the user info dialog: when the view runs LoadedCommand, it copies VIP status, user name
 * and VIP expiry from the current account into bindable properties. Implementing the HandyControl
 * dialog-result contract exposes CloseAction, which the close, exit and buy commands each invoke
 * first when it is set. Exit then logs out, and buy opens the purchase dialog without awaiting it.
 * Unlike the file info dialog, Result and CloseAction also raise change notification.
 */
using System;

namespace PictureViewer.ViewModels
{
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;

    using HandyControl.Tools.Extension;

    using TorlaVex.Account;

    using PictureViewer.View;

    public class UserInfoViewModel : ViewModelBase, IDialogResultable<int>
    {
        private bool _isVIP;
        private string _name;
        private string _expiredTime;
        private RelayCommand _buyVIPCommand;
        private RelayCommand _exitCommand;
        private RelayCommand _loadedCommand;
        private RelayCommand _closeCommand;
        /// <summary>
        /// Result and CloseAction back the dialog-result contract. CloseAction stays null until it
        /// is assigned from outside, and every handler checks for that.
        /// </summary>
        private int _result;
        private Action _closeAction;

        public UserInfoViewModel()
        {
            this.BuyVIPCommand = new RelayCommand(this.BuyVIPCommandHandler);
            this.LoadedCommand = new RelayCommand(this.LoadedCommandHandler);
            this.CloseCommand = new RelayCommand(this.CloseCommandHandler);
            this.ExitCommand = new RelayCommand(this.ExitCommandHandler);
        }

        private void ExitCommandHandler()
        {
            // The dialog is asked to close before Logout runs, so logging out happens after the
            // close request.
            if (this.CloseAction != null) this.CloseAction();

            AccountManager.Instance.Logout();
        }

        public bool IsVIP
        {
            get => this._isVIP;
            set
            {
                if (this._isVIP == value) return;
                this._isVIP = value;
                this.RaisePropertyChanged();
            }
        }

        public string Name
        {
            get => this._name;
            set
            {
                if (string.Equals(this._name, value, StringComparison.Ordinal)) return;
                this._name = value;
                this.RaisePropertyChanged();
            }
        }

        public string ExpiredTime
        {
            get => this._expiredTime;
            set
            {
                if (string.Equals(this._expiredTime, value, StringComparison.Ordinal)) return;
                this._expiredTime = value;
                this.RaisePropertyChanged();
            }
        }

        public RelayCommand BuyVIPCommand
        {
            get => this._buyVIPCommand;
            set
            {
                if (Equals(this._buyVIPCommand, value)) return;
                this._buyVIPCommand = value;
                this.RaisePropertyChanged();
            }
        }

        public RelayCommand ExitCommand
        {
            get => this._exitCommand;
            set
            {
                if (Equals(this._exitCommand, value)) return;
                this._exitCommand = value;
                this.RaisePropertyChanged();
            }
        }

        public RelayCommand LoadedCommand
        {
            get => this._loadedCommand;
            set
            {
                if (Equals(this._loadedCommand, value)) return;
                this._loadedCommand = value;
                this.RaisePropertyChanged();
            }
        }

        public RelayCommand CloseCommand
        {
            get => this._closeCommand;
            set
            {
                if (Equals(this._closeCommand, value)) return;
                this._closeCommand = value;
                this.RaisePropertyChanged();
            }
        }

        public int Result
        {
            get => this._result;
            set
            {
                if (this._result == value) return;
                this._result = value;
                this.RaisePropertyChanged();
            }
        }

        public Action CloseAction
        {
            get => this._closeAction;
            set
            {
                if (Equals(this._closeAction, value)) return;
                this._closeAction = value;
                this.RaisePropertyChanged();
            }
        }

        private void BuyVIPCommandHandler()
        {
            // This dialog is asked to close first, and the purchase dialog is then opened without
            // awaiting its result.
            if (this.CloseAction != null) this.CloseAction();

            HandyControl.Controls.Dialog.Show<BuyVipView2>().GetResultAsync<int>();
        }

        private void LoadedCommandHandler()
        {
            // CurrentAccount is read without a null check. This relies on the dialog being opened
            // while logged in, which is how the main window's account command opens it.
            this.IsVIP = AccountManager.Instance.CurrentAccount.IsVip;
            this.Name = AccountManager.Instance.CurrentAccount.UserName;
            // ToLongDateString formats by the current culture, so the expiry text follows the
            // system's long date pattern.
            this.ExpiredTime = AccountManager.Instance.CurrentAccount.VipExpired.ToLongDateString();
        }

        private void CloseCommandHandler()
        {
            if (this.CloseAction != null) this.CloseAction();
        }
    }
}
