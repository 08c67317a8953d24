/*
 * Backs the page that shows one image. Navigation or a drop supplies a file path, and Magick.NET
 * decodes it into a WPF ImageSource. After a successful decode the path is stored both in the
 * bindable Path and in the private showImagePath. The edit, delete, info and print handlers read
 * showImagePath. Delete asks for confirmation, removes the file, clears both paths and returns to
 * the start page. Edit passes the path on to the edit page. Property setters compare before
 * notifying, so assigning an equal value raises nothing.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Views;
using HandyControl.Controls;
using HandyControl.Tools.Extension;
using ImageMagick;
using TorlaVex.Analysis;
using PictureViewer.Classes;
using PictureViewer.Controls;
using PictureViewer.Navigation;
using PictureViewer.ViewModels;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Media;

namespace PictureViewer.ViewModels
{
    public class DisplayImageViewModel : ViewModelBase, INavigatableModel,IDragViewModel
    {
        /// <summary>
        /// Ordinal comparison means paths differing only in letter case, such as "a.png" and
        /// "A.png", count as a change and raise PropertyChanged.
        /// </summary>
        public string Path
        {
            get => path;
            set
            {
                if (string.Equals(path, value, StringComparison.Ordinal))
                    return;

                path = value;
                RaisePropertyChanged(nameof(Path));
            }
        }
        public ImageSource ShowImage
        {
            get
            {
                return showImage;
            }

            set
            {
                // ImageSource compares by reference, so each decode, which yields a new
                // BitmapSource object, passes this check even when the same file is reloaded.
                if (Equals(showImage, value))
                    return;

                Set(nameof(ShowImage), ref showImage, value);
                RaisePropertyChanged(nameof(ShowImage));
            }
        }
        /// <summary>
        /// Every command property follows one pattern: skip an equal value, otherwise store it and
        /// raise PropertyChanged so the bound control picks up the new command.
        /// </summary>
        public RelayCommand EnlargedImageSizeCommand
        {
            get => enlargedImageSizeCommand;
            private set
            {
                if (Equals(enlargedImageSizeCommand, value))
                    return;

                enlargedImageSizeCommand = value;
                RaisePropertyChanged(nameof(EnlargedImageSizeCommand));
            }
        }

        public RelayCommand ReduceImageSizeCommand
        {
            get => reduceImageSizeCommand;
            private set
            {
                if (Equals(reduceImageSizeCommand, value))
                    return;

                reduceImageSizeCommand = value;
                RaisePropertyChanged(nameof(ReduceImageSizeCommand));
            }
        }

        public RelayCommand RestoreSizeCommand
        {
            get => restoreSizeCommand;
            private set
            {
                if (Equals(restoreSizeCommand, value))
                    return;

                restoreSizeCommand = value;
                RaisePropertyChanged(nameof(RestoreSizeCommand));
            }
        }

        public RelayCommand PreviousImgCommand
        {
            get => previousImgCommand;
            private set
            {
                if (Equals(previousImgCommand, value))
                    return;

                previousImgCommand = value;
                RaisePropertyChanged(nameof(PreviousImgCommand));
            }
        }

        public RelayCommand NextImgCommand
        {
            get => nextImgCommand;
            private set
            {
                if (Equals(nextImgCommand, value))
                    return;

                nextImgCommand = value;
                RaisePropertyChanged(nameof(NextImgCommand));
            }
        }

        public RelayCommand LeftRotationCommand
        {
            get => leftRotationCommand;
            private set
            {
                if (Equals(leftRotationCommand, value))
                    return;

                leftRotationCommand = value;
                RaisePropertyChanged(nameof(LeftRotationCommand));
            }
        }

        public RelayCommand RightRotationCommand
        {
            get => rightRotationCommand;
            private set
            {
                if (Equals(rightRotationCommand, value))
                    return;

                rightRotationCommand = value;
                RaisePropertyChanged(nameof(RightRotationCommand));
            }
        }

        public RelayCommand DeleteImgCommand
        {
            get => deleteImgCommand;
            private set
            {
                if (Equals(deleteImgCommand, value))
                    return;

                deleteImgCommand = value;
                RaisePropertyChanged(nameof(DeleteImgCommand));
            }
        }

        public RelayCommand ShowImgInfoCommand
        {
            get => showImgInfoCommand;
            private set
            {
                if (Equals(showImgInfoCommand, value))
                    return;

                showImgInfoCommand = value;
                RaisePropertyChanged(nameof(ShowImgInfoCommand));
            }
        }

        public RelayCommand SetWallpaperCommand
        {
            get => setWallpaperCommand;
            private set
            {
                if (Equals(setWallpaperCommand, value))
                    return;

                setWallpaperCommand = value;
                RaisePropertyChanged(nameof(SetWallpaperCommand));
            }
        }

        /// <summary>
        /// Unlike the command properties above, PrintCommand and EditCommand have public setters.
        /// </summary>
        public RelayCommand PrintCommand
        {
            get => printCommand;
            set
            {
                if (Equals(printCommand, value))
                    return;

                printCommand = value;
                RaisePropertyChanged(nameof(PrintCommand));
            }
        }
        public RelayCommand EditCommand
        {
            get => editCommand;
            set
            {
                if (Equals(editCommand, value))
                    return;

                editCommand = value;
                RaisePropertyChanged(nameof(EditCommand));
            }
        }
        /// <summary>
        /// Backing field of Path; showImagePath below is set alongside it, and the handlers read
        /// that one instead.
        /// </summary>
        private string path;
        private ImageSource showImage;
        private RelayCommand enlargedImageSizeCommand;
        private RelayCommand reduceImageSizeCommand;
        private RelayCommand restoreSizeCommand;
        private RelayCommand previousImgCommand;
        private RelayCommand nextImgCommand;
        private RelayCommand leftRotationCommand;
        private RelayCommand rightRotationCommand;
        private RelayCommand deleteImgCommand;
        private RelayCommand showImgInfoCommand;
        private RelayCommand setWallpaperCommand;
        private RelayCommand printCommand;
        /// <summary>
        /// Assigned only after a decode succeeds, and cleared after a successful delete; edit,
        /// delete, info and print all act on this path.
        /// </summary>
        private string showImagePath;
        private RelayCommand editCommand;
        private INavigationService navigationService;

        /// <summary>
        /// Four commands are created here: edit, delete, info and print.
        /// </summary>
        public DisplayImageViewModel(INavigationService navigationService)
        {
            this.EditCommand = new RelayCommand(this.EditCommandHandler);
            this.DeleteImgCommand = new RelayCommand(this.DeleteImgCommandHandler);
            this.ShowImgInfoCommand = new RelayCommand(this.ShowImgInfoCommandHandler);
            this.PrintCommand = new RelayCommand(this.Print);
            this.navigationService = navigationService;
        }
        /// <summary>
        /// Declared async void to fit RelayCommand's parameterless Action. The confirm dialog's
        /// bool result decides whether anything happens.
        /// </summary>
        private async void DeleteImgCommandHandler()
        {
            // Shows AskControl with localized title, question and button texts, and awaits the
            // bool it returns; false leaves the file and the view untouched.
            bool result = await Dialog.Show<AskControl>("").Initialize<AskViewModel>(delegate (AskViewModel v) {
                v.NoButtonContent = LanguageHelper.GetValue("No");
                v.YesButtonContent = LanguageHelper.GetValue("Yes");
                v.Title = LanguageHelper.GetValue("DeleteImage");
                v.Content = LanguageHelper.GetValue("IsDelete");
            }).GetResultAsync<bool>();
            if (result)
            {
                // A failure, such as a locked or read-only file, is shown, and the view stays on
                // the current image.
                try
                {
                    File.Delete(showImagePath);
                    // Reached only after File.Delete succeeds. Both paths are cleared before
                    // leaving, so this view model no longer refers to the removed file.
                    this.showImagePath = null;
                    Path = null;
                    // No parameter is passed, so the start page just appears; its Loaded handler
                    // reopens only a path still pending in App.FileOpen.
                    navigationService.NavigateTo(NavigatablePageNames.DefaultView);
                }
                catch (Exception ex)
                {
                    HandyControl.Controls.Growl.Error(ex.Message, "");
                }
            }
        }
        private void EditCommandHandler()
        {
            // The stored path is the navigation parameter for the edit page; when nothing has
            // loaded or the file was deleted, it is null.
            navigationService.NavigateTo(NavigatablePageNames.EditView,showImagePath);
        }
        private void ShowImgInfoCommandHandler() {
            // MagickImageInfo reads the file's properties when constructed, before the dialog
            // opens.
            MagickImageInfo imageInfo = new MagickImageInfo(showImagePath);
            Dialog.Show<ImageFileInfoControl>("").Initialize<ImageFileInfoViewModel>(delegate (ImageFileInfoViewModel v)
            {
                // Width, Height and Quality are cast to int for the dialog's view model. Format
                // and ColorSpace enum values are passed as their names through ToString.
                v.Width = (int)imageInfo.Width;
                v.Height = (int)imageInfo.Height;
                v.Type = imageInfo.Format.ToString();
                v.ColorSpace = imageInfo.ColorSpace.ToString();
                v.Path = imageInfo.FileName;
                v.Compreesion = imageInfo.Compression;
                v.Quality = (int)imageInfo.Quality;
                v.Density = imageInfo.Density;
            }).GetResultAsync<int>();
        }
        /// <summary>
        /// Hands the file to the shell "Print" verb of its registered application; a format with no
        /// print handler makes Start throw, and the error is shown.
        /// </summary>
        private void Print()
        {
            try
            {
                // A Verb only takes effect with UseShellExecute set to true. The image path itself
                // is therefore the FileName, and the shell chooses the registered application.
                Process printing = new Process
                {
                    StartInfo = {
                                FileName = showImagePath,
                                UseShellExecute = true,
                                CreateNoWindow = true,
                                WindowStyle = ProcessWindowStyle.Hidden,
                                Verb = "Print"
                            }
                };
                printing.Start();
            }
            catch (Exception ex)
            {
                HandyControl.Controls.Growl.Error(ex.Message, "");
            }
        }
        public void OnNavigated(object param)
        {
            // A parameter that is not a string leaves the current image and paths unchanged.
            if(param is string imgPath)
            {
                using (var image = new MagickImage(imgPath))
                {
                    // ToBitmapSource is called inside the using block, while the MagickImage is
                    // still undisposed. Both path fields are set only after the conversion
                    // returns.
                    ShowImage = image.ToBitmapSource();
                    this.showImagePath = imgPath;
                    Path = imgPath;
                }
            }
        }

        /// <summary>
        /// A drop onto the display page replaces the shown image in place rather than navigating;
        /// null or empty paths are ignored.
        /// </summary>
        public void LoadDragFile(string filePath)
        {
            if (!string.IsNullOrEmpty(filePath))
            {
                try
                {
                    // A file Magick.NET cannot decode throws here, so the catch shows the error
                    // and the current image and both paths stay as they were.
                    using (var image = new MagickImage(filePath))
                    {
                        // Reported only after the constructor has decoded the file, so a rejected
                        // drop is never counted as an open.
                        AnalysisManager.ReportCustomEvent("OpenType", new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, object>> {
                                                new System.Collections.Generic.KeyValuePair<string, object>("Type", "DragDrop")
                        });
                        this.ShowImage = image.ToBitmapSource();
                        this.showImagePath = filePath;
                        Path = filePath;
                    }
                }
                catch (MagickException)
                {
                    HandyControl.Controls.Growl.Error(LanguageHelper.GetValue("FileNotValid"), "");
                }


            }
        }
    }
}
