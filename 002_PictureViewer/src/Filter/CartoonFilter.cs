using ImageMagick;

namespace PictureViewer.Filter
{
    public class CartoonFilter : IImageFilter
    {
        public FilterCategory category => FilterCategory.StyliZe;

        public void Processing(MagickImage img)
        {
            // Dark outlines from the edges of a grey copy, laid over flat areas of few colours.
            using (var outline = img.Clone())
            {
                // Without alpha, so the edge steps work on the grey alone and the outlines show.
                outline.Alpha(AlphaOption.Off);
                outline.Grayscale();
                outline.Edge(1);
                outline.Negate();
                outline.Threshold(new Percentage(70));
                img.MedianFilter(3);
                img.Posterize(5);
                img.Composite(outline, CompositeOperator.Multiply, Channels.RGB);
            }
        }
    }
}
