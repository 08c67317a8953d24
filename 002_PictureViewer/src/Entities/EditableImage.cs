/*
 * Extends an image entry with the text overlays placed on it and a list of edited bitmaps. Each
 * EditText carries a text, font family, size and brush whose setters call Notify; Size, FontFamily
 * and FontColor are the paths EditTextCanvas binds its boxes to.
 */
using System.Windows;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Drawing;
using PictureViewer.Common;
using Newtonsoft.Json;
using System.Windows.Media.Imaging;

namespace PictureViewer.Entities
{
    public class EditableImage : ImageInfo
    {
        public EditableImage(System.IO.FileInfo filePath) : base(filePath) { }

        /// <summary>
        /// Starts null, unlike ModifiedImages, until a list is assigned.
        /// </summary>
        private BindingList<EditText> editTexts;
        /// <summary>
        /// 编辑的文本集合
        /// </summary>
        public BindingList<EditText> EditTexts
        {
            get => editTexts;
            set { editTexts = value; Notify(); }
        }

        private List<BitmapSource> modifiedImages = new List<BitmapSource>();

        public List<BitmapSource> ModifiedImages
        { get => modifiedImages; set => modifiedImages = value; }

        /// <summary>
        /// Only drops the two references; afterwards EditTexts and ModifiedImages return null.
        /// </summary>
        public void Dispose()
        {
            editTexts = null;
            modifiedImages = null;
        }
    }

    /// <summary>
    /// 自定义文本
    /// </summary>
    public class EditText : BasePropertyChanged
    {
        private string _text;
        /// <summary>
        /// 文本内容
        /// </summary>
        public string Text
        {
            get => _text;
            set
            {
                _text = value;
                Notify();
            }
        }

        private System.Windows.Media.FontFamily _fontFamily;
        /// <summary>
        /// 字体
        /// </summary>
        public System.Windows.Media.FontFamily FontFamily
        {
            get => _fontFamily;
            set { _fontFamily = value; Notify(); }
        }

        /// <summary>
        /// A new text starts at size 20 with a red brush, and FontFamily stays null until it is
        /// set.
        /// </summary>
        private double _size = 20;
        /// <summary>
        /// 字号
        /// </summary>
        public double Size
        {
            get => _size;
            set { _size = value; Notify(); }
        }

        private System.Windows.Media.Brush _fontColor = System.Windows.Media.Brushes.Red;
        /// <summary>
        /// 字体颜色
        /// </summary>
        public System.Windows.Media.Brush FontColor
        {
            get => _fontColor;
            set { _fontColor = value; Notify(); }
        }


    }
}
