using System;
using System.Linq;
using Microsoft.Win32;
using PictureViewer.Classes;
using PictureViewer.ViewModels;

namespace PictureViewer.Service
{
    /// <summary>
    /// Associates the image types of the start page's open dialog with this program.
    /// </summary>
    public static class SetAssoicateService
    {
        private static readonly string[] Extensions = DefaultViewModel.ImageFilter.Split('|')[1]
            .Split(';', StringSplitOptions.RemoveEmptyEntries)
            .Select(pattern => pattern.Trim().TrimStart('*').ToLowerInvariant())
            .ToArray();

        /// <summary>
        /// Writes the association of each type that is not yet associated with this program. A type
        /// whose registry keys cannot be read or written, for want of rights, is left as it is.
        /// </summary>
        public static void CheckAndSetAssociation()
        {
            foreach (var extension in Extensions)
            {
                try
                {
                    using (var key = Registry.ClassesRoot.OpenSubKey(extension))
                    {
                        if (!string.Equals(key?.GetValue("") as string, "PictureViewer", StringComparison.Ordinal))
                        {
                            Utils.SaveReg(Environment.ProcessPath, extension);
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
