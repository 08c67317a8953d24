// Stand-in for the maker's sign-in library TorlaVex.Account (sign-in services are not rebuilt):
// signs in a local user who is not VIP and remembers the last one for the automatic sign-in.
using System;
using System.Threading.Tasks;
using TorlaVex.Account.Enum;
using TorlaVex.Common.Utility;

namespace TorlaVex.Account
{
    public class Account
    {
        public string Id { get; set; }

        public string Token { get; set; }

        public string UserName { get; set; }

        public bool IsVip { get; set; }

        public DateTime VipExpired { get; set; }
    }

    public class AccountManager
    {
        private const string LastUserKey = "LastUser";

        private static readonly Lazy<AccountManager> instance = new Lazy<AccountManager>(() => new AccountManager());

        private readonly CacheStringDataTool cache = new CacheStringDataTool("TorlaVex.Account");

        private Account signedIn;

        public static AccountManager Instance => instance.Value;

        public event Action<LoginStatus> LoginStatusChanged;

        public bool IsLogin => signedIn != null;

        /// <summary>
        /// The signed-in account, or a guest who is not VIP while nobody is signed in.
        /// </summary>
        public Account CurrentAccount => signedIn ?? new Account { Id = string.Empty, Token = string.Empty, UserName = string.Empty, IsVip = false, VipExpired = DateTime.MinValue };

        /// <summary>
        /// Signs in the local user named, as the scanned QR code would, and remembers the name.
        /// </summary>
        public void Login(string userName)
        {
            signedIn = new Account { Id = userName, Token = Guid.NewGuid().ToString("N"), UserName = userName, IsVip = false, VipExpired = DateTime.MinValue };
            cache.Insert(LastUserKey, userName);
            LoginStatusChanged?.Invoke(LoginStatus.Login);
        }

        /// <summary>
        /// Signs the last signed-in user back in; does nothing when there is none.
        /// </summary>
        public Task LoginByAuto()
        {
            var lastUser = cache.Get(LastUserKey);
            if (!string.IsNullOrEmpty(lastUser))
            {
                Login(lastUser);
            }
            return Task.CompletedTask;
        }

        public void Logout()
        {
            signedIn = null;
            cache.Insert(LastUserKey, string.Empty);
            LoginStatusChanged?.Invoke(LoginStatus.Logout);
        }

        /// <summary>
        /// Nothing here marks an account paid, so the refreshed account stays as it was.
        /// </summary>
        public Task RefreshCurrentAccount()
        {
            return Task.CompletedTask;
        }
    }
}

namespace TorlaVex.Account.Enum
{
    public enum LoginStatus
    {
        Login,
        Logout
    }
}
