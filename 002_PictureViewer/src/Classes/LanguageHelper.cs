/*
 * Looks up a localized string by key in the application's resources, and returns the key unchanged
 * when no text can be found.
 */
using System;
using System.Linq;
using System.Windows;

namespace PictureViewer.Classes
{
    public static class LanguageHelper
    {
        public static string GetValue(string key)
        {
            try
            {
                // The last merged dictionary counts as the active language. A missing key, an
                // empty dictionary list or no running application each throws and is caught below.
                ResourceDictionary TargetResource = System.Windows.Application.Current.Resources.MergedDictionaries[(System.Windows.Application.Current.Resources.MergedDictionaries.Count) - 1];
                return TargetResource[key].ToString();
            }
            catch (Exception EX)
            {
                return key;
            }
        }
    }


}
