using ImageMagick;

namespace PictureViewer.Filter
{
    public class BrightnessFilter : IImageFilter
    {
        public FilterCategory category => FilterCategory.Beautify;

        public void Processing(MagickImage img)
        {
            // Lifts the mid-tones more than the ends, so the image gets lighter without washing out.
            img.GammaCorrect(1.4);
            img.BrightnessContrast(new Percentage(10), new Percentage(0), Channels.RGB);
        }
    }
}
