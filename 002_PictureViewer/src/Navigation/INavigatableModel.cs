namespace PictureViewer.Navigation
{
    /// <summary>
    /// 页面跳转接口
    /// </summary>
    public interface INavigatableModel
    {
        /// <summary>
        /// 页面跳转触发事件
        /// </summary>
        /// <param name="param">页面参数</param>
        void OnNavigated(object param);
    }
}
