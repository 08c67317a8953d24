namespace PictureViewer.Filter
{
    /// <summary>
    /// Values are implicit (0, 1, 2) in declaration order, so reordering renumbers them.
    /// </summary>
    public enum FilterCategory
    {
        Beautify,   // 美化
        StyliZe,    // 风格化
        Words       // 文字
    }
}
