using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Minenor.Common.Browser;
using Xunit;

namespace SylaTra.Tests
{
    /// <summary>The installed launcher's update, start of the browser and uninstall, as separate processes.</summary>
    public class UpdateTests
    {
        private static XElement[] Listed(Installation installed)
        {
            return XDocument.Load(installed.Served("UpdateNewList.xml")).Root.Elements().ToArray();
        }

        /// <summary>The first start of an installed copy: it updates itself and its files, then starts the browser.</summary>
        private static void FirstStart(Installation installed)
        {
            installed.Run();
            installed.Browser();
        }

        [Fact]
        public void L3_UpdateBringsTheServersFilesAndThenOnlyWhatChanged()
        {
            using (Installation installed = new Installation())
            {
                FirstStart(installed);
                Assert.Equal(File.ReadAllBytes(installed.Served("Controls/SylaTraKor.exe")), File.ReadAllBytes(installed.Dir + "SylaTraKor.exe"));
                foreach (XElement file in Listed(installed))
                {
                    // %MAINDIR% entries land in their sdir under the install folder; all others go
                    // to Controls/.
                    string folder = file.Attribute("path").Value == "%MAINDIR%" ? file.Attribute("sdir").Value : "Controls/";
                    DateTime written = File.GetLastWriteTime(installed.Dir + folder + file.Attribute("name").Value);
                    // Each downloaded file takes the listed date as its write time.
                    Assert.Equal(file.Attribute("date").Value, written.ToString("yyyy-MM-dd hh:mm:ss"));
                }
                Assert.Equal(File.ReadAllText(installed.Served("UpdateNewCheck.xml")), File.ReadAllText(installed.Dir + "UpdateNewCheck.xml"));
                string stubLog = File.ReadAllText(installed.Temp + "stub.log");
                // The stub regsvr32 and regedit log their command lines to stub.log.
                Assert.Contains("regsvr32.exe /s " + installed.Dir + "AxInterop.SHDocVw.dll", stubLog);
                Assert.Contains("regedit.exe /s " + installed.Dir + "Controls\\SylaTra.reg", stubLog);
                Assert.Contains("TargetPath=" + installed.Dir + "SylaTraKor.exe", File.ReadAllText(installed.Home + "Desktop/SylaTra.lnk"));

                // Up to date: nothing comes down, and the Tmp exe left from the update goes.
                int downloads = installed.Downloads().Length;
                installed.Run();
                installed.Browser();
                Assert.Equal(downloads, installed.Downloads().Length);
                Assert.False(File.Exists(installed.Dir + "SylaTraKorTmp.exe"));

                // Newer files alone: the updater runs without a new exe, and the new date is kept.
                string check = File.ReadAllText(installed.Served("UpdateNewCheck.xml")).Split('/')[0] + "/20991231115959";
                File.WriteAllText(installed.Served("UpdateNewCheck.xml"), check);
                installed.Run();
                installed.Browser();
                // The listed files still match on disk, so nothing is downloaded.
                Assert.Equal(downloads, installed.Downloads().Length);
                Assert.Equal(check, File.ReadAllText(installed.Dir + "UpdateNewCheck.xml"));

                // A reinstall with /REDOWN: every listed file comes down again.
                File.Delete(installed.Dir + "UpdateNewCheck.xml");
                installed.Run("/REDOWN");
                installed.Browser();
                string[] again = installed.Downloads().Skip(downloads).ToArray();
                Assert.Contains("SylaTraKor.exe", again);
                foreach (XElement file in Listed(installed))
                    Assert.Contains(file.Attribute("name").Value, again);
            }
        }

        [Fact]
        public void L4_UpToDateStartsTheBrowserWithTheAddressAndSso()
        {
            using (Installation installed = new Installation())
            {
                FirstStart(installed);
                installed.Run("/SSO:id=me");
                // The browser gets the address with ?deflan=0 added, and the SSO argument as
                // passed.
                Assert.Equal(new[] { installed.Address + "?deflan=0", "/SSO:id=me" }, installed.Browser());

                File.WriteAllText(installed.Dir + "LoginInfo.inf", "id=me,pw=secret");
                installed.Run();
                Assert.Equal(new[] { installed.Address + "?deflan=0", "/SSO:id=me&pw=secret" }, installed.Browser());

                // A start address with a page name: the update files are still found under the address's folder.
                File.WriteAllText(installed.Dir + "SylaTra.ini", installed.Address + "index.html;");
                installed.Run();
                Assert.Equal(new[] { installed.Address + "index.html?deflan=0", "/SSO:id=me&pw=secret" }, installed.Browser());
            }
        }

        [Fact]
        public void L5_UninstallArgumentRemovesShortcutSettingsAndFolder()
        {
            using (Installation installed = new Installation())
            {
                FirstStart(installed);
                Assert.True(File.Exists(installed.Home + "Desktop/SylaTra.lnk"));
                // With an update waiting, the uninstall still comes first.
                File.Delete(installed.Dir + "UpdateNewCheck.xml");
                installed.Run("/UNINSTALL");
                Installation.WaitFor(() => !Directory.Exists(installed.Dir), "the install folder to go");
                Assert.False(File.Exists(installed.Home + "Desktop/SylaTra.lnk"));
                // Mono keeps the current user's registry under ~/.mono/registry, with keys in
                // lower case.
                Assert.False(Directory.Exists(installed.Home + ".mono/registry/CurrentUser/software/sylatra"));
            }
        }

        [Fact]
        public void UpdaterShowsAFailedDownloadAndSkipsItsPostProcessing()
        {
            // The root folder is not created here. The updater makes it, which the Delete in
            // finally relies on.
            string root = Path.Combine(Path.GetTempPath(), "sylatra-" + Guid.NewGuid().ToString("N")) + "/";
            List<string> messages = null;
            try
            {
                // An empty page set makes every download a 404.
                using (PageServer server = new PageServer(new Dictionary<string, string>()))
                {
                    Ui.Run(() =>
                    {
                        messages = Ui.CloseMessageBoxes();
                        XmlDocument list = new XmlDocument();
                        list.LoadXml("<files><file name='gone.reg' path='' sdir='' size='1' date='2026-01-02 03:04:05' register='0' type='reg' /></files>");
                        using (FrmUpdater updater = new FrmUpdater(list.DocumentElement, server.Root, root))
                            updater.ShowDialog();
                    });
                }
                Assert.StartsWith("DownloadFileCompleted: ", Assert.Single(messages));
                // The failed file never gets its listed date.
                Assert.NotEqual(new DateTime(2026, 1, 2, 3, 4, 5), File.GetLastWriteTime(root + "Controls/gone.reg"));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void FileInfoPicksTheFolderKindAndDownloadsOnlyWhatDiffers()
        {
            string root = Path.Combine(Path.GetTempPath(), "sylatra-" + Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(root + "Controls");
            File.WriteAllText(root + "Controls/same.dll", "12345");
            DateTime date = new DateTime(2026, 1, 2, 3, 4, 5);
            File.SetLastWriteTime(root + "Controls/same.dll", date);
            string stamp = date.ToString("yyyy-MM-dd hh:mm:ss");
            // Points %WIN% into the temporary root.
            Environment.SetEnvironmentVariable("windir", root + "win");
            List<string> messages = null;
            Func<string, string, string, string, Tuple<bool, string>> info = null;
            try
            {
                Ui.Run(() =>
                {
                    messages = Ui.CloseMessageBoxes();
                    XmlDocument list = new XmlDocument();
                    list.LoadXml("<files><file name='a' path='' sdir='' size='1' date='x' register='0' type='dll' /></files>");
                    FrmUpdater updater = new FrmUpdater(list.DocumentElement, "http://127.0.0.1/Controls/", root);
                    info = (name, path, sdir, size) =>
                    {
                        XmlElement file = list.CreateElement("file");
                        foreach (string[] pair in new[] { new[] { "name", name }, new[] { "path", path }, new[] { "sdir", sdir }, new[] { "size", size },
                                                          new[] { "date", stamp }, new[] { "register", "0" }, new[] { "type", "dll" } })
                            file.SetAttribute(pair[0], pair[1]);
                        // The third argument is an out array whose second element is the target
                        // path, or null if none is set.
                        object[] args = { file, 0, null };
                        bool download = (bool)Ui.Call(updater, "MakeFileInfo", args);
                        return Tuple.Create(download, args[2] == null ? null : ((string[])args[2])[1]);
                    };
                    // The %maindir% keyword is matched in any case, and the sdir is kept with its
                    // backslashes.
                    Assert.Equal(Tuple.Create(true, root + "sub\\new.dll"), info("new.dll", "%maindir%", "sub\\", "5"));
                    Assert.Equal(Tuple.Create(true, root + "win\\" + "fonts\\new.dll"), info("new.dll", "%WIN%", "fonts\\", "5"));
                    // Same size and date: no download. A different size alone forces one.
                    Assert.Equal(Tuple.Create(false, root + "Controls\\same.dll"), info("same.dll", "", "", "5"));
                    Assert.True(info("same.dll", "", "", "6").Item1);
                    string system = Environment.GetFolderPath(Environment.SpecialFolder.System) + "\\" + root.TrimStart('/') + "Controls\\";
                    Assert.Equal(Tuple.Create(false, system + "same.dll"), info("same.dll", "%SYS%", root.TrimStart('/') + "Controls\\", "6"));
                    // The redownload flag forces an unchanged file down as well.
                    Util.IsRwDownload = true;
                    Assert.True(info("same.dll", "", "", "5").Item1);
                    // A name that climbs out of the folder is refused with one message.
                    Assert.False(info("..\\..\\outside.dll", "", "", "5").Item1);
                    updater.Dispose();
                });
                Assert.StartsWith("MakeFileInfo: Invalid file name", Assert.Single(messages));
            }
            finally
            {
                // The flag is static, so it is reset for the tests that follow.
                Util.IsRwDownload = false;
                Directory.Delete(root, true);
            }
        }
    }
}
