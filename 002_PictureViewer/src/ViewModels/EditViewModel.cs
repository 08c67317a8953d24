/*
 * Backs the picture editing page. OnNavigated loads a file into originalImageData and keeps an
 * independent clone in modifyImgData. The bound commands then change originalImageData in place
 * (flip, rotate, resize, crop, text and ink layers) and call ApplyColorModify. Crop, text and draw
 * are modes that a command opens and that are committed on exit, and CheckCurrentMode commits
 * whichever one is open before another edit or a save. Replace and Save As write modifyImgData;
 * for non-VIP accounts they are limited by a remaining-saves count kept in a string cache. Filters
 * holds the preset IImageFilter instances by class name, and the example export writes one
 * filtered copy per entry.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Views;
using HandyControl.Tools.Extension;
using ImageMagick;
using Microsoft.Win32;
using PictureViewer.Classes;
using PictureViewer.Controls;
using PictureViewer.Filter;
using PictureViewer.Navigation;
using PictureViewer.Service;
using PictureViewer.View;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Imaging;
namespace PictureViewer.ViewModels {
  public partial class EditViewModel: ViewModelBase, INavigatableModel, IDisposable {


    #region life cycle

    /// <summary>
    /// PresetFilter runs before anything else and fills Filters with Dictionary.Add, which throws
    /// on a repeated key, so it must run only once per instance.
    /// </summary>
    public EditViewModel(INavigationService navigationService) {
      PresetFilter();
      this.navigationService = navigationService;
      this.ColorModifyCommand = new RelayCommand(AdjustCommandHandler);
      this.FilterCommand = new RelayCommand<string>(FilterCommandHandler);

      this.EnterDrawModeCommand = new RelayCommand(EnterDrawModeCommandHandler);
      this.ExitDrawModeCommand = new RelayCommand(ExitDrawModeCommandHandler);

      this.EnterCropModeCommand = new RelayCommand(EnterCropModeCommandHandler);
      this.ExitCropModeCommand = new RelayCommand(ExitCropModeCommandHandler);
      this.CancelCropCommand = new RelayCommand(CancelCropCommandHandler);

      this.EnterTextModeCommand = new RelayCommand(EnterTextModeCommandHandler);
      this.TextCommand = new RelayCommand(TextCommandHandler);
      this.ExitTextModeCommand = new RelayCommand(ExitTextModeCommandHandler);

      this.ResizeCommand = new RelayCommand(ResizeCommandHandler);
      this.FilpLeftRightCommand = new RelayCommand(FilpLeftRightCommandHandler);
      this.FilpUpDownCommad = new RelayCommand(FilpUpDownCommadHandler);
      this.Left90RotationCommand = new RelayCommand(Left90RotationCommandHandler);
      this.Right90RotationCommand = new RelayCommand(Right90RotationCommandHandler);
      this.CustomRotationCommand = new RelayCommand(CustomRotationCommandHandler);

      this.FilterExampleCommand = new RelayCommand(FilterExampleCommandHandler);

      this.ReplaceCommand = new RelayCommand(ReplaceCommandHandler);
      this.SaveAsCommand = new RelayCommand(SaveAsCommandHandler);
      this.ReturnCommand = new RelayCommand(ReturnCommandHandler);
      // CheckCanSave and ConsumeCanSave read and write the Residual_Times entry through this
      // cache.
      this.cache = new TorlaVex.Common.Utility.CacheStringDataTool("PictureViewer");
    }

    /// <summary>
    /// Runs Dispose, which releases both MagickImage instances and has EditLayerService clear its
    /// layers.
    /// </summary>
    ~EditViewModel() {
      Dispose();
    }

    #endregion

    #region field\property\command binding handler

    /// <summary>
    /// Ink drawn in draw mode. The collection object itself is never replaced, only its contents
    /// change, so DrawData needs no change notification. ExitDrawModeCommandHandler and OnNavigated
    /// empty it.
    /// </summary>
    private readonly StrokeCollection _strokes = new StrokeCollection();
    public StrokeCollection DrawData {
      get => _strokes;
    }

    /// <summary>
    /// Text boxes placed in text mode. TextCommandHandler appends one per call, and
    /// ExitTextModeCommandHandler clears them after their layer has been composited.
    /// </summary>
    public ObservableCollection<TextModel> TextModels {
      get;
      set {
        if(Equals(field, value))
          return;
        field = value;
        RaisePropertyChanged();
      }
    } = new ObservableCollection<TextModel>();
    /// <summary>
    /// A new object is built on each read from StrokeBrush and StrokeSize, with equal width and
    /// height for a round tip. The setters of those two properties raise a change for this name so
    /// that a binding re-reads it. Example: StrokeSize 3 with a black brush gives a 3 by 3 black
    /// tip.
    /// </summary>
    public DrawingAttributes DrawingAttribute {
      get =>
        new DrawingAttributes { Color = StrokeBrush.Color, Width = StrokeSize, Height = StrokeSize };
    }

    public string OriginalFilePath {
      get;
      set {
        if(string.Equals(field, value, StringComparison.Ordinal))
          return;
        field = value;
        RaisePropertyChanged();
      }
    }

    public ImageSource ShowImageSource {
      get;
      set {
        if(Equals(field, value))
          return;
        field = value;
        RaisePropertyChanged();
      }
    }

    /// <summary>
    /// The working image that every geometric edit and layer composite changes in place. The setter
    /// compares by reference, so pixel changes raise no notification. OnNavigated disposes the
    /// previous instance before replacing it.
    /// </summary>
    public MagickImage originalImageData {
      get;
      set {
        if(field == value)
          return;
        field = value;
        RaisePropertyChanged();
      }
    }

    /// <summary>
    /// The image that Replace and Save As write and that OutputModifyImg shows. OnNavigated starts
    /// it as a clone of originalImageData.
    /// </summary>
    public MagickImage modifyImgData {
      get;
      set {
        if(field == value)
          return;
        field = value;
        RaisePropertyChanged();
      }
    }

    /// <summary>
    /// The angle for CustomRotationCommandHandler. A positive value turns clockwise, just as
    /// Rotate(90) does for the right quarter turn.
    /// </summary>
    public int RotationDegree {
      get;
      set {
        if(field == value)
          return;
        field = value;
        RaisePropertyChanged();
      }
    }

    public TextModel SeletedTextMode {
      get;
      set {
        if(Equals(field, value))
          return;
        field = value;
        RaisePropertyChanged();
      }
    }

    public int FontSize {
      get;
      set {
        if(field == value)
          return;
        field = value;
        RaisePropertyChanged();
      }
    } = 14;

    public Brush FontBrush {
      get;
      set {
        if(Equals(field, value))
          return;
        field = value;
        RaisePropertyChanged();
      }
    } = Brushes.Black;

    public int StrokeSize {
      get;
      set {
        if(field == value)
          return;

        field = value;
        RaisePropertyChanged(nameof(DrawingAttribute));
        RaisePropertyChanged();
      }
    } = 3;

    public SolidColorBrush StrokeBrush {
      get;
      set {
        if(Equals(field, value))
          return;

        field = value;
        RaisePropertyChanged(nameof(DrawingAttribute));
        RaisePropertyChanged();
      }
    } = Brushes.Black;

    public bool IsDrawMode {
      get;
      set {
        if(field == value)
          return;
        field = value;
        RaisePropertyChanged();
      }
    }

    public bool IsTextMode {
      get;
      set {
        if(field == value)
          return;
        field = value;
        RaisePropertyChanged();
      }
    }

    public bool IsCropMode {
      get;
      set {
        if(field == value)
          return;
        field = value;
        RaisePropertyChanged();
      }
    }

    /// <summary>
    /// The crop rectangle size in image pixels. EnterCropModeCommandHandler sets it, and
    /// ApplyCropModify compares it with ImageWidth and ImageHeight.
    /// </summary>
    public double CropSizeWidth {
      get;
      set {
        if(field == value)
          return;
        field = value;
        RaisePropertyChanged();
      }
    }

    public double CropSizeHeight {
      get;
      set {
        if(field == value)
          return;
        field = value;
        RaisePropertyChanged();
      }
    }

    /// <summary>
    /// Top-left corner of the crop rectangle in image pixels. It is truncated to whole pixels when
    /// the crop is made.
    /// </summary>
    public System.Windows.Point CropPoint {
      get;
      set {
        if(System.Windows.Point.Equals(field, value))
          return;
        field = value;
        RaisePropertyChanged();
      }
    }

    /// <summary>
    /// Pixel width of the current picture, set by OnNavigated and OutputModifyImg.
    /// ResizeCommandHandler also reads it as the target width, so a binding that edits it chooses
    /// the new size.
    /// </summary>
    public int ImageWidth {
      get;
      set {
        if(field == value)
          return;
        field = value;
        RaisePropertyChanged();
      }
    }

    public int ImageHeight {
      get;
      set {
        if(field == value)
          return;
        field = value;
        RaisePropertyChanged();
      }
    }

    //调整色彩
    public double BrightnessAdjustValue {
      get;
      set {
        if(field == value)
          return;
        field = value;
        RaisePropertyChanged();
      }
    } = 0;

    public double ContrastAdjustValue {
      get;
      set {
        if(field == value)
          return;
        field = value;
        RaisePropertyChanged();
      }
    } = 0;

    /// <summary>
    /// Starts at 100 rather than 0. OnNavigated restores these same defaults for each new picture,
    /// so keep both places in step.
    /// </summary>
    public double SaturationAdjustValue {
      get;
      set {
        if(field == value)
          return;
        field = value;
        RaisePropertyChanged();
      }
    } = 100;

    public double HueAdjustValue {
      get;
      set {
        if(field == value)
          return;
        field = value;
        RaisePropertyChanged();
      }
    } = 100;

    public RelayCommand ColorModifyCommand {
      get;
      set {
        if(Equals(field, value))
          return;
        field = value;
        RaisePropertyChanged();
      }
    }

    public RelayCommand<string> FilterCommand {
      get;
      set {
        if(Equals(field, value))
          return;
        field = value;
        RaisePropertyChanged();
      }
    }

    public RelayCommand EnterTextModeCommand {
      get;
      set {
        if(Equals(field, value))
          return;
        field = value;
        RaisePropertyChanged();
      }
    }

    public RelayCommand TextCommand {
      get;
      set {
        if(Equals(field, value))
          return;
        field = value;
        RaisePropertyChanged();
      }
    }

    public RelayCommand ExitTextModeCommand {
      get;
      set {
        if(Equals(field, value))
          return;
        field = value;
        RaisePropertyChanged();
      }
    }

    public RelayCommand EnterDrawModeCommand {
      get;
      set {
        if(Equals(field, value))
          return;
        field = value;
        RaisePropertyChanged();
      }
    }

    public RelayCommand DrawCommand {
      get;
      set {
        if(Equals(field, value))
          return;
        field = value;
        RaisePropertyChanged();
      }
    }

    public RelayCommand ExitDrawModeCommand {
      get;
      set {
        if(Equals(field, value))
          return;
        field = value;
        RaisePropertyChanged();
      }
    }

    public RelayCommand EnterCropModeCommand {
      get;
      set {
        if(Equals(field, value))
          return;
        field = value;
        RaisePropertyChanged();
      }
    }

    public RelayCommand CompleteCropCommand {
      get;
      set {
        if(Equals(field, value))
          return;
        field = value;
        RaisePropertyChanged();
      }
    }

    public RelayCommand CancelCropCommand {
      get;
      set {
        if(Equals(field, value))
          return;
        field = value;
        RaisePropertyChanged();
      }
    }

    public RelayCommand ExitCropModeCommand {
      get;
      set {
        if(Equals(field, value))
          return;
        field = value;
        RaisePropertyChanged();
      }
    }

    public RelayCommand FilpLeftRightCommand {
      get;
      set {
        if(Equals(field, value))
          return;
        field = value;
        RaisePropertyChanged();
      }
    }

    public RelayCommand FilpUpDownCommad {
      get;
      set {
        if(Equals(field, value))
          return;
        field = value;
        RaisePropertyChanged();
      }
    }

    public RelayCommand CustomRotationCommand {
      get;
      set {
        if(Equals(field, value))
          return;
        field = value;
        RaisePropertyChanged();
      }
    }

    public RelayCommand Left90RotationCommand {
      get;
      set {
        if(Equals(field, value))
          return;
        field = value;
        RaisePropertyChanged();
      }
    }

    public RelayCommand Right90RotationCommand {
      get;
      set {
        if(Equals(field, value))
          return;
        field = value;
        RaisePropertyChanged();
      }
    }

    public RelayCommand ResizeCommand {
      get;
      set {
        if(Equals(field, value))
          return;
        field = value;
        RaisePropertyChanged();
      }
    }

    public RelayCommand FilterExampleCommand {
      get;
      set {
        if(Equals(field, value))
          return;
        field = value;
        RaisePropertyChanged();
      }
    }

    public RelayCommand ReplaceCommand {
      get;
      set {
        if(Equals(field, value))
          return;
        field = value;
        RaisePropertyChanged();
      }
    }

    public RelayCommand SaveAsCommand {
      get;
      set {
        if(Equals(field, value))
          return;
        field = value;
        RaisePropertyChanged();
      }
    }

    public RelayCommand ReturnCommand
    {
      get;
      set
      {
        if (Equals(field, value))
          return;
        field = value;
        RaisePropertyChanged();
      }
    }

    #endregion

    #region general

    /// <summary>
    /// 当前图像数据所应用了的滤镜种类,可能多次应用的类型
    /// </summary>
    private string selectedFilterName;

    /// <summary>
    /// 这是缓存数据,应该尽可能的降低此值
    /// </summary>
    private Dictionary<string, IImageFilter> Filters = new Dictionary<string, IImageFilter>();

    /// <summary>
    /// This counter is never read or written.
    /// </summary>
    private int modifyRecordTimes;

    private int saveModifyRecordTimes;

    /// <summary>
    /// Set once in the constructor. ReturnCommandHandler uses it to leave the page.
    /// </summary>
    private INavigationService navigationService;
    private TorlaVex.Common.Utility.CacheStringDataTool cache
    {
      get;
      set
      {
        if (Object.Equals(field,value))
          return;
        field = value;
        RaisePropertyChanged();
      }
    }
    /// <summary>
    /// Lets the user pick one picture and writes a filtered copy beside it for each entry in
    /// Filters; the picture being edited is left alone. Each filter works on its own clone, so
    /// effects do not stack. Example: choosing cat.png with the ten presets gives
    /// cat_CartoonFilter.png through cat_SketchFilter.png.
    /// </summary>
    void FilterExampleCommandHandler()
    {
      OpenFileDialog dlg = new OpenFileDialog();
      dlg.Title = LanguageHelper.GetValue("SelectPicture");
      dlg.Filter = "(*.bmp, *.jpg, *.png，*.jpeg)|*.BMP;*.JPG;*.JPEG;*.GIF;*.PNG;";
      dlg.FilterIndex = 1;
      dlg.Multiselect = false;
      dlg.RestoreDirectory = true;
      var ret = dlg.ShowDialog();
      // ShowDialog returns a nullable bool, and only an explicit false (cancel) returns here.
      if (ret == false)
        return;
      string filePath = dlg.FileName;

      // Decoding happens in the constructor, so a file ImageMagick cannot read throws here and no
      // copies are written.
      using (MagickImage preImg = new MagickImage(filePath))
      {
        string dir = Path.GetDirectoryName(filePath);
        string fileName = Path.GetFileNameWithoutExtension(filePath);
        string extenstion = Path.GetExtension(filePath);
        foreach (KeyValuePair<string, IImageFilter> filter in Filters)
        {
          using (MagickImage clonedImg = (MagickImage)preImg.Clone())
          {
            filter.Value.Processing(clonedImg);
            // Write takes the output format from the extension, so each copy keeps the source
            // file's format.
            clonedImg.Write(Path.Combine(dir, fileName + "_" + filter.Key + extenstion));
          }
        }
      }
    }

    /// <summary>
    /// ImageMagick's Flip mirrors top to bottom. Turning 180 degrees first and then flipping top to
    /// bottom leaves a left-right mirror. Example: the top-left pixel moves to bottom-right after
    /// the turn and to top-right after the flip.
    /// </summary>
    void FilpLeftRightCommandHandler()
    {
      TorlaVex.Analysis.AnalysisManager.ReportCustomEvent("Function", new List<KeyValuePair<string, object>>() { new KeyValuePair<string, object>("Name", "Flip") });
      //水平翻转
      originalImageData.Rotate(180);
      originalImageData.Flip();
      ApplyColorModify();
    }

    /// <summary>
    /// Flip alone is the top-to-bottom mirror. This handler reports the same "Flip" event name as
    /// the left-right one.
    /// </summary>
    void FilpUpDownCommadHandler() {
      TorlaVex.Analysis.AnalysisManager.ReportCustomEvent("Function", new List<KeyValuePair<string, object>>() { new KeyValuePair<string, object>("Name", "Flip") });
      //垂直翻转
      originalImageData.Flip();
      ApplyColorModify();
    }

    /// <summary>
    /// Negative degrees turn counter-clockwise, and a quarter turn swaps width and height.
    /// </summary>
    void Left90RotationCommandHandler() {
      TorlaVex.Analysis.AnalysisManager.ReportCustomEvent("Function", new List<KeyValuePair<string, object>>() { new KeyValuePair<string, object>("Name", "Rotation") });
      //向左90度
      originalImageData.Rotate(-90);
      ApplyColorModify();
    }

    void Right90RotationCommandHandler() {
      TorlaVex.Analysis.AnalysisManager.ReportCustomEvent("Function", new List<KeyValuePair<string, object>>() { new KeyValuePair<string, object>("Name", "Rotation") });
      //向右90度
      originalImageData.Rotate(90);
      ApplyColorModify();
    }

    /// <summary>
    /// RotationDegree can be any int. A non-right angle enlarges the canvas to hold the turned
    /// corners.
    /// </summary>
    void CustomRotationCommandHandler() {
      TorlaVex.Analysis.AnalysisManager.ReportCustomEvent("Function", new List<KeyValuePair<string, object>>() { new KeyValuePair<string, object>("Name", "Rotation") });
      //自定义角度
      originalImageData.Rotate(RotationDegree);
      // A rotation by other than a right angle leaves a page offset, which crop would measure from.
      originalImageData.ResetPage();
      ApplyColorModify();
    }

    /// <summary>
    /// The target size comes from ImageWidth and ImageHeight, which the page binds and which
    /// otherwise hold the current pixel size.
    /// </summary>
    void ResizeCommandHandler() {
      TorlaVex.Analysis.AnalysisManager.ReportCustomEvent("Function", new List<KeyValuePair<string, object>>() { new KeyValuePair<string, object>("Name", "Resize") });
      originalImageData.Resize((uint)ImageWidth,(uint)ImageHeight);
      ApplyColorModify();
    }

    /// <summary>
    /// 使用预设的滤镜中的一种
    /// </summary>
    void FilterCommandHandler(string filterName) {
      TorlaVex.Analysis.AnalysisManager.ReportCustomEvent("Function", new List<KeyValuePair<string, object>>() { new KeyValuePair<string, object>("Name", "Filter") });
      // Open modes are committed first so their layers are already in originalImageData. The
      // handler itself only records the name and leaves the work to ApplyColorModify.
      CheckCurrentMode();
      selectedFilterName = filterName;
      ApplyColorModify();
    }

    /// <summary>
    /// Takes no parameter, because the adjustment values are held in the bound properties above.
    /// Any open mode is committed first.
    /// </summary>
    void AdjustCommandHandler() {
      TorlaVex.Analysis.AnalysisManager.ReportCustomEvent("Function", new List<KeyValuePair<string, object>>() { new KeyValuePair<string, object>("Name", "Color") });
      CheckCurrentMode();
      ApplyColorModify();
    }

    void EnterTextModeCommandHandler() {
      TorlaVex.Analysis.AnalysisManager.ReportCustomEvent("Function", new List<KeyValuePair<string, object>>() { new KeyValuePair<string, object>("Name", "Text") });
      // Because each Enter handler commits first, at most one of crop, text and draw is open at a
      // time.
      CheckCurrentMode();
      IsTextMode     = true;
    }

    void TextCommandHandler() {
      // The new empty box takes the current FontBrush and FontSize. Changing those properties
      // afterwards does not alter boxes already added.
      TextModels.Add(new TextModel() { FontColor=FontBrush, FontFamily = new FontFamily(""), Content = "", Size = FontSize });
    }


    void ExitTextModeCommandHandler() {
      // Order matters here: ApplyTextModify only composites while TextModels is non-empty, so
      // clearing first would drop the text.
      ApplyTextModify();
      IsTextMode = false;
      TextModels.Clear();
    }

    void EnterCropModeCommandHandler() {
      TorlaVex.Analysis.AnalysisManager.ReportCustomEvent("Function", new List<KeyValuePair<string, object>>() { new KeyValuePair<string, object>("Name", "Crop") });
      CheckCurrentMode();
      IsCropMode = true;
      // Starts with a centred rectangle half the picture's size. Example: 800 by 600 gives 400 by
      // 300 at 200,150. Integer division rounds down, so a width of 801 also gives 400.
      CropSizeWidth = ImageWidth / 2;
      CropSizeHeight = ImageHeight / 2;
      CropPoint = new System.Windows.Point(ImageWidth/4, ImageHeight/4);
    }


    void ExitCropModeCommandHandler() {
      // CheckCurrentMode calls this handler too, so any other edit or save commits a pending crop.
      ApplyCropModify();
      IsCropMode = false;
    }

    /// <summary>
    /// The rectangle values stay as they are until EnterCropModeCommandHandler sets them again.
    /// </summary>
    void CancelCropCommandHandler() {
      // Leaves crop mode without cropping.
      IsCropMode = false;
    }

    void EnterDrawModeCommandHandler() {
      TorlaVex.Analysis.AnalysisManager.ReportCustomEvent("Function", new List<KeyValuePair<string, object>>() { new KeyValuePair<string, object>("Name", "Draw") });
      CheckCurrentMode();
      IsDrawMode = true;
    }

    void ExitDrawModeCommandHandler() {
      // Applied before clearing, because ApplyDrawModify only composites while DrawData has
      // strokes.
      ApplyDrawModify();
      IsDrawMode     = false;
     DrawData.Clear();
    }

    /// <summary>
    /// Overwrites the opened file with modifyImgData. When no save is left, it asks whether to buy
    /// and, on yes, opens BuyVipView; that dialog's int result is not used.
    /// </summary>
    async void ReplaceCommandHandler() {
      TorlaVex.Analysis.AnalysisManager.ReportCustomEvent("Function", new List<KeyValuePair<string, object>>() { new KeyValuePair<string, object>("Name", "Save") });
      CheckCurrentMode();
      if (CheckCanSave())
      {
        modifyImgData.Write(OriginalFilePath);
        HandyControl.Controls.Growl.Info(LanguageHelper.GetValue("ReplaceOK"), "");
        // Runs only after Write returns, so a write that throws does not use up a save.
        ConsumeCanSave();
      }
      else {
        bool ret = await HandyControl.Controls.Dialog.Show<AskControl>("")
        .Initialize<AskViewModel>
        (
        v =>
        {
          v.Title = LanguageHelper.GetValue("CantSave");
          v.Content = LanguageHelper.GetValue("FreeRunout");
          v.YesButtonContent = LanguageHelper.GetValue("Yes");
          v.NoButtonContent = LanguageHelper.GetValue("No");
        }).GetResultAsync<bool>();
        if (ret)
        {
          await HandyControl.Controls.Dialog.Show<BuyVipView>("").GetResultAsync<int>();
        }
      }
    }

    /// <summary>
    /// Same gate and prompt as Replace, but writes to a chosen file. Cancelling the file dialog
    /// consumes nothing.
    /// </summary>
    async void SaveAsCommandHandler() {
      TorlaVex.Analysis.AnalysisManager.ReportCustomEvent("Function", new List<KeyValuePair<string, object>>() { new KeyValuePair<string, object>("Name", "Save") });
      CheckCurrentMode();
      if (CheckCanSave())
      {
        var sfd = new SaveFileDialog();
        sfd.AddExtension = true;
        sfd.Filter = "(JPEG)|*.JPEG;|(JPG)|*.JPG;|(WEBP)|*.WEBP;|(BMP)|*.BMP;|(GIF)|*.GIF;|(PNG)|*.PNG;";
        // The original extension becomes the default, so a name typed without one gets it.
        // Example: for cat.jpg, typing "copy" saves copy.jpg.
        sfd.DefaultExt = System.IO.Path.GetExtension(OriginalFilePath);
        // A null dialog result counts as cancel.
        if (sfd.ShowDialog().GetValueOrDefault())
        {
          modifyImgData.Write(sfd.FileName);
          HandyControl.Controls.Growl.Info(LanguageHelper.GetValue("SaveAsOK"), "");
          ConsumeCanSave();
        }
      }
      else
      {
        bool ret = await HandyControl.Controls.Dialog.Show<AskControl>("")
        .Initialize<AskViewModel>
        (
        v =>
        {
          v.Title = LanguageHelper.GetValue("CantSave");
          v.Content = LanguageHelper.GetValue("FreeRunout");
          v.YesButtonContent = LanguageHelper.GetValue("Yes");
          v.NoButtonContent = LanguageHelper.GetValue("No");
        }).GetResultAsync<bool>();
        if (ret)
        {
          await HandyControl.Controls.Dialog.Show<BuyVipView>("").GetResultAsync<int>();
        }
      }
    }

    void ReturnCommandHandler()
    {
      // With the file's path, so the display page reloads it after a Replace.
      navigationService.NavigateTo(NavigatablePageNames.DisplayImageView, OriginalFilePath);
    }
    /// <summary>
    /// Keys are the class names, for example "CartoonFilter". The example export puts them into the
    /// output file names.
    /// </summary>
    void PresetFilter() {
      Filters.Add(nameof(CartoonFilter), new CartoonFilter());
      Filters.Add(nameof(BlackWhiteFilter), new BlackWhiteFilter());
      Filters.Add(nameof(BrightnessFilter), new BrightnessFilter());
      Filters.Add(nameof(ColorfulFilter), new ColorfulFilter());
      Filters.Add(nameof(NaturalFilter), new NaturalFilter());
      Filters.Add(nameof(NostalgicFilter), new NostalgicFilter());
      Filters.Add(nameof(OilPaintFilter), new OilPaintFilter());
      Filters.Add(nameof(OldMovieFilter), new OldMovieFilter());
      Filters.Add(nameof(PolaroidFilter), new PolaroidFilter());
      Filters.Add(nameof(SketchFilter), new SketchFilter());
    }

    /// <summary>
    /// Commits open modes in the order crop, text, draw. Each exit handler applies its change to
    /// originalImageData and then clears its flag.
    /// </summary>
    void CheckCurrentMode() {
      if(IsCropMode)
        ExitCropModeCommandHandler();
      if(IsTextMode)
        ExitTextModeCommandHandler();
      if(IsDrawMode)
        ExitDrawModeCommandHandler();
    }

    void OutputModifyImg() {
      //output the image modified
      ShowImageSource = modifyImgData.ToBitmapSource();
      // The pixel size, as OnNavigated sets it; the bitmap's Width and Height are in
      // device-independent units and differ from it unless the picture is 96 DPI.
      ImageWidth = (int)modifyImgData.Width;
      ImageHeight = (int)modifyImgData.Height;
    }

    /// <summary>
    /// Only composites when at least one text box exists, which is why the exit handler must call
    /// this before clearing them.
    /// </summary>
    void ApplyTextModify() {
      if(TextModels.Count > 0) {
        //Here the image contains watermarks. Go to imagemagick and use
        //composite function to update the original image with our modified image
        BitmapSource txtLayerImg = EditLayerService.Instance.TextLayerImageSource();
        //save 
        PngBitmapEncoder encoder = new PngBitmapEncoder();
        // EditLayerService renders the text boxes as a BitmapSource. PNG is used as the in-memory
        // bridge because it keeps the alpha channel, so with the Over operator only the text
        // pixels cover the picture.
        encoder.Frames.Add(BitmapFrame.Create(txtLayerImg));
        using(var stream = new MemoryStream()) {
          encoder.Save(stream);
          // Save leaves the stream positioned at its end, so it is rewound; otherwise MagickImage
          // would read nothing.
          stream.Position = 0;
          using(MagickImage txtWaterMarkImg = new MagickImage(stream)) {
            // The layer image is disposed right after this, since it is only needed for the
            // composite.
            originalImageData.Composite(txtWaterMarkImg, CompositeOperator.Over);
          }
        }
        ApplyColorModify();
      }
    }

    void ApplyCropModify() {
      // Skips the crop when the rectangle is the full size, whatever CropPoint is. The casts
      // truncate to whole pixels. Example: CropPoint 200.7,150.2 with a size of 400.9 by 300 crops
      // 400 by 300 at 200,150.
      if(CropSizeWidth != ImageWidth || CropSizeHeight != ImageHeight) { //change original image 
    originalImageData.Crop(
          new MagickGeometry((int)CropPoint.X, (int)CropPoint.Y, (uint)CropSizeWidth, (uint)CropSizeHeight),
          Gravity.Undefined);
        // Crop keeps the old page offset on the virtual canvas. ResetPage clears it so the cropped
        // image starts at 0,0 for later composites and saves.
        originalImageData.ResetPage();
        ApplyColorModify();
      }
    }

    void ApplyDrawModify() {
      // Same pattern as ApplyTextModify: the ink layer is rendered, encoded as PNG so transparency
      // survives, and laid over the picture only when strokes exist.
      if(DrawData.Count>0) {
        //Here the image contains watermarks. Go to imagemagick and use
        //composite function to update the original image with our modified image
        BitmapSource drawLayerImg = EditLayerService.Instance.DrawLayerImageSource();
        //save 
        PngBitmapEncoder encoder = new PngBitmapEncoder();
        encoder.Frames.Add(BitmapFrame.Create(drawLayerImg));
        using(var stream = new MemoryStream()) {
          encoder.Save(stream);
          stream.Position = 0;
          using(MagickImage txtWaterMarkImg = new MagickImage(stream)) {
            originalImageData.Composite(txtWaterMarkImg, CompositeOperator.Over);
          }
        }
        ApplyColorModify();
      }
    }
    /// <summary>
    /// VIP accounts always pass. Otherwise the cached Residual_Times decides: a missing or empty
    /// entry is seeded with 2 and passes, a positive number passes, and zero or unparsable text
    /// fails. Example: the first save seeds 2, ConsumeCanSave leaves 1; the second leaves 0; the
    /// third is refused.
    /// </summary>
    private bool CheckCanSave()
    {
      if(TorlaVex.Account.AccountManager.Instance.CurrentAccount.IsVip)
        return true;
      else
      {
        string residual_times_str=cache.Get("Residual_Times");
        if (!string.IsNullOrEmpty(residual_times_str))
        {
          int residual_times = 0;
          if (int.TryParse(residual_times_str, out residual_times))
          {
            if (residual_times > 0)
            {
              return true;
            }
          }
          return false;
        }
        else
        {
          cache.Insert("Residual_Times", 2.ToString());
          return true;
        }
      }
    }
    /// <summary>
    /// Lowers the stored count by one but never below zero. VIP accounts, and a missing or
    /// unparsable entry, change nothing.
    /// </summary>
    private void ConsumeCanSave()
    {
      if (TorlaVex.Account.AccountManager.Instance.CurrentAccount.IsVip)
      {
      }
      else
      {
        string residual_times_str =cache.Get("Residual_Times");
        if (!string.IsNullOrEmpty(residual_times_str))
        {
          int residual_times = 0;
          if (int.TryParse(residual_times_str, out residual_times))
          {
            if (residual_times > 0)
            {
              cache.Insert("Residual_Times", (--residual_times).ToString());
            }
          }
        }
      }
    }
    #endregion
    #region INavigatableModel
    /// <summary>
    /// A parameter that is not a string is ignored and the page keeps its current state. The
    /// previous images are disposed before loading because MagickImage holds native memory.
    /// </summary>
    public void OnNavigated(object param) {
      string path = param as string;
      if(path != null) {
        TorlaVex.Analysis.AnalysisManager.ReportCustomEvent("PageLoad", new List<KeyValuePair<string, object>>() { new KeyValuePair<string, object>("Page", "Edit") });
        originalImageData?.Dispose();
        originalImageData = new MagickImage(path);
        // In sRGB, so coloured text and ink keep their colour on a grey picture.
        originalImageData.ColorSpace = ColorSpace.sRGB;
        OriginalFilePath  = path;
        if(modifyImgData != null)
          modifyImgData.Dispose();
        // A clone keeps the two images independent, so edits to originalImageData do not change
        // this one directly, and disposing one leaves the other valid.
        modifyImgData = (MagickImage)originalImageData.Clone();
        ShowImageSource = originalImageData.ToBitmapSource();
        ImageWidth = (int)originalImageData.Width;
        ImageHeight = (int)originalImageData.Height;
        // This view model is kept for the whole run, so each picture starts without the last
        // one's filter, adjustments, mode, text boxes and strokes.
        selectedFilterName = null;
        BrightnessAdjustValue = 0;
        ContrastAdjustValue = 0;
        SaturationAdjustValue = 100;
        HueAdjustValue = 100;
        IsCropMode = false;
        IsTextMode = false;
        IsDrawMode = false;
        TextModels.Clear();
        DrawData.Clear();
      }
    }

    #endregion

    #region IDisposable

    /// <summary>
    /// Releases both images and has EditLayerService drop its layers. It is called directly and
    /// also from the finalizer.
    /// </summary>
    public void Dispose() {
      if(modifyImgData != null) {
        modifyImgData.Dispose();
      }
          if(originalImageData != null)
            originalImageData.Dispose();
        EditLayerService.Instance.ClearForGC();
    }

    #endregion

  }
}
