/*
 * Produces a glowing, grainy instant-photo print in place. A darkened, blurred copy is added onto
 * the original, then noise and strong contrast follow. The result is framed by ImageMagick's
 * polaroid effect with the current local time as caption.
 */
using ImageMagick;
using System;

namespace PictureViewer.Filter
{
    public class PolaroidFilter : IImageFilter
    {
        public FilterCategory category => FilterCategory.Beautify;

        public void Processing(MagickImage img)
        {
            using (var original = img.Clone())
            {
                img.Evaluate(Channels.All, EvaluateOperator.Multiply, 0.3);
                img.Blur(5, 20);
                img.Composite(original, CompositeOperator.Plus, Channels.All);
            }
            img.AddNoise(NoiseType.Laplacian);
            img.SigmoidalContrast(10);

            img.Polaroid($"Date {DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")}", 0, PixelInterpolateMethod.Integer);
        }
    }
}
