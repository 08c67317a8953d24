using System.IO;
using ImageMagick;

namespace PictureViewer.Tests
{
    /// <summary>
    /// Small generated pictures for the tests.
    /// </summary>
    internal static class TestImages
    {
        /// <summary>
        /// A 64x48 picture with a colour gradient, so every filter has colour and tones to work on.
        /// </summary>
        public static MagickImage Gradient()
        {
            var image = new MagickImage("gradient:#d04020-#2060c0", 64, 48);
            image.Format = MagickFormat.Png;
            return image;
        }

        public static string GradientFile()
        {
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".png");
            using (var image = Gradient())
            {
                image.Write(path);
            }
            return path;
        }
    }
}
