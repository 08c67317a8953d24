/*
 * Acts as a bindable model for developer and product information: localized labels for the contact
 * fields, fixed contact values, and a collection of other products read from Products.json in the
 * base directory. The constructor starts two background loads without awaiting them. One fills the
 * label table; the other deserializes the products and adds them through the UI dispatcher. Until
 * they finish, bindings see null labels and a partly filled list. On a language change from
 * SettingService, it announces the labels again and relocalizes the products already loaded,
 * falling back to en-US for any language without an entry.
 */
using Newtonsoft.Json;
using PhotoImageViewer.File_Scan;
using PictureViewer;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows;

namespace PictureViewer.Controls
{
    public class ProductService :BaseService
    {
        /// <summary>
        /// The field initializer runs before the constructor body, which reads the setting again
        /// after subscribing to language changes.
        /// </summary>
        private string _language = SettingService.Instance.Language;

        /// <summary>
        /// Maps each region code to its labels. It is filled once on a worker thread and is read
        /// only after _companyInformationLoaded is set.
        /// </summary>
        private Dictionary<string, TitleModel> _companyInformationDictionary = new Dictionary<string, TitleModel>() { };
        private bool _companyInformationLoaded;
        private TitleModel GetInformationData
        {
            get
            {
                // No labels until the worker has filled the dictionary.
                if (!_companyInformationLoaded)
                    return null;
                // A code that is missing from the eleven added below falls back to the en-US
                // labels.
                if (_companyInformationDictionary.ContainsKey(_language))
                {
                    return _companyInformationDictionary[_language];
                }
                else
                {
                    return _companyInformationDictionary["en-US"];
                }
            }
        }

        /// <summary>
        /// Each label property returns null until loading finishes, and then the text for
        /// _language.
        /// </summary>
        public string Developer {
            get => GetInformationData?.Developer; }

        /// <summary>
        /// The *_Value properties hold fixed contact details next to their labels. Only the two
        /// link values vary: zh-CN gets the Chinese page and every other language gets the English
        /// page.
        /// </summary>
        public string Developer_Value {
            get => "Sample Studio Inc."; }

        public string WebSite {
            get => GetInformationData?.WebSite; }

        public string WebSite_Value {
            get => "https://www.viewer-vendor.example/cn"; }


        public string Email {
            get => GetInformationData?.Email; }

        public string Email_Value {
            get => "windows-support@viewer-vendor.example"; }

        public string Phone {
            get => GetInformationData?.Phone; }

        public string Phone_Value {
            get => "+00 000 0000 0000"; }

        public string PrivacyPolicy {
            get => GetInformationData?.PrivacyPolicy; }

        public string PrivacyPolicy_Value {
            get => _language == "zh-CN" ? "https://www.viewer-vendor.example/moreapps/privacy_policy/photoImageViewer/policy_cn.html" : "https://www.viewer-vendor.example/moreapps/privacy_policy/photoImageViewer/policy_en.html"; }

        public string UserAgreement {
            get => GetInformationData?.UserAgreement; }

        public string UserAgreement_Value {
            get => _language == "zh-CN" ? "https://www.viewer-vendor.example/protocol/calculator/protocol_cn.html" : "https://www.viewer-vendor.example/protocol/calculator/protocol_en.html"; }

        public string OurProducts {
            get => GetInformationData?.OurProducts; }


        public ProductService()
        {
            // Subscribing before the loads start means every product added later raises the
            // collection property change, and a language switch during loading already updates
            // _language.
            this.ProductsObservableCollection.CollectionChanged += ProductsObservableCollection_CollectionChanged;
            SettingService.Instance.LanguageChangedHandler += LanguageChangedEventHandler;
            this._language = SettingService.Instance.Language;
            // Neither call is awaited. Each returns at its first await, so the constructor
            // finishes while both loads are still running.
            this.CompanyInformationInitAsync();
            this.ProductsInitAsync();
        }

        /// <summary>
        /// Not awaited by the constructor, so the dictionary fills on a worker thread after
        /// construction returns; the labels are announced once it is full.
        /// </summary>
        private async void CompanyInformationInitAsync()
        {
            await Task.Run(() =>
            {
                // Add throws ArgumentException on a repeated code, so each code appears only once
                // here.
                _companyInformationDictionary.Add("zh-CN", new TitleModel("开发者", "产品官网", "邮箱", "电话", "隐私政策", "用户协议", "我们的产品"));
                _companyInformationDictionary.Add("en-US", new TitleModel("Developer", "Product official website", "Mailbox", "Phone", "Privacy Policy", "User Agreement", "Our products"));
                _companyInformationDictionary.Add("fr-FR", new TitleModel("Les développeurs", "Site officiel du produit", "Boites aux lettres", "Téléphone", "Politique de confidentialité", "Accord de l'utilisateur", "Nos produits"));
                _companyInformationDictionary.Add("de-DE", new TitleModel("Entwickler", "Produkt offizielle Website", "Briefkasten", "Telefon", "Datenschutz-Bestimmungen", "Nutzungsbedingungen", "Unsere Produkte"));
                _companyInformationDictionary.Add("vi-VN", new TitleModel("Nhà phát triển", "Trang web chính thức của sản phẩm", "Hộp thư", "Điện thoại", "Chính sách bảo mật", "sự thỏa thuận của người dùng", "Sản phẩm của chúng tôi"));
                _companyInformationDictionary.Add("pt-PT", new TitleModel("Desenvolvedores", "Site oficial do produto", "Caixa de correio", "telefone", "Política de Privacidade", "Termo de Acordo do Usuário", "Nossos produtos"));
                _companyInformationDictionary.Add("ru-RU", new TitleModel("Разработчики", "Официальный сайт продукта", "Почтовый ящик", "Телефон", "политика конфиденциальности", "Пользовательское Соглашение", "Наши продукты"));
                _companyInformationDictionary.Add("ja-JP", new TitleModel("開発者", "製品公式サイト", "メールボックス", "電話", "個人情報保護方針", "ユーザー規約", "当社の製品"));
                _companyInformationDictionary.Add("es-ES", new TitleModel("Desarrolladores", "Sitio web oficial del producto", "Buzón", "Teléfono", "Política de privacidad", "Acuerdo del Usuario", "Nuestros productos"));
                _companyInformationDictionary.Add("ko-KR", new TitleModel("개발자", "제품 공식 웹 사이트", "사서함", "전화", "개인 정보 정책", "사용자 동의", "우리의 제품"));
                _companyInformationDictionary.Add("th-TH", new TitleModel("นักพัฒนา", "เว็บไซต์อย่างเป็นทางการของผลิตภัณฑ์", "ตู้จดหมาย", "โทรศัพท์", "นโยบายความเป็นส่วนตัว", "ข้อตกลงการใช้", "ผลิตภัณฑ์ของเรา"));

            });
            // This runs after the await, so it resumes on the constructor's synchronization
            // context, such as the UI dispatcher, when one exists.
            _companyInformationLoaded = true;
            // An empty name announces every property, so all the labels are read again.
            this.OnPropertyChanged(string.Empty);
        }

        /// <summary>
        /// Reads Products.json, localizes each product and adds it to the collection one at a time.
        /// A missing file, invalid JSON, or a product that has neither the current language nor
        /// en-US throws out of this unawaited async void method.
        /// </summary>
        private async void ProductsInitAsync()
        {
            await Task.Run((() =>
            {
                string json = File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + "\\Products.json");
                var ProductArray = JsonConvert.DeserializeObject<IEnumerable<ProductModel>>(json);
                foreach (ProductModel product in ProductArray)
                {
                    // Read for each product, so a language chosen while loading applies to the rest.
                    string language = SettingService.Instance.Language;
                    if (product.MultiLanguageDictionary.ContainsKey(language))
                    {
                        product.DisplayName = product.MultiLanguageDictionary[language].DisplayName;
                        product.Description = product.MultiLanguageDictionary[language].Description;
                    }
                    else
                    {
                        product.DisplayName = product.MultiLanguageDictionary["en-US"].DisplayName;
                        product.Description = product.MultiLanguageDictionary["en-US"].Description;
                    }

                    // A bound ObservableCollection must be changed on the UI thread. Invoke runs
                    // each add there and blocks this worker until the add completes.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        ProductsObservableCollection.Add(product);
                    });
                }
            }));
        }


        /// <summary>
        /// The CollectionChanged handler is attached in the constructor, and only to the initial
        /// collection.
        /// </summary>
        public ObservableCollection<ProductModel> ProductsObservableCollection
        {
            get => _ProductsObservableCollection;
            set
            {
                if (Equals(this._ProductsObservableCollection, value))
                    return;
                this._ProductsObservableCollection = value;
                this.OnPropertyChanged(nameof(ProductsObservableCollection));
            }
        }


        private ObservableCollection<ProductModel> _ProductsObservableCollection = new ObservableCollection<ProductModel>();

        /// <summary>
        /// Turns every change to the collection's items into a change notice for the collection
        /// property itself.
        /// </summary>
        private void ProductsObservableCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.OnPropertyChanged(nameof(ProductsObservableCollection));
        }

        /// <summary>
        /// Runs from SettingService's language event, on whichever thread set the language, and
        /// re-announces every label plus the two link values that depend on the region.
        /// </summary>
        private void LanguageChangedEventHandler(string region)
        {
            _language = region;
            this.OnPropertyChanged(nameof(Developer));
            this.OnPropertyChanged(nameof(WebSite));
            this.OnPropertyChanged(nameof(Email));
            this.OnPropertyChanged(nameof(Phone));
            this.OnPropertyChanged(nameof(PrivacyPolicy));
            this.OnPropertyChanged(nameof(PrivacyPolicy_Value));
            this.OnPropertyChanged(nameof(UserAgreement));
            this.OnPropertyChanged(nameof(UserAgreement_Value));
            this.OnPropertyChanged(nameof(OurProducts));
            // Products still loading read the new language themselves.
            if (this.ProductsObservableCollection.Count > 0)
            {
                foreach (var product in this.ProductsObservableCollection)
                {
                    // Uses the same en-US fallback as loading. Each product's setters notify only
                    // when the text actually differs.
                    if (product.MultiLanguageDictionary.ContainsKey(region))
                    {
                        product.DisplayName = product.MultiLanguageDictionary[region].DisplayName;
                        product.Description = product.MultiLanguageDictionary[region].Description;
                    }
                    else
                    {
                        product.DisplayName = product.MultiLanguageDictionary["en-US"].DisplayName;
                        product.Description = product.MultiLanguageDictionary["en-US"].Description;
                    }
                }
            }
        }
    }
}
