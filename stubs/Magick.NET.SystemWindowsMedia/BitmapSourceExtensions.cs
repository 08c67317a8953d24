// Stand-in for ToBitmapSource of the Magick.NET.SystemWindowsMedia package, which is not served
// here: copies the pixels of a Magick image into a frozen 96 DPI BitmapSource; a picture that is
// neither grey nor sRGB (CMYK, Lab, linear RGB, ...) is converted to sRGB on a clone first.
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ImageMagick
{
    public static class BitmapSourceExtensions
    {
        public static BitmapSource ToBitmapSource(this IMagickImage<byte> image)
        {
            if (image.ColorSpace != ColorSpace.sRGB && image.ColorSpace != ColorSpace.Gray)
            {
                using (var srgb = image.Clone())
                {
                    srgb.ColorSpace = ColorSpace.sRGB;
                    return srgb.ToBitmapSource();
                }
            }
            var format = image.HasAlpha ? PixelFormats.Bgra32 : PixelFormats.Bgr24;
            var mapping = image.HasAlpha ? "BGRA" : "BGR";
            var width = (int)image.Width;
            var height = (int)image.Height;
            byte[] pixels;
            using (var collection = image.GetPixelsUnsafe())
            {
                pixels = collection.ToByteArray(mapping);
            }
            var bitmap = BitmapSource.Create(width, height, 96, 96, format, null, pixels, width * format.BitsPerPixel / 8);
            bitmap.Freeze();
            return bitmap;
        }
    }
}
