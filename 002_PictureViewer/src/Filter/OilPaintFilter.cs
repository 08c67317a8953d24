/*
 * Renders a MagickImage in place with ImageMagick's oil-paint effect at default settings, in the
 * Beautify category.
 */
using ImageMagick;

namespace PictureViewer.Filter
{
    public class OilPaintFilter : IImageFilter
    {
        public FilterCategory category => FilterCategory.Beautify;

        public void Processing(MagickImage img)
        {
            img.OilPaint();
        }
    }
}
