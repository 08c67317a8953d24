namespace PictureViewer.ViewModels
{
    /// <summary>
    /// 拖放型界面
    /// </summary>
    public interface IDragViewModel
    {
        /// <summary>
        /// 要拖放的文件路径
        /// </summary>
        /// <param name="filePath">要拖放的文件路径</param>
        void LoadDragFile(string filePath);
    }
}
