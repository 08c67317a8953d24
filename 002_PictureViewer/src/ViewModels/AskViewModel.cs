/*
 * View model for a HandyControl yes/no dialog. Title, content, button captions and tip geometry
 * are bindable and raise change notifications only when the value differs. The two commands both
 * call CloseAction, if one has been assigned, and only Yes sets Result to true first.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Tools.Extension;
using System;

namespace PictureViewer.ViewModels
{
    public class AskViewModel : ViewModelBase, IDialogResultable<bool>
    {

        private string _title;

        public string Title
        {
            get { return _title; }
            set
            {
                // Ordinal comparison treats two nulls as equal, so assigning null over null raises
                // no notification.
                if (string.Equals(_title, value, StringComparison.Ordinal))
                    return;
                _title = value;
                RaisePropertyChanged(nameof(Title));
            }
        }

        private string _content;
        public string Content
        {
            get { return _content; }
            set
            {
                if (string.Equals(_content, value, StringComparison.Ordinal))
                    return;
                _content = value;
                RaisePropertyChanged(nameof(Content));
            }
        }

        private string _yesButtonContent;

        public string YesButtonContent
        {
            get { return _yesButtonContent; }
            set
            {
                if (string.Equals(_yesButtonContent, value, StringComparison.Ordinal))
                    return;

                _yesButtonContent = value;
                RaisePropertyChanged(nameof(YesButtonContent));
            }
        }

        private string _noButtonContent;
        public string NoButtonContent
        {
            get { return _noButtonContent; }
            set
            {
                if (string.Equals(_noButtonContent, value, StringComparison.Ordinal))
                    return;

                _noButtonContent = value;
                RaisePropertyChanged(nameof(NoButtonContent));
            }
        }
        private System.Windows.Media.Geometry _tipGeo;
        public System.Windows.Media.Geometry TipGeo
        {
            get { return _tipGeo; }
            set
            {
                // Static object.Equals accepts null on either side; an equal value raises no
                // notification.
                if (Equals(_tipGeo, value))
                    return;

                _tipGeo = value;
                RaisePropertyChanged(nameof(TipGeo));
            }
        }

        public RelayCommand YesCommand { get; set; }

        public RelayCommand NoCommand { get; set; }

        public AskViewModel()
        {
            // Commands are created once here, so bindings made after construction always see the
            // same instances.
            YesCommand = new RelayCommand(YesCommandHandler);
            NoCommand = new RelayCommand(NoCommandHandler);
        }

        /// <summary>
        /// Only YesCommandHandler writes to this; NoCommandHandler leaves it unchanged, so a fresh
        /// instance reports false after No.
        /// </summary>
        public bool Result { get; set; }

        /// <summary>
        /// When this is null, both handlers skip the close step; Yes still sets Result to true.
        /// </summary>
        public Action CloseAction { get; set; }

        public void YesCommandHandler()
        {
            // Result is set before closing, so code reading it once CloseAction runs sees true.
            Result = true;
            CloseAction?.Invoke();
        }

        public void NoCommandHandler()
        {
            CloseAction?.Invoke();
        }
    }
}
