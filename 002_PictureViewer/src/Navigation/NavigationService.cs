using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Views;

namespace PictureViewer.Navigation
{
    /// <summary>
    /// Shows the pages in the main window's page host. Each key of NavigatablePageNames maps to its
    /// view type and one view model; a view is created on its first visit and kept.
    /// </summary>
    public class NavigationService : INavigationService
    {
        private readonly ContentControl host;
        private readonly Dictionary<string, Type> viewTypes = new Dictionary<string, Type>();
        private readonly Dictionary<string, object> viewModels = new Dictionary<string, object>();
        private readonly Dictionary<string, FrameworkElement> views = new Dictionary<string, FrameworkElement>();
        private readonly Stack<string> history = new Stack<string>();

        public NavigationService(ContentControl host)
        {
            this.host = host;
        }

        public string CurrentPageKey { get; private set; }

        public void Configure(string pageKey, Type viewType, object viewModel)
        {
            viewTypes[pageKey] = viewType;
            viewModels[pageKey] = viewModel;
        }

        /// <summary>
        /// Returns to the page shown before; does nothing on the first page.
        /// </summary>
        public void GoBack()
        {
            if (history.Count > 0)
            {
                Show(history.Pop(), null);
            }
        }

        public void NavigateTo(string pageKey)
        {
            NavigateTo(pageKey, null);
        }

        public void NavigateTo(string pageKey, object parameter)
        {
            if (CurrentPageKey != null && CurrentPageKey != pageKey)
            {
                history.Push(CurrentPageKey);
            }
            Show(pageKey, parameter);
        }

        private void Show(string pageKey, object parameter)
        {
            if (!views.TryGetValue(pageKey, out var view))
            {
                view = (FrameworkElement)Activator.CreateInstance(viewTypes[pageKey]);
                view.DataContext = viewModels[pageKey];
                views[pageKey] = view;
            }
            CurrentPageKey = pageKey;
            host.Content = view;
            (viewModels[pageKey] as INavigatableModel)?.OnNavigated(parameter);
        }
    }
}
