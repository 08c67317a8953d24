/*
 * Marks an enum field with a language's display name and region code, which the settings code
 * reads by reflection to build its language list; both default to Simplified Chinese.
 */
using System;
using System.Runtime.CompilerServices;

namespace PictureViewer.Controls
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    class LanguageAttribute : Attribute
    {
        public string DisplayName { get; private set; }

        public string RegionCode { get; private set; }

        public LanguageAttribute(string displayName = "简体中文", string regionCode = "zh-CN", [CallerMemberName] string fieldName = null)
        {
            this.DisplayName = displayName;
            this.RegionCode = regionCode;
            
        }
    }
}
