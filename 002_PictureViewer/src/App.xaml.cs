using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using PictureViewer.Classes;
using PictureViewer.Controls;
using PictureViewer.Navigation;
using PictureViewer.View;
using PictureViewer.ViewModels;
using TorlaVex.Common.Enums;
using TorlaVex.Payment;

namespace PictureViewer
{
    /// <summary>
    /// Starts the program: payment, language, the pages and the main window on the start page.
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// The file given on the command line; the file association passes it as "%1".
        /// </summary>
        public static string FileOpen { get; internal set; }

        public static DataServicesPlatform Platform => DataServicesPlatform.QUALARELViewer;

        public static DateTime InstallDateTime { get; private set; }

        private ResourceDictionary languageDictionary;

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            FileOpen = e.Args.FirstOrDefault();
            InstallDateTime = Utils.GetInstallDateTime();
            PaymentManager.Initialize(string.Empty, "PictureViewer", string.Empty, Assembly.GetExecutingAssembly().GetName().Version.ToString());

            // The language is set before anything reads it (ProductService and the main window's
            // title do); setting it raises LanguageChangedHandler, which loads its dictionary.
            var setting = (SettingService)Resources["Setting"];
            setting.LanguageChangedHandler += region => LoadLanguage(setting);
            var culture = CultureInfo.CurrentUICulture.Name;
            setting.Language = string.IsNullOrEmpty(culture) ? "en-US" : culture;

            var window = new MainWindow();
            var navigationService = new NavigationService(window.PageHost);
            var mainViewModel = new MainWindowViewModel(navigationService);
            var displayViewModel = new DisplayImageViewModel(navigationService);
            // Every file opened is shown on the display page first, so its path names the open file;
            // a delete clears it.
            displayViewModel.PropertyChanged += (s, args) =>
            {
                if (args.PropertyName == nameof(DisplayImageViewModel.Path))
                {
                    mainViewModel.ImageFilePath = displayViewModel.Path;
                    mainViewModel.ImageFileName = displayViewModel.Path == null ? LanguageHelper.GetValue("Title") : Path.GetFileName(displayViewModel.Path);
                }
            };
            navigationService.Configure(NavigatablePageNames.DefaultView, typeof(DefaultView), new DefaultViewModel(navigationService));
            navigationService.Configure(NavigatablePageNames.DisplayImageView, typeof(DisplayImageView), displayViewModel);
            navigationService.Configure(NavigatablePageNames.EditView, typeof(EditView), new EditViewModel(navigationService));
            navigationService.Configure(NavigatablePageNames.MoreView, typeof(MoreView), new MoreViewModel(navigationService));

            window.DataContext = mainViewModel;
            MainWindow = window;
            window.Show();
            navigationService.NavigateTo(NavigatablePageNames.DefaultView);
        }

        /// <summary>
        /// Puts the dictionary of the current language last among the merged dictionaries, in
        /// place of the one before; a language without its own item falls back to en-US.
        /// </summary>
        private void LoadLanguage(SettingService setting)
        {
            var regionCode = (setting.CurrentItem as LanguageModel)?.RegionCode ?? "en-US";
            var dictionary = new ResourceDictionary { Source = new Uri($"/PictureViewer;component/src/Languages/{regionCode}.xaml", UriKind.Relative) };
            if (languageDictionary != null)
            {
                Resources.MergedDictionaries.Remove(languageDictionary);
            }
            Resources.MergedDictionaries.Add(dictionary);
            languageDictionary = dictionary;
        }
    }
}
