using ImageMagick;

namespace PictureViewer.Filter
{
    public class BlackWhiteFilter : IImageFilter
    {
        public FilterCategory category => FilterCategory.Beautify;

        public void Processing(MagickImage img)
        {
            // Grey levels only, with a little extra contrast for a black-and-white print look.
            img.Grayscale();
            img.SigmoidalContrast(3);
        }
    }
}
