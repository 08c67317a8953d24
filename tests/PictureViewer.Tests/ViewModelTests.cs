/*
 * Checks three view models against a navigation service that records what it is asked to do
 * instead of showing pages. DefaultViewModel must open the display page for a dropped file,
 * AskViewModel's commands set Result and call CloseAction, and MoreViewModel's return command goes
 * back.
 */
using System.Collections.Generic;
using System.IO;
using GalaSoft.MvvmLight.Views;
using PictureViewer.Navigation;
using PictureViewer.ViewModels;
using Xunit;

namespace PictureViewer.Tests
{
    public class ViewModelTests
    {
        /// <summary>
        /// NavigateTo calls are kept in order with their key and parameter (null for the
        /// one-argument form), and GoBack calls are only counted.
        /// </summary>
        private class RecordingNavigationService : INavigationService
        {
            public List<(string Key, object Parameter)> Calls { get; } = new List<(string, object)>();

            public int BackCalls { get; private set; }

            /// <summary>
            /// The key of the last navigation, or null before any navigation.
            /// </summary>
            public string CurrentPageKey => Calls.Count > 0 ? Calls[Calls.Count - 1].Key : null;

            public void GoBack() => BackCalls++;

            public void NavigateTo(string pageKey) => Calls.Add((pageKey, null));

            public void NavigateTo(string pageKey, object parameter) => Calls.Add((pageKey, parameter));
        }

        [Fact]
        public void DroppingAPictureOnTheStartPageOpensTheDisplayPageWithIt()
        {
            var navigation = new RecordingNavigationService();
            var viewModel = new DefaultViewModel(navigation);
            var path = TestImages.GradientFile();
            try
            {
                viewModel.LoadDragFile(path);
                // The empty path must not navigate, so only the real file produces exactly one
                // call.
                viewModel.LoadDragFile(string.Empty);

                var call = Assert.Single(navigation.Calls);
                Assert.Equal(NavigatablePageNames.DisplayImageView, call.Key);
                Assert.Equal(path, call.Parameter);
            }
            finally
            {
                // The gradient file is deleted even when an assertion fails.
                File.Delete(path);
            }
        }

        [Fact]
        public void AskYesAnswersTrueAndNoOnlyCloses()
        {
            var yes = new AskViewModel();
            var no = new AskViewModel();
            int closedYes = 0, closedNo = 0;
            yes.CloseAction = () => closedYes++;
            no.CloseAction = () => closedNo++;

            // Each command runs on its own instance, so Yes setting Result cannot affect the No
            // instance. The counters check that each command closes exactly once.
            yes.YesCommand.Execute(null);
            no.NoCommand.Execute(null);

            Assert.True(yes.Result);
            Assert.Equal(1, closedYes);
            Assert.False(no.Result);
            Assert.Equal(1, closedNo);
        }

        [Fact]
        public void MorePageReturnGoesBack()
        {
            var navigation = new RecordingNavigationService();

            new MoreViewModel(navigation).ReturnCommand.Execute(null);

            // Return must use GoBack instead of navigating to a page key.
            Assert.Equal(1, navigation.BackCalls);
        }
    }
}
