// Stand-in for the view model of the maker's WeChat/Alipay sign-in dialog (sign-in services are
// not rebuilt): its sign-in command signs in the local user as if the QR code had been scanned.
using System;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Tools.Extension;

namespace TorlaVex.Account
{
    public class WeChatAliPayLoginViewModel : ViewModelBase, IDialogResultable<int>
    {
        public WeChatAliPayLoginViewModel()
        {
            LoginCommand = new RelayCommand(LoginCommandHandler);
            CloseCommand = new RelayCommand(() => CloseAction?.Invoke());
        }

        public RelayCommand LoginCommand { get; }

        public RelayCommand CloseCommand { get; }

        public int Result { get; set; }

        public Action CloseAction { get; set; }

        private void LoginCommandHandler()
        {
            AccountManager.Instance.Login(Environment.UserName);
            Result = 1;
            CloseAction?.Invoke();
        }
    }
}
