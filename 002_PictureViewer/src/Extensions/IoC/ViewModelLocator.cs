using PictureViewer.Common;
using GalaSoft.MvvmLight;
using PictureViewer.ViewModel;
using CommonServiceLocator;

namespace PictureViewer.Extensions.IoC
{
    /// <summary>
    /// This class contains static references to all the view models in the
    /// application and provides an entry point for the bindings.
    /// </summary>
    public class ViewModelLocator
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ViewModelLocator"/> class.
        /// </summary>
        public ViewModelLocator()
        {
            // The provider points ServiceLocator at the same static container that the
            // registrations go into.
            ServiceLocator.SetLocatorProvider(() => StaticData.IocContainer);
            var kernel = StaticData.IocContainer;
            // Every view model is a singleton, so each resolve returns one shared instance.
            kernel.AddSingleton<MainViewModel, MainViewModel>();
            kernel.AddSingleton<HomeViewModel, HomeViewModel>();

            kernel.AddSingleton<ImageViewModel, ImageViewModel>();

            kernel.AddSingleton<GridViewModel, GridViewModel>();

            kernel.AddSingleton<ImageEditViewModel, ImageEditViewModel>();

            kernel.AddSingleton<SettingViewModel, SettingViewModel>();

            kernel.AddSingleton<FaceRecognitionViewModel, FaceRecognitionViewModel>();

            kernel.AddSingleton<VIPCentreViewModel, VIPCentreViewModel>();

            kernel.AddSingleton<PaySuccessViewModel, PaySuccessViewModel>();

            kernel.AddSingleton<FeedbackViewModel, FeedbackViewModel>();

            // Build runs last, after every registration.
            kernel.Build();
        }
    }
}
