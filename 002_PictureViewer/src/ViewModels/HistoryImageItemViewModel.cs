/*
 * Holds one history thumbnail for binding: an image source and the path it came from. Each setter
 * raises change notification only when the new value differs, so assigning the same value again
 * causes no view refresh.
 */
using System;

namespace PictureViewer.ViewModels
{
    using GalaSoft.MvvmLight;

    using System.Windows.Media;

    public class HistoryImageItemViewModel : ViewModelBase
    {
        private string _imagePath;
        private ImageSource historyImageItem;

        public ImageSource HistoryImageItem
        {
            get
            {
                return this.historyImageItem;
            }

            set
            {
                // Static Equals also handles a null current value, so setting null over null is a
                // no-op.
                if (Equals(this.historyImageItem, value)) return;
                this.historyImageItem = value;
                this.RaisePropertyChanged();
                this.RaisePropertyChanged(() => this.HistoryImageItem);
            }
        }

        public string ImagePath
        {
            get => _imagePath;
            set
            {
                if (string.Equals(_imagePath, value, StringComparison.Ordinal)) return;
                _imagePath = value;
                RaisePropertyChanged();
            }
        }
    }
}
