/*
 * Opens a URL through the Windows launcher, and carries a record of seven label strings for
 * developer and contact details.
 */
using System;
using System.Runtime.InteropServices;
using Windows.System;

namespace PictureViewer.Controls
{
    public class LinkService
    {
        /// <summary>
        /// Returns true once the launch has been started on Windows, and false on other platforms
        /// or when the URL is null or not a valid absolute URI. The launch is not awaited, so the
        /// result does not say whether anything opened.
        /// </summary>
        public bool Link(string url)
        {
            try
            {

                if (RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows))
                {
                    Windows.System.Launcher.LaunchUriAsync(new Uri(url));
                    return true;

                }
                return false;

            }
            catch (Exception ex)
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Holds these labels in one language; ProductService keeps one instance per region code.
    /// </summary>
    class TitleModel
    {
        public string Developer { get; set; }

        public string WebSite { get; set; }

        public string Email { get; set; }

        public string Phone { get; set; }

        public string PrivacyPolicy { get; set; }

        public string UserAgreement { get; set; }

        public string OurProducts { get; set; }

        public TitleModel(string developer, string website, string email, string phone, string privacyPolicy, string userAgreement, string ourProducts)
        {
            this.Developer = developer;
            this.WebSite = website;
            this.Email = email;
            this.Phone = phone;
            this.PrivacyPolicy = privacyPolicy;
            this.UserAgreement = userAgreement;
            this.OurProducts = ourProducts;
        }
    }
}
