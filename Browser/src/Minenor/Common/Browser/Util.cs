using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using IWshRuntimeLibrary;
using Microsoft.Win32;
using File = System.IO.File;

namespace Minenor.Common.Browser
{
    /// <summary>
    /// Settings, resources and system helpers shared by the launcher's forms
    /// </summary>
    public static class Util
    {
        private const string InternetSettings = @"Software\Microsoft\Windows\CurrentVersion\Internet Settings\";

        /// <summary>Name of the product's registry key and of its desktop shortcut</summary>
        public static string RegProductName
        {
            get { return "SylaTra"; }
        }

        public static string Version
        {
            get { return typeof(Util).Assembly.GetName().Version.ToString(3); }
        }

        /// <summary>Set by /REDOWN: every file is downloaded again</summary>
        public static bool IsRwDownload { get; set; }

        /// <summary>The 64-bit system folder, string.Empty on a 32-bit system</summary>
        public static string System64Folder
        {
            get { return Environment.Is64BitOperatingSystem ? Environment.GetFolderPath(Environment.SpecialFolder.System) : string.Empty; }
        }

        public static string GetString(string name)
        {
            return MainForm.ResMessage.GetString(name);
        }

        public static string GetRegConfig(string name, string defaultValue)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\" + RegProductName))
            {
                object value = key == null ? null : key.GetValue(name);
                return value == null ? defaultValue : value.ToString();
            }
        }

        public static bool SetRegConfig(string name, string value)
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\" + RegProductName))
                {
                    key.SetValue(name, value);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool DelAllRegConfig()
        {
            try
            {
                Registry.CurrentUser.DeleteSubKeyTree(@"Software\" + RegProductName, false);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>The default install folder, ending with a separator</summary>
        public static string GetSetupFolder()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Ksystem.New") + Path.DirectorySeparatorChar;
        }

        /// <summary>Puts the site of the address into an Internet Explorer zone (2: trusted sites)</summary>
        public static void AddSiteToZone(int zone, string url)
        {
            Uri uri = new Uri(url);
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(InternetSettings + @"ZoneMap\Domains\" + uri.Host))
            {
                key.SetValue(uri.Scheme, zone, RegistryValueKind.DWord);
            }
        }

        /// <summary>Lets the trusted sites zone download, run and script ActiveX controls</summary>
        public static void ActiveXAllow()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(InternetSettings + @"Zones\2"))
            {
                foreach (string action in new string[] { "1001", "1004", "1200", "1201" })
                    key.SetValue(action, 0, RegistryValueKind.DWord);
            }
        }

        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        private static extern bool DeleteFile(string name);

        /// <summary>Removes the zone mark of a downloaded file where the system keeps one</summary>
        public static void Unblock(string path)
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                DeleteFile(path + ":Zone.Identifier");
        }

        /// <summary>Sets a file's date from the server's date, written as GetLocalDate writes it</summary>
        public static void SetLastTime(string path, string date)
        {
            File.SetLastWriteTime(path, DateTime.ParseExact(date, "yyyyMMddhhmmss", CultureInfo.InvariantCulture));
        }

        private static string ShortcutPath(string name)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), name + ".lnk");
        }

        public static void CreateShortcut(string name, string description, string target)
        {
            IWshShortcut shortcut = (IWshShortcut)new WshShell().CreateShortcut(ShortcutPath(name));
            shortcut.TargetPath = target;
            shortcut.Description = description;
            shortcut.Save();
        }

        public static void DeleteShortcut(string name)
        {
            File.Delete(ShortcutPath(name));
        }

        /// <summary>Registers a DLL with regsvr32</summary>
        public static void RegDll(string path)
        {
            Run("regsvr32.exe", "/s \"" + path + "\"");
        }

        /// <summary>Merges a .reg file into the registry with regedit</summary>
        public static void RegEdit(string path)
        {
            Run("regedit.exe", "/s \"" + path + "\"");
        }

        private static void Run(string program, string arguments)
        {
            ProcessStartInfo start = new ProcessStartInfo(program, arguments);
            start.UseShellExecute = false;
            start.CreateNoWindow = true;
            using (Process process = Process.Start(start))
            {
                process.WaitForExit();
            }
        }
    }
}
