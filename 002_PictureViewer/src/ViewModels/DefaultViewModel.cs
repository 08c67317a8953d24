/*
 * Starts image viewing from three sources: an open-file dialog, a dropped file, and a path left
 * pending in App.FileOpen. Each source first decodes the file with Magick.NET only to prove it is
 * readable. It then navigates to the display page with the path as the parameter. A
 * MagickException instead shows a localized error toast and the current page stays. Dialog and
 * drop opens also report an OpenType event naming how the file arrived.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Views;
using HandyControl.Controls;
using ImageMagick;
using Microsoft.Win32;
using TorlaVex.Analysis;
using PictureViewer.Classes;
using PictureViewer.Navigation;
using System;
using System.Collections.Generic;
using System.Windows;

namespace PictureViewer.ViewModels {
    public class DefaultViewModel: IDragViewModel
    {
        /// <summary>
        /// The image types the open dialog offers; the file association covers the same ones.
        /// </summary>
        public const string ImageFilter = @"All Image|*.APNG;*.ART;*.BPG;*.BRF;*.CMYK;*.CMYKA;*.CUBE;*.CUR;*.CUT;*.DCM;*.DDS;*.EXR;*.GIF;*.GRAY;*.HDR;*.ICO;*.JNG;*.JP2; *.JFIF;*.JPT;*.J2C;*.J2K;*.JPEG;*.JPG;*.ORF;*.ORA;*.PAM;*.WEBP;*.BMP;*.PCX;*.TIF;*.TGA;*.EXIF;*.FPX;*.SVG;*.PSD;*.PNG;*.CDR;*.PCD;*.DXF;*.UFO;*.EPS;*.AI;*.HDRI;*.WMF;*.FLIC;*.EMF;*.AVIF;";

        public RelayCommand OpenImageCommand { get; set; }
        public RelayCommand LoadedCommand { get; set; }
        /// <summary>
        /// Set once by the constructor; every successful open goes through it to the display page.
        /// </summary>
        INavigationService navigationService;
        public DefaultViewModel(INavigationService navigationService)
        {
            this.OpenImageCommand = new RelayCommand(OpenImage);
            this.LoadedCommand = new RelayCommand(LoadAppOpenFile);
            this.navigationService = navigationService;
        }
        public void OpenImage()
        {
            var openFile = new OpenFileDialog();
            openFile.Title = LanguageHelper.GetValue("SelectPicture");
            openFile.Filter = ImageFilter;
            openFile.FilterIndex = 1;
            openFile.Multiselect = false;
            openFile.RestoreDirectory = true;
            // ShowDialog returns a nullable bool; cancelling gives false and returns here before
            // any file is touched.
            var r = openFile.ShowDialog();
            if (r == false)
            {
                return;
            }
            try
            {
                // The image is decoded and disposed at once, because the load only serves as a
                // validity check; the display page decodes the file again when it receives the
                // path.
                using (var image = new MagickImage(openFile.FileName))
                {

                }
                // The file path is the navigation parameter, matching the string that
                // DisplayImageViewModel.OnNavigated looks for.
                navigationService.NavigateTo(NavigatablePageNames.DisplayImageView, openFile.FileName);
                AnalysisManager.ReportCustomEvent("OpenType", new List<KeyValuePair<string, object>> { new KeyValuePair<string, object>("Type", "SelectFile") });
            }
            catch (MagickException)
            {
                Growl.Error(LanguageHelper.GetValue("FileNotValid"), "");
            }
            
        }
        /// <summary>
        /// Takes a dropped file's path; null or empty does nothing. Otherwise it runs the same
        /// check-then-navigate sequence as OpenImage, reporting DragDrop instead of SelectFile.
        /// </summary>
        public void LoadDragFile(string filePath)
        {
            if (!string.IsNullOrEmpty(filePath)) {
                try
                {
                    using (var image = new MagickImage(filePath))
                    {

                    }
                    navigationService.NavigateTo(NavigatablePageNames.DisplayImageView, filePath);
                    AnalysisManager.ReportCustomEvent("OpenType", new List<KeyValuePair<string, object>> { new KeyValuePair<string, object>("Type", "DragDrop") });
                }
                catch (MagickException)
                {
                    Growl.Error(LanguageHelper.GetValue("FileNotValid"), "");
                }
                

            }
        }
        public void LoadAppOpenFile()
        {
            // App.FileOpen holds a pending path; null or empty means there is nothing to open.
            // Unlike the other two sources, no OpenType event is reported here.
            if (!string.IsNullOrEmpty(App.FileOpen))
            {
                try
                {
                    using (var image = new MagickImage(App.FileOpen))
                    {

                    }
                    navigationService.NavigateTo(NavigatablePageNames.DisplayImageView, App.FileOpen);
                }
                catch (MagickException)
                {
                    Growl.Error(LanguageHelper.GetValue("FileNotValid"), "");
                }
                finally
                {
                    // The start page is kept, so its Loaded runs on every return: open the file once.
                    App.FileOpen = null;
                }
                

            }
        }
    }
}
