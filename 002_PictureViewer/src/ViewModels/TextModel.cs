/*
 * Holds the content, font family, color brush and size of one text item for binding. Each setter
 * raises change notification only when the value really changes.
 */
using System;

namespace PictureViewer.ViewModels
{
    using System;
    using GalaSoft.MvvmLight;

    using System.Windows.Media;

    public class TextModel : ViewModelBase
    {
        private string _content;
        private FontFamily _fontFamily;
        private Brush _fontColor;
        /// <summary>
        /// Size starts at zero until a caller sets it, and any int value is accepted.
        /// </summary>
        private int _size;

        public TextModel()
        {
        }

        public string Content
        {
            get => _content;
            set
            {
                // Ordinal comparison means a difference in letter case alone still counts as a
                // change.
                if (string.Equals(_content, value, StringComparison.Ordinal)) return;
                _content = value;
                RaisePropertyChanged();
            }
        }

        public FontFamily FontFamily
        {
            get => _fontFamily;
            set
            {
                // Font and brush use static Equals, which handles nulls and otherwise defers to
                // the types' own equality.
                if (Equals(_fontFamily, value)) return;
                _fontFamily = value;
                RaisePropertyChanged();
            }
        }

        public Brush FontColor
        {
            get => _fontColor;
            set
            {
                if (Equals(_fontColor, value)) return;
                _fontColor = value;
                RaisePropertyChanged();
            }
        }

        public int Size
        {
            get => _size;
            set
            {
                if (_size == value) return;
                _size = value;
                RaisePropertyChanged();
            }
        }
    }
}
