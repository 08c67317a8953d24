/*
 * Represents one product entry that is read from JSON and shown through data binding. FieldName,
 * ProductHyperLink, the per-language dictionary and the Base64 thumbnail come from the file.
 * ProductService sets DisplayName and Description from the dictionary entry for the current
 * language. Each setter ignores an unchanged value and otherwise raises PropertyChanged. Setting
 * ThumbBase64 also announces ThumbBitmapSource, which is decoded again on every read.
 */
using Newtonsoft.Json;
using PictureViewer;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media.Imaging;

namespace PictureViewer.Controls
{
    public class ProductModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private string _FieldName;

        [JsonProperty("FieldName")]
        public string FieldName 
        { 
            get => _FieldName; 
            set 
            {
                // The comparison is ordinal, so a change in letter case alone counts as a change
                // and raises the event.
                if (String.Equals(this._FieldName, value, StringComparison.Ordinal))
                    return;
                this._FieldName = value;
                this.OnPropertyChanged(nameof(FieldName));
            } 
        }

        private string _ProductHyperLink;

        [JsonProperty("ProductHyperLink")]
        public string ProductHyperLink 
        { 
            get => _ProductHyperLink;
            set 
            {
                if (String.Equals(this._ProductHyperLink, value, StringComparison.Ordinal))
                    return;
                this._ProductHyperLink = value;
                this.OnPropertyChanged(nameof(ProductHyperLink));
            } 
        }

        private Dictionary<string, ProductInformationModel> _MultiLanguageDictionary;

        [JsonProperty("MultiLanguageDictionary")]
        public Dictionary<string, ProductInformationModel> MultiLanguageDictionary 
        {
            get => _MultiLanguageDictionary;
            set 
            {
                // Dictionary does not override Equals, so this compares references: a new
                // dictionary with the same entries still raises the event.
                if (Equals(this._MultiLanguageDictionary, value))
                    return;
                this._MultiLanguageDictionary = value;
                this.OnPropertyChanged(nameof(MultiLanguageDictionary));
            }
        }

        private string _DisplayName;

        public string DisplayName 
        {
            get => _DisplayName;
            set {
                if (String.Equals(this._DisplayName, value, StringComparison.Ordinal))
                    return;
                this._DisplayName = value;
                this.OnPropertyChanged(nameof(DisplayName));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DisplayName)));
            }
        }

        private string _Description;

        public string Description 
        {
            get => _Description; 
            set {
                if (String.Equals(this._Description, value, StringComparison.Ordinal))
                    return;
                this._Description = value;
                this.OnPropertyChanged(nameof(Description));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Description)));
            }
        }

        private string _ThumbBase64;

        [JsonProperty("ThumbBase64")]
        public string ThumbBase64
        {
            get => _ThumbBase64;
            set
            {
                if (String.Equals(this._ThumbBase64, value, StringComparison.Ordinal))
                    return;
                this._ThumbBase64 = value;
                // ThumbBitmapSource has no backing field, so its bindings are told to read it
                // again whenever the source string changes.
                this.OnPropertyChanged(nameof(ThumbBitmapSource));
                this.OnPropertyChanged(nameof(ThumbBase64));
            }
        }

        public BitmapSource ThumbBitmapSource
        {
            get 
            { 
                // Null, empty or whitespace-only text gives no image instead of a decode error.
                if (string.IsNullOrWhiteSpace (this.ThumbBase64))
                {
                    return null;
                }
                else
                {
                    // Invalid Base64 text throws FormatException here. Each read decodes the bytes
                    // again and returns a new BitmapImage.
                    byte[] imageBuffer = Convert.FromBase64String(this.ThumbBase64);
                    var bitmap = new BitmapImage();
                    bitmap.BeginInit();
                    bitmap.StreamSource = new System.IO.MemoryStream(imageBuffer);
                    bitmap.EndInit();
                    return bitmap;
                }
            }
        }

        /// <summary>
        /// Bindings listening on this object read the named property again; an empty name would
        /// refresh all of them.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
