/*
 * Backs the more page with one return command. The command calls GoBack on the navigation service
 * passed to the constructor, which leaves this page for the one that navigated to it.
 */
namespace PictureViewer.ViewModels
{
    using GalaSoft.MvvmLight.Command;
    using GalaSoft.MvvmLight.Views;

    public class MoreViewModel
    {
        public RelayCommand ReturnCommand { get; set; }

        INavigationService navigationService { get; set; }

        public MoreViewModel(INavigationService navigationService)
        {
            this.navigationService = navigationService;

            ReturnCommand=new RelayCommand(ReturnCommandHandler);
        }

        public void ReturnCommandHandler()
        {
            navigationService.GoBack();
        }
    }
}
