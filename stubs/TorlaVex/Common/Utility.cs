// Stand-in for the maker's TorlaVex.Common utilities (not served): package check, per-user
// string cache and payment suffix.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Json;
using TorlaVex.Common.Enums;

namespace TorlaVex.Common.Utility
{
    public static class UWPPlatformCheckTool
    {
        private const int AppModelErrorNoPackage = 15700;

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetCurrentPackageFullName(ref int packageFullNameLength, StringBuilder packageFullName);

        private static readonly Lazy<bool> isRunningAsUwp = new Lazy<bool>(() =>
        {
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                return false;
            }
            try
            {
                int length = 0;
                return GetCurrentPackageFullName(ref length, null) != AppModelErrorNoPackage;
            }
            catch (Exception)
            {
                // Windows before 8 has no package API, so nothing there runs packaged.
                return false;
            }
        });

        /// <summary>
        /// True only when the process runs with a package identity (a Store build).
        /// </summary>
        public static bool IsRunningAsUwp => isRunningAsUwp.Value;
    }

    /// <summary>
    /// String values kept per user in a JSON file named after the cache, so they outlive a restart.
    /// </summary>
    public class CacheStringDataTool
    {
        private readonly string filePath;

        public CacheStringDataTool(string name)
        {
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TorlaVex");
            filePath = Path.Combine(folder, name + ".cache.json");
        }

        public string Get(string key)
        {
            return Read().TryGetValue(key, out var value) ? value : null;
        }

        public void Insert(string key, string value)
        {
            var values = Read();
            values[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            File.WriteAllText(filePath, JsonSerializer.Serialize(values));
        }

        private Dictionary<string, string> Read()
        {
            if (!File.Exists(filePath))
            {
                return new Dictionary<string, string>();
            }
            return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(filePath)) ?? new Dictionary<string, string>();
        }
    }

    public static class DataServicesPlatformHelper
    {
        /// <summary>
        /// The product tag appended to a purchase description, so the order names its program.
        /// </summary>
        public static string GetPaymentSuffix(DataServicesPlatform dataServicesPlatform)
        {
            return dataServicesPlatform.ToString();
        }
    }
}
