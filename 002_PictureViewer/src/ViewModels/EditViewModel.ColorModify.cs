using ImageMagick;
using PictureViewer.Filter;

namespace PictureViewer.ViewModels {
  public partial class EditViewModel {
    /// <summary>
    /// Rebuilds modifyImgData from a clone of originalImageData: the colour adjustments first
    /// (brightness and contrast 0, saturation and hue 100 leave the image unchanged; brightness and
    /// contrast leave the alpha channel alone), then the
    /// selected filter, and shows the result.
    /// </summary>
    void ApplyColorModify() {
      var image = (MagickImage)originalImageData.Clone();
      if(BrightnessAdjustValue != 0 || ContrastAdjustValue != 0)
        image.BrightnessContrast(new Percentage(BrightnessAdjustValue), new Percentage(ContrastAdjustValue), Channels.RGB);
      if(SaturationAdjustValue != 100 || HueAdjustValue != 100)
        image.Modulate(new Percentage(100), new Percentage(SaturationAdjustValue), new Percentage(HueAdjustValue));
      if(selectedFilterName != null && Filters.TryGetValue(selectedFilterName, out IImageFilter filter))
        filter.Processing(image);
      modifyImgData?.Dispose();
      modifyImgData = image;
      OutputModifyImg();
    }
  }
}
