/*
 * Groups unrelated helpers: hashing a string, reading install and update times from the file
 * system, registering a file type to open with a given executable, checking whether a file decodes
 * as an image, collecting visual-tree descendants of one exact type, and formatting a byte count.
 * The methods share no state. The time helpers build on one another, so the update time is never
 * earlier than the install time.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;

namespace PictureViewer.Classes
{
    public static class Utils
    {
        /// <summary>
        /// Native Windows call that queries or sets system-wide parameters.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int SystemParametersInfo(int uAction, int uParam, string lpvParam, int fuWinIni);

        /// <summary>
        /// Hashes the UTF-8 bytes of source with MD5 and returns 32 lowercase hex digits. Each byte
        /// becomes two digits, so 0x0A gives "0a" and 255 gives "ff".
        /// </summary>
        public static string GetMD5WithString(string source)
        {
            System.Security.Cryptography.MD5CryptoServiceProvider md5Hash = new System.Security.Cryptography.MD5CryptoServiceProvider();
            byte[] bs = Encoding.UTF8.GetBytes(source);
            byte[] hs = md5Hash.ComputeHash(bs, 0, bs.Length);
            md5Hash.Clear();
            string hex = "";
            for (int i = 0; i < hs.Length; i++)
            {
                hex += Convert.ToString(hs[i], 16).PadLeft(2, '0');
            }
            hex = hex.PadLeft(32, '0');
            return hex;
        }

        //安装日期（毫秒数）
        public static long GetInstallTime()
        {
            // The local creation time is converted with the local offset, giving milliseconds
            // since the Unix epoch.
            return new DateTimeOffset(GetInstallDateTime()).ToUnixTimeMilliseconds();
        }

        //更新日期（毫秒数）
        public static long GetUpdateTime()
        {
            return new DateTimeOffset(GetUpdateDateTime()).ToUnixTimeMilliseconds();
        }

        //安装日期
        public static DateTime GetInstallDateTime()
        {
            // The creation time of the application's base directory stands for the install time.
            return System.IO.Directory.GetCreationTime(AppDomain.CurrentDomain.BaseDirectory);
        }

        //更新日期
        public static DateTime GetUpdateDateTime()
        {
            // Returns the later of the executing assembly file's creation time and the install
            // time.
            DateTime ExeCreationTime = System.IO.File.GetCreationTime(Assembly.GetExecutingAssembly().Location);
            if (GetInstallDateTime() > ExeCreationTime)
            {
                return GetInstallDateTime();
            }
            return ExeCreationTime;
        }

        /// <summary>
        /// Maps the extension key p_FileTypeName to a "PictureViewer" class under HKEY_CLASSES_ROOT
        /// and rebuilds that class so its open command runs _FilePathString with the opened file.
        /// </summary>
        internal static void SaveReg(string _FilePathString, string p_FileTypeName)
        {
            Microsoft.Win32.RegistryKey classesRoot = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("", true);
            Microsoft.Win32.RegistryKey regKey = classesRoot.OpenSubKey(p_FileTypeName, true);
            if (regKey != null)
            {
                // Deleting the whole tree first drops any values or subkeys left from a previous
                // association before the key is recreated.
                classesRoot.DeleteSubKeyTree(p_FileTypeName);
            }
            classesRoot.CreateSubKey(p_FileTypeName);
            regKey = classesRoot.OpenSubKey(p_FileTypeName, true);
            // The extension key's default value names the class that the shell looks up next.
            regKey.SetValue("", "PictureViewer");

            regKey = classesRoot.OpenSubKey("PictureViewer", true);
            if (regKey != null)
            {
                classesRoot.DeleteSubKeyTree("PictureViewer");
            }
            classesRoot.CreateSubKey("PictureViewer");
            regKey = classesRoot.OpenSubKey("PictureViewer", true);
            regKey.CreateSubKey("shell");
            regKey = regKey.OpenSubKey("shell", true);
            regKey.CreateSubKey("open");
            regKey = regKey.OpenSubKey("open", true);
            regKey.CreateSubKey("command");
            regKey = regKey.OpenSubKey("command", true);
            // Both parts are quoted so paths with spaces stay whole; for example C:\My Apps\v.exe
            // becomes "C:\My Apps\v.exe" "%1", and the shell replaces %1 with the opened file.
            string path = "\"" + _FilePathString + "\" \"%1\"";
            regKey.SetValue("", path);


            classesRoot.CreateSubKey("PictureViewer\\DefaultIcon");
            regKey = classesRoot.OpenSubKey("PictureViewer\\DefaultIcon", true);
            // The icon path comes from the base directory, not from _FilePathString.
            regKey.SetValue("", AppDomain.CurrentDomain.BaseDirectory + "\\PictureViewer.exe");
        }

        /// <summary>
        /// Treats a file as an image only if System.Drawing can load it. Any exception, including a
        /// missing or unreadable file, gives false. The image is disposed at once, so the file does
        /// not stay locked.
        /// </summary>
        public static bool IsRealImage(string path)
        {
            try
            {
                System.Drawing.Image Image = System.Drawing.Image.FromFile(path);
                Image.Dispose();
                Console.WriteLine("\nIt is a real image");
                return true;

            }
            catch (Exception e)
            {
                Console.WriteLine("\nIt is a fate image");
                return false;
            }
        }

        /// <summary>
        /// Walks the visual tree depth first and returns every descendant of obj whose runtime type
        /// equals typename exactly, so subclasses are skipped and T only filters and casts. Each
        /// match comes before its own matching descendants. obj must be a visual, or
        /// VisualTreeHelper throws.
        /// </summary>
        public static List<T> GetChildObjects<T>(DependencyObject obj, Type typename) where T : FrameworkElement
        {
            DependencyObject child = null;
            List<T> childList = new List<T>();

            for (int i = 0; i <= System.Windows.Media.VisualTreeHelper.GetChildrenCount(obj) - 1; i++)
            {
                child = System.Windows.Media.VisualTreeHelper.GetChild(obj, i);

                if (child is T && (((T)child).GetType()) == typename)
                {
                    childList.Add((T)child);
                }
                childList.AddRange(GetChildObjects<T>(child, typename));
            }
            return childList;
        }


        /// <summary>
        /// Formats a byte count with two decimals in the current culture, in steps of 1024. For
        /// example, 512 gives "512.00 Byte", 1536 gives "1.50 K" and 1048576 gives "1.00 M".
        /// Negative values fall into the first branch.
        /// </summary>
        public static string CountSize(Int64 Size)
        {
            string m_strSize = "";
            if (Size < 1024.00)
                m_strSize = Size.ToString("F2") + " Byte";
            else if (Size >= 1024.00 && Size < 1048576)
                m_strSize = (Size / 1024.00).ToString("F2") + " K";
            else if (Size >= 1048576 && Size < 1073741824)
                m_strSize = (Size / 1024.00 / 1024.00).ToString("F2") + " M";
            else if (Size >= 1073741824)
                m_strSize = (Size / 1024.00 / 1024.00 / 1024.00).ToString("F2") + " G";
            return m_strSize;
        }
    }
}
