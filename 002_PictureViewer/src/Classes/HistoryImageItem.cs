/*
 * Holds one image file path as a record whose key is the path itself.
 */
using System.ComponentModel.DataAnnotations;

namespace PictureViewer.Classes
{
    public class HistoryImageItem
    {
        [Key]
        public string filePath { get; set; }
    }
}
