/*
 * Turns a MagickImage into a charcoal drawing in place, using ImageMagick defaults, in the
 * Beautify category.
 */
using ImageMagick;

namespace PictureViewer.Filter
{
    public class SketchFilter : IImageFilter
    {
        public FilterCategory category => FilterCategory.Beautify;

        public void Processing(MagickImage img)
        {
            img.Charcoal();
        }
    }
}
