/*
 * Describes one selectable language. Ordering compares only FieldName, using culture-sensitive
 * string comparison, so a sorted list follows the enum field names rather than the display names.
 */
using System;

namespace PictureViewer.Controls
{
    public class LanguageModel : IComparable<LanguageModel>
    {
        public int Val { get; set; } = -1;

        public string FieldName { get; set; } = string.Empty;

        public string DisplayName { get; set; } = string.Empty;

        public string RegionCode { get; set; } = string.Empty;

        public int CompareTo(LanguageModel compareModel)
        {

            return FieldName.CompareTo(compareModel.FieldName);
        }
    }
}
