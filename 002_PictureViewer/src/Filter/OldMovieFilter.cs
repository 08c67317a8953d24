/*
 * Gives a MagickImage an old-film look in place: Laplacian noise, a sigmoidal contrast boost, then
 * 120% brightness and 80% saturation.
 */
using ImageMagick;

namespace PictureViewer.Filter
{
    public class OldMovieFilter : IImageFilter
    {
        public FilterCategory category => FilterCategory.Beautify;

        public void Processing(MagickImage img)
        {
            img.AddNoise(NoiseType.Laplacian);
            img.SigmoidalContrast(4.5);
            img.Modulate(new Percentage(120), new Percentage(80));
        }
    }
}
