/*
 * Base for services that raise PropertyChanged; OnPropertyChanged takes the calling member's name
 * by default, so a property setter can call it with no argument.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace PhotoImageViewer.File_Scan
{
    public abstract class BaseService : INotifyPropertyChanged
    {
        /// <summary>
        /// 实现属性改变通知
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
