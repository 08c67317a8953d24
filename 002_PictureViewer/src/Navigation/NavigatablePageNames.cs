/*
 * Holds the full names of the views that navigation can switch to.
 */
namespace PictureViewer.Navigation
{
    /// <summary>
    /// 可跳转界面名
    /// </summary>
    public static class NavigatablePageNames
    {
        /// <summary>
        /// Each value has the form PictureViewer.View plus the view name.
        /// </summary>
        public const string DefaultView = "PictureViewer.View.DefaultView";
        public const string EditView = "PictureViewer.View.EditView";
        public const string DisplayImageView = " PictureViewer.View.DisplayImageView";
        public const string MoreView = "PictureViewer.View.MoreView";
    }
}
