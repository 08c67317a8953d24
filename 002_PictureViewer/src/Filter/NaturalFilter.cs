using ImageMagick;

namespace PictureViewer.Filter
{
    public class NaturalFilter : IImageFilter
    {
        public FilterCategory category => FilterCategory.Beautify;

        public void Processing(MagickImage img)
        {
            // Stretches the tones over the full range, as a faded or hazy photo lacks, then adds
            // a touch of saturation for lifelike colour.
            img.AutoLevel();
            img.Modulate(new Percentage(100), new Percentage(110), new Percentage(100));
        }
    }
}
