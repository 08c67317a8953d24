/*
 * Checks the picture filters by running each filter's Processing method on a Magick.NET image,
 * which it changes in place, and then measuring the pixels it leaves. Every measurement reads the
 * image through Rgb as three bytes per pixel. MeanBrightness and MeanChroma reduce those bytes to
 * one number each. Because a filter overwrites its input, any test that compares a result with the
 * unfiltered picture works on a clone of the original.
 */
using System;
using System.Linq;
using ImageMagick;
using ImageMagick.Drawing;
using PictureViewer.Filter;
using Xunit;

namespace PictureViewer.Tests
{
    public class FilterTests
    {
        /// <summary>
        /// Pixels come back flat in R, G, B order, one byte per channel on a 0–255 scale, and any
        /// alpha channel is dropped. The pixel collection is disposed once the copy is made.
        /// </summary>
        private static byte[] Rgb(MagickImage image)
        {
            using (var pixels = image.GetPixelsUnsafe())
            {
                return pixels.ToByteArray("RGB");
            }
        }

        /// <summary>
        /// Averages every channel of every pixel together, so a picture that is grey 128 throughout
        /// gives 128.
        /// </summary>
        private static double MeanBrightness(MagickImage image) => Rgb(image).Average(v => (double)v);

        /// <summary>
        /// The mean spread between the strongest and weakest colour channel of each pixel.
        /// </summary>
        private static double MeanChroma(MagickImage image)
        {
            var rgb = Rgb(image);
            double sum = 0;
            // The step of 3 matches Rgb's packing of one pixel into three bytes. For example, a
            // pixel (200, 100, 50) adds 150, and any grey pixel adds 0.
            for (int i = 0; i < rgb.Length; i += 3)
            {
                sum += Math.Max(rgb[i], Math.Max(rgb[i + 1], rgb[i + 2])) - Math.Min(rgb[i], Math.Min(rgb[i + 1], rgb[i + 2]));
            }
            // rgb.Length / 3 is the pixel count, so the result is the average spread per pixel.
            return sum / (rgb.Length / 3);
        }

        /// <summary>
        /// Returns the same instance the filter changed, so the call can sit directly in a using
        /// statement; the caller owns and disposes it.
        /// </summary>
        private static MagickImage Apply(Action<MagickImage> filter, MagickImage image)
        {
            filter(image);
            return image;
        }

        [Fact]
        public void EveryFilterChangesThePicture()
        {
            var filters = new Action<MagickImage>[]
            {
                new CartoonFilter().Processing, new BlackWhiteFilter().Processing, new BrightnessFilter().Processing,
                new ColorfulFilter().Processing, new NaturalFilter().Processing, new NostalgicFilter().Processing,
                new OilPaintFilter().Processing, new OldMovieFilter().Processing, new PolaroidFilter().Processing,
                new SketchFilter().Processing,
            };
            using (var original = TestImages.Gradient())
            {
                foreach (var filter in filters)
                {
                    // Each filter gets a fresh clone, so it starts from the untouched gradient
                    // rather than from the previous filter's output. The cast is needed because
                    // Clone returns the interface type.
                    using (var image = Apply(filter, (MagickImage)original.Clone()))
                    {
                        // A root mean squared distortion above 0.01 counts as a visible change.
                        // The filter's class name is the failure message, so a failing filter is
                        // named.
                        Assert.True(image.Compare(original, ErrorMetric.RootMeanSquared) > 0.01, filter.Method.DeclaringType.Name);
                    }
                }
            }
        }

        [Fact]
        public void BlackWhiteLeavesNoColour()
        {
            using (var image = Apply(new BlackWhiteFilter().Processing, TestImages.Gradient()))
            {
                // Exactly 0 requires every output pixel to have equal R, G and B bytes.
                Assert.Equal(0, MeanChroma(image));
            }
        }

        [Fact]
        public void BrightnessLightensAndColorfulSaturates()
        {
            using (var original = TestImages.Gradient())
            using (var bright = Apply(new BrightnessFilter().Processing, (MagickImage)original.Clone()))
            using (var colourful = Apply(new ColorfulFilter().Processing, (MagickImage)original.Clone()))
            {
                // The mean must rise by more than 10 of the 255 levels, and the colourful copy's
                // mean channel spread must be at least 20% above the original's.
                Assert.True(MeanBrightness(bright) > MeanBrightness(original) + 10);
                Assert.True(MeanChroma(colourful) > MeanChroma(original) * 1.2);
            }
        }

        [Fact]
        public void NaturalStretchesAFadedPictureOverTheFullRange()
        {
            // A 16 by 64 grey gradient from 0x60 to 0xa0 (96 to 160) uses only a narrow band of
            // levels. Apply passes this same instance on, so image and faded are one object.
            using (var faded = new MagickImage("gradient:#606060-#a0a0a0", 16, 64))
            using (var image = Apply(new NaturalFilter().Processing, faded))
            {
                var rgb = Rgb(image);
                // Stretching the 96–160 band must push the darkest byte below 10 and the brightest
                // above 245.
                Assert.True(rgb.Min() < 10);
                Assert.True(rgb.Max() > 245);
            }
        }

        [Fact]
        public void CartoonOutlinesTheEdgesAndKeepsTransparency()
        {
            // White and mid grey halves: the posterize keeps both light, so dark pixels come from
            // the outline alone.
            using (var image = new MagickImage(MagickColors.White, 64, 48))
            {
                // Grey fills the right half, columns 32 to 63, so the only strong edge is the
                // vertical seam in the middle.
                image.Draw(new DrawableFillColor(new MagickColor("#808080")), new DrawableRectangle(32, 0, 63, 47));
                // Adding an alpha channel makes each pixel four bytes, which is the layout the
                // SetArea call below expects.
                image.Alpha(AlphaOption.Set);
                // A transparent corner, which must stay transparent.
                image.GetPixels().SetArea(0, 0, 8, 8, new byte[8 * 8 * 4]);
                new CartoonFilter().Processing(image);
                Assert.Contains(Rgb(image), v => v < 40);
                // Pixel (2, 2) lies inside the cleared 8 by 8 corner, so its alpha must still be 0
                // after the filter.
                Assert.Equal(0, image.GetPixels().GetPixel(2, 2).ToColor().A);
            }
        }
    }
}
