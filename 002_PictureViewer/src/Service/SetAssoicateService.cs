using System;
using Microsoft.Win32;
using PictureViewer.Classes;

namespace PictureViewer.Service
{
    /// <summary>
    /// Associates the image types of the start page's open dialog with this program.
    /// </summary>
    public static class SetAssoicateService
    {
        private static readonly string[] Extensions =
        {
            ".apng", ".art", ".bpg", ".brf", ".cmyk", ".cmyka", ".cube", ".cur", ".cut", ".dcm", ".dds", ".exr", ".gif", ".gray",
            ".hdr", ".ico", ".jng", ".jp2", ".jfif", ".jpt", ".j2c", ".j2k", ".jpeg", ".jpg", ".orf", ".ora", ".pam", ".webp",
            ".bmp", ".pcx", ".tif", ".tga", ".exif", ".fpx", ".svg", ".psd", ".png", ".cdr", ".pcd", ".dxf", ".ufo", ".eps",
            ".ai", ".hdri", ".wmf", ".flic", ".emf", ".avif"
        };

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
