using ImageMagick;

namespace PictureViewer.Filter
{
    /// <summary>
    /// 照片处理抽象接口
    /// </summary>
    interface IImageFilter
    {
        /// <summary>
        /// 处理种类
        /// </summary>
        FilterCategory category { get; }

        /// <summary>
        /// 照片处理
        /// </summary>
        /// <param name="img"></param>
        void Processing(MagickImage img);
    }
}
