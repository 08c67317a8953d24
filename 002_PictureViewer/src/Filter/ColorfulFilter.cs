using ImageMagick;

namespace PictureViewer.Filter
{
    public class ColorfulFilter : IImageFilter
    {
        public FilterCategory category => FilterCategory.Beautify;

        public void Processing(MagickImage img)
        {
            // Saturation raised to 160% with the brightness and hue kept.
            img.Modulate(new Percentage(100), new Percentage(160), new Percentage(100));
        }
    }
}
