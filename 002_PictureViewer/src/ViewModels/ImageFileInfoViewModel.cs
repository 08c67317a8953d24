/*
 * Backs an image-information dialog: a caller fills in name, type, size, byte text, path, color
 * space and the ImageMagick compression, quality and density values, and the view binds to them.
 * The class implements the HandyControl dialog-result contract, so CloseAction and Result are
 * exposed for the dialog to use, and the close command only invokes that action. A second command
 * opens Explorer with the file selected. Every setter compares before assigning and raises change
 * notification only on a real change.
 */
using System;

namespace PictureViewer.ViewModels
{
    using System.Diagnostics;

    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;

    using HandyControl.Tools.Extension;

    using ImageMagick;

    public class ImageFileInfoViewModel : ViewModelBase, IDialogResultable<int>
    {
        private string _name;
        private string _type;
        private int _width;
        private int _height;
        private string _bytes;
        private string _path;
        private string _colorSpace;
        private RelayCommand _closeCommand;
        private RelayCommand _openFolderCommand;
        private CompressionMethod _compreesion;
        private int _quality;
        private Density _density;

        /// <summary>
        /// Both commands are created here, before any binding reads them, so the view always
        /// receives non-null command objects.
        /// </summary>
        public ImageFileInfoViewModel()
        {
            this.CloseCommand = new RelayCommand(this.CloseCommandHandler);
            this.OpenFolderCommand = new RelayCommand(this.OpenFolderCommandHandler);
        }

        private void OpenFolderCommandHandler()
        {
            try
            {
                ProcessStartInfo process = new ProcessStartInfo("Explorer.exe");
                // Explorer's /select switch highlights the file inside its folder. Quotes are
                // stripped from the path and the result is wrapped in one pair, so a path with
                // spaces stays one argument: C:\a b\c.png becomes /e,/select,"C:\a b\c.png". A
                // null Path yields an empty quoted pair.
                process.Arguments = "/e,/select,\"" + this.Path?.Replace("\"", string.Empty) + "\"";
                Process.Start(process);
            }
            catch (Exception e)
            {
            }
        }

        public string Name
        {
            get => _name;
            set
            {
                if (string.Equals(_name, value, StringComparison.Ordinal)) return;
                _name = value;
                RaisePropertyChanged();
            }
        }

        public string Type
        {
            get => _type;
            set
            {
                if (string.Equals(_type, value, StringComparison.Ordinal)) return;
                _type = value;
                RaisePropertyChanged();
            }
        }

        public int Width
        {
            get => _width;
            set
            {
                if (_width == value) return;
                _width = value;
                RaisePropertyChanged();
            }
        }

        public int Height
        {
            get => _height;
            set
            {
                if (_height == value) return;
                _height = value;
                RaisePropertyChanged();
            }
        }

        public string Bytes
        {
            get => _bytes;
            set
            {
                if (string.Equals(_bytes, value, StringComparison.Ordinal)) return;
                _bytes = value;
                RaisePropertyChanged();
            }
        }

        public string Path
        {
            get => _path;
            set
            {
                if (string.Equals(_path, value, StringComparison.Ordinal)) return;
                _path = value;
                RaisePropertyChanged();
            }
        }

        public string ColorSpace
        {
            get => _colorSpace;
            set
            {
                if (string.Equals(_colorSpace, value, StringComparison.Ordinal)) return;
                _colorSpace = value;
                RaisePropertyChanged();
            }
        }

        public RelayCommand CloseCommand
        {
            get => _closeCommand;
            set
            {
                if (Equals(_closeCommand, value)) return;
                _closeCommand = value;
                RaisePropertyChanged();
            }
        }

        public RelayCommand OpenFolderCommand
        {
            get => this._openFolderCommand;
            set
            {
                if (Equals(this._openFolderCommand, value)) return;
                this._openFolderCommand = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// These plain auto-properties belong to the dialog-result contract and raise no change
        /// notification.
        /// </summary>
        public int Result { get; set; }

        public Action CloseAction { get; set; }

        public CompressionMethod Compreesion
        {
            get => this._compreesion;
            // Compression, quality and density have internal setters, so only code in this
            // assembly can assign them; outside callers and the view can only read them.
            internal set
            {
                if (this._compreesion == value) return;
                this._compreesion = value;
                this.RaisePropertyChanged();
            }
        }

        public int Quality
        {
            get => this._quality;
            internal set
            {
                if (this._quality == value) return;
                this._quality = value;
                this.RaisePropertyChanged();
            }
        }

        public Density Density
        {
            get => this._density;
            internal set
            {
                // Static Equals handles a null current density without throwing.
                if (Equals(this._density, value)) return;
                this._density = value;
                this.RaisePropertyChanged();
            }
        }

        private void CloseCommandHandler()
        {
            // With no CloseAction assigned, the close command does nothing.
            this.CloseAction?.Invoke();
        }
    }
}
