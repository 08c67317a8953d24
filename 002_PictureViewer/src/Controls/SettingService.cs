/*
 * Holds the language choice as one shared instance, taken from the application resource named
 * "Setting" when it exists and created otherwise. The language list comes from LanguageType enum
 * fields that carry LanguageAttribute; it is built once and sorted by field name. Language and
 * CurrentItem keep each other in step: setting either one updates the other. A language change
 * raises LanguageChangedHandler with the final region code before Language itself is announced.
 */
using PhotoImageViewer.File_Scan;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace PictureViewer.Controls
{
    public class SettingService : BaseService
    {

        private static SettingService _instance;

        public static SettingService Instance
        {
            get
            {
                // The instance is resolved on first use and then cached, so a "Setting" resource
                // added later is not picked up. Application.Current must exist at that point.
                if (_instance == null)
                {
                    if (System.Windows.Application.Current.Resources.Contains("Setting"))
                    {
                        _instance = (SettingService)System.Windows.Application.Current.Resources["Setting"];
                    }
                    else
                    {
                        _instance = new SettingService();
                    }
                }

                return _instance;
            }
        }

        private string _language;

        /// <summary>
        /// Receives the region code stored after any fallback, for example en-US when the requested
        /// language matches no listed item.
        /// </summary>
        public event LanguageChangedEvent LanguageChangedHandler;

        public delegate void LanguageChangedEvent(string region);


        #region multilingual settings

        /// <summary>
        /// Built on first read of LanguageList and never rebuilt.
        /// </summary>
        private List<LanguageModel> _languageList = null;
        
        /// <summary>
        /// The cached selection; it stays null until CurrentItem is first read or set.
        /// </summary>
        private LanguageModel _currentItem = null;

        public IEnumerable<LanguageModel> LanguageList
        {
            get
            {
                if (_languageList == null)
                {
                    _languageList = new List<LanguageModel>();
                    Type type = typeof(LanguageType);
                    Array typeArray = Enum.GetValues(type);
                    foreach (var item in typeArray)
                    {
                        var attrArray = type.GetField(item.ToString()).GetCustomAttributes(typeof(LanguageAttribute), false);
                        // Enum fields without LanguageAttribute are left out of the list.
                        if(attrArray!=null && attrArray.Length > 0)
                        {
                            LanguageAttribute languageAttr = (LanguageAttribute)attrArray[0];
                            _languageList.Add(new LanguageModel() { Val = (int)item,FieldName =item.ToString (), DisplayName=languageAttr.DisplayName,RegionCode= languageAttr.RegionCode});
                        }
                    }

                    // Sort uses LanguageModel.CompareTo, so the list is in field-name order.
                    _languageList.Sort();
                }

                return _languageList;
            }
        }


        public string Language
        {
            get
            {
                return _language;
            }
            set
            {
                // This ordinal check ends the loop when CurrentItem's setter writes the same code
                // back into Language.
                if (String.Equals(_language, value, StringComparison.Ordinal))
                    return;
                _language = value;
                this.OnPropertyChanged(nameof(CurrentItem));

                // Only the text before the first hyphen is matched, as a substring of RegionCode.
                // For example, "fr-CA" becomes "fr", and the first listed item whose code contains
                // "fr" is chosen. Setting CurrentItem to that item then rewrites Language to the
                // item's own code.
                string region = value.Split('-')[0];
                LanguageModel languageItem = this.LanguageList.FirstOrDefault(item => item.RegionCode.Contains(region));
                if(languageItem == null)
                {
                    // For an unknown region, fall back to en-US and select it by code through the
                    // string branch of CurrentItem's setter, which does not set Language again.
                    _language = "en-US";
                    this.OnPropertyChanged(nameof(CurrentItem));
                    this.CurrentItem = this._language;
                }
                else if(languageItem != this.CurrentItem)
                {
                    this.CurrentItem = languageItem;
                }

                this.LanguageChangedHandler?.Invoke(_language);
                this.OnPropertyChanged(nameof(Language));
            }
        }


        /// <summary>
        /// Accepts either a LanguageModel, which also changes Language, or a region code string,
        /// which changes only the selection. Any other value leaves the selection as it is and
        /// still raises the change notice.
        /// </summary>
        public object CurrentItem
        {
            get { 
                if(_currentItem == null)
                {
                    // Matched by exact region code. It stays null when Language is null or not
                    // listed, and the match is tried again on the next read.
                    _currentItem = LanguageList.FirstOrDefault(item => item.RegionCode.Equals(this.Language));
                }

                return _currentItem; 
            }
            set {
                if (Equals(this.CurrentItem, value))
                    return;
                if (value is string)
                {
                    _currentItem = LanguageList.FirstOrDefault(item => item.RegionCode.Equals((string)value));
                }
                else if(value is LanguageModel)
                {
                    LanguageModel target = (LanguageModel)value;
                    // Language is set before the field, so the lookups inside Language's setter
                    // still compare against the previous selection.
                    this.Language = target.RegionCode;
                    _currentItem = target;
                }

                this.OnPropertyChanged(nameof(CurrentItem));

            }
        }
        #endregion
    }
}
