/*
 * Gives a MagickImage a warm, faded look in place, as a Beautify filter. A clone tinted fully with
 * a fixed colour is set aside. The original's highlights are reshaped, brightness, contrast and
 * gamma are raised, the tint is multiplied in, and red and green are levelled.
 */
using ImageMagick;

namespace PictureViewer.Filter
{
    public class NostalgicFilter : IImageFilter
    {
        public FilterCategory category => FilterCategory.Beautify;

        public void Processing(MagickImage img)
        {
            using (var warmLayer = img.Clone())
            {
                warmLayer.Colorize(new MagickColor("#f6d8ac"), new Percentage(100));

                // Levelling the inverted channel moves the white point: a green value of 86%
                // inverts to 14%, lands on the new black point, and comes back as full.
                img.Negate();
                img.Level(new Percentage(14), new Percentage(100), Channels.Green);
                img.Level(new Percentage(23), new Percentage(100), Channels.Blue);
                img.Negate();
                img.BrightnessContrast(new Percentage(9), new Percentage(9));
                img.GammaCorrect(1.36);
                img.Composite(warmLayer, CompositeOperator.Multiply);
                img.Level(new Percentage(20), new Percentage(100), Channels.Red);
                img.Level(new Percentage(20), new Percentage(100), Channels.Green);
            }
        }
    }
}
