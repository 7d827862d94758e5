using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using Microsoft.Win32;
using Minenor.Common.Browser;
using Xunit;

namespace SylaTra.Tests
{
    /// <summary>The launcher's config screen and its rules, run in this process as Program.Main runs them.</summary>
    public class LauncherTests : IDisposable
    {
        /// <summary>
        /// The launcher's localized strings, so expectations follow whatever language the resources
        /// hold.
        /// </summary>
        private static readonly ResourceManager Strings = new ResourceManager("Minenor.Common.Browser.ResourceString0", typeof(MainForm).Assembly);
        private readonly string temp = Path.Combine(Path.GetTempPath(), "sylatra-" + Guid.NewGuid().ToString("N")) + "/";

        public LauncherTests()
        {
            Directory.CreateDirectory(temp);
        }

        public void Dispose()
        {
            Directory.Delete(temp, true);
        }

        /// <summary>
        /// MainForm and Util keep static state and registry settings across tests in this process,
        /// so each test starts from cleared flags.
        /// </summary>
        private static void Reset(params string[] args)
        {
            MainForm.Args = args;
            MainForm.IsConfig = MainForm.IsUnInstall = MainForm.IsUninstalling = false;
            MainForm.SSOInfo = "";
            Util.IsRwDownload = false;
            Util.DelAllRegConfig();
            MainForm.MainInit();
        }

        private static void RunProgram(params string[] args)
        {
            // Program is reached by name through reflection. The cast to object passes args as
            // Main's single parameter.
            Ui.Call(typeof(MainForm).Assembly.GetType("Minenor.Common.Browser.Program"), "Main", (object)args);
        }

        /// <summary>Makes a new MainForm as Program.Main does, with the settings in the given folder.</summary>
        private static MainForm NewForm(string folder)
        {
            MainForm.CurrentDirectory = folder;
            bool elevated = false, temp = false;
            MainForm.ArgsInit(ref elevated, ref temp);
            MainForm form = new MainForm(elevated, temp);
            form.Show();
            // The config screen fills its path after it is shown, so the form is only returned
            // once that has happened.
            Ui.WaitFor(() => Ui.Get<TextBox>(form, "txtInstallPath").Text.Length > 0, "the config screen");
            return form;
        }

        private static string Text(Form form, string control)
        {
            return Ui.Get<Control>(form, control).Text;
        }

        [Fact]
        public void L1_FirstStartShowsTheConfigScreen()
        {
            Reset();
            string setup = Util.GetSetupFolder();
            if (Directory.Exists(setup)) Directory.Delete(setup, true);
            // Maps each resource key to the control that must show its text.
            Dictionary<string, string> labels = new Dictionary<string, string>
            {
                { "Ctl_1", "lblSetup" }, { "Ctl_2", "lblStartUrl" }, { "Ctl_InstFolder", "label3" }, { "Ctl_Addr", "label1" },
                { "Ctl_Config", "label2" }, { "Ctl_OK", "btnReset" }, { "Ctl_ReDownload", "chkReDownload" }, { "Mnu_Delete", "chkUnInstall" },
            };
            Dictionary<string, string> shown = new Dictionary<string, string>();
            List<string> messages = null;
            Ui.Run(() =>
            {
                messages = Ui.CloseMessageBoxes();
                Ui.Every(form =>
                {
                    // Forms are skipped until the settings have been loaded into the path box.
                    if (!(form is MainForm) || !form.Visible || Text(form, "txtInstallPath") == "") return;
                    foreach (string control in labels.Values.Concat(new[] { "txtInstallPath", "txtAddress" }))
                        shown[control] = Text(form, control);
                    form.Close();
                });
                RunProgram();
            });
            // A first start with no settings raises no message box.
            Assert.Empty(messages);
            foreach (KeyValuePair<string, string> label in labels)
            {
                Assert.False(string.IsNullOrEmpty(Strings.GetString(label.Key)), label.Key);
                Assert.Equal(Strings.GetString(label.Key), shown[label.Value]);
            }
            Assert.Equal(setup, shown["txtInstallPath"]);
            Assert.Equal("", shown["txtAddress"]);
        }

        [Fact]
        public void L1_ConfigOnAnInstalledCopyShowsItsAddressAfterTheServerMessage()
        {
            Reset("/CONFIG");
            // Nothing listens on a freshly probed port, so the server date request fails. That
            // gives the one GetServerDate message.
            string address = "http://127.0.0.1:" + PageServer.FreePort() + "/";
            File.WriteAllText(temp + "SylaTra.ini", address + ";");
            Ui.Run(() =>
            {
                List<string> messages = Ui.CloseMessageBoxes();
                MainForm form = NewForm(temp);
                Assert.Equal(address, Text(form, "txtAddress"));
                Assert.Equal(temp, Text(form, "txtInstallPath"));
                Assert.StartsWith("GetServerDate: ", Assert.Single(messages));
                form.Close();
            });
        }

        [Fact]
        public void L2_InstallCopiesTheLauncherAndSavesTheSettings()
        {
            Reset();
            string folder = temp + "Ksystem.New";
            Ui.Run(() =>
            {
                List<string> messages = Ui.CloseMessageBoxes();
                MainForm form = NewForm(temp);
                TextBox path = Ui.Get<TextBox>(form, "txtInstallPath"), address = Ui.Get<TextBox>(form, "txtAddress");
                Button ok = Ui.Get<Button>(form, "btnReset");

                Ui.Every(dialog =>
                {
                    if (dialog.GetType().Name == "DialogForm" && dialog.Visible) dialog.DialogResult = DialogResult.OK;
                });
                Ui.Get<Button>(form, "btnSelectFolder").PerformClick();
                // The folder dialog appends Ksystem.New with a backslash, even after a path that
                // ends in a slash.
                Assert.Equal(temp + "\\Ksystem.New", path.Text);

                // An empty folder and then an empty address are each refused with one message, and
                // the form stays open.
                path.Text = "";
                ok.PerformClick();
                path.Text = folder;
                address.Text = "";
                ok.PerformClick();
                Assert.Equal(new[] { ": " + Strings.GetString("Msg_NeedFolder"), ": " + Strings.GetString("Msg_NeedAddr") }, messages);

                address.Text = "127.0.0.1:8080/";
                ok.PerformClick();
                Assert.True(form.IsDisposed);
                Assert.Equal(folder + "\\", Util.GetRegConfig("HomeDir", ""));
                Assert.Equal("http://127.0.0.1:8080/;", File.ReadAllText(folder + "/SylaTra.ini"));
                // The launcher copies itself byte for byte under its exe name.
                Assert.Equal(File.ReadAllBytes(Application.ExecutablePath), File.ReadAllBytes(folder + "/" + form.ExeName));
            });
        }

        [Fact]
        public void L2_ReinstallStartsTheInstalledCopyWithRedownload()
        {
            Reset();
            string args = null;
            Ui.Run(() =>
            {
                MainForm form = NewForm(temp);
                string installed = temp + form.ExeName;
                // The installed copy is faked with a shell script that records its arguments in a
                // .args file next to itself.
                File.WriteAllText(installed, "#!/bin/sh\necho \"$@\" > \"$0.args\"\n");
                System.Diagnostics.Process.Start("chmod", "+x " + installed).WaitForExit();
                // A reinstall with redownload must delete this check file so the next start
                // updates everything.
                File.WriteAllText(temp + "UpdateNewCheck.xml", "1/2");
                Ui.Get<TextBox>(form, "txtAddress").Text = "http://127.0.0.1:8080/";
                Ui.Get<CheckBox>(form, "chkReDownload").Checked = true;
                Ui.Get<Button>(form, "btnReset").PerformClick();
                Ui.WaitFor(() => File.Exists(installed + ".args"), "the installed copy to start");
                args = File.ReadAllText(installed + ".args").Trim();
            });
            Assert.Equal("/REDOWN", args);
            Assert.False(File.Exists(temp + "UpdateNewCheck.xml"));
        }

        [Fact]
        public void L5_UninstallTickedOnTheConfigScreenRemovesEverything()
        {
            Reset();
            string setup = Util.GetSetupFolder();
            Directory.CreateDirectory(setup);
            File.WriteAllText(setup + "SylaTra.ini", "http://127.0.0.1:" + PageServer.FreePort() + "/;");
            Util.CreateShortcut(Util.RegProductName, "", setup + "SylaTraKor.exe");
            string shortcut = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), "SylaTra.lnk");
            Assert.True(File.Exists(shortcut));
            Ui.Run(() =>
            {
                Ui.CloseMessageBoxes();
                Ui.Every(form =>
                {
                    // Waits for the address box to be filled, which shows the installed settings
                    // have been read.
                    if (!(form is MainForm) || !form.Visible || Text(form, "txtAddress") == "") return;
                    Ui.Get<CheckBox>(form, "chkUnInstall").Checked = true;
                    Ui.Get<Button>(form, "btnReset").PerformClick();
                });
                RunProgram("/CONFIG");
                Ui.WaitFor(() => !Directory.Exists(setup), "the install folder to go");
            });
            Assert.False(File.Exists(shortcut));
            Assert.Null(Registry.CurrentUser.OpenSubKey(@"Software\SylaTra"));
        }

        [Fact]
        public void ExeNamesDropTmpAndCutLongNames()
        {
            // No constructor runs, so GetOrgExeName is tested without a window.
            object form = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(MainForm));
            Func<string, bool, string> name = (file, tmp) => (string)Ui.Call(form, "GetOrgExeName", file, tmp);
            Assert.Equal("SylaTraKor.exe", name("SylaTraKorTmp.exe", false));
            Assert.Equal("SylaTraKorTmp.exe", name("SylaTraKor.exe", true));
            // The base name is cut to 13 characters: ABCDEFGHIJKLMNOP becomes ABCDEFGHIJKLM. A Tmp
            // suffix is kept after the cut.
            Assert.Equal("ABCDEFGHIJKLM.exe", name("ABCDEFGHIJKLMNOP.exe", false));
            Assert.Equal("ABCDEFGHIJKLMTmp.exe", name("ABCDEFGHIJKLMNOPTmp.exe", true));
            // A name without .exe gives an empty string.
            Assert.Equal("", name("SylaTraKor", false));
        }

        [Fact]
        public void ArgsSetTheFlagsAndLoginInfoFillsTheSsoInfo()
        {
            // Flags match whatever their case and surrounding spaces. /SSO keeps its value as
            // given.
            Reset("/admin", " /Temp ", "/REDOWN", "/config", "/UNINSTALL", "/SSO:id=me");
            bool elevated = false, temp = false;
            MainForm.ArgsInit(ref elevated, ref temp);
            Assert.True(elevated && temp && Util.IsRwDownload && MainForm.IsConfig && MainForm.IsUnInstall);
            Assert.Equal("/SSO:id=me", MainForm.SSOInfo);

            Reset();
            MainForm.CurrentDirectory = this.temp;
            // Without an /SSO argument, LoginInfo.inf is used: commas become '&' and the line end
            // is dropped.
            File.WriteAllText(this.temp + "LoginInfo.inf", "id=me,pw=secret\r\n");
            MainForm.ArgsInit(ref elevated, ref temp);
            Assert.Equal("/SSO:id=me&pw=secret", MainForm.SSOInfo);
        }

        [Fact]
        public void ConfigFileKeepsTheAddressFirst()
        {
            MainForm.CurrentDirectory = temp;
            // With no settings file, this gives null rather than an empty array.
            Assert.Null(MainForm.GetConfigData());
            MainForm.SetConfigData("http://a/");
            Assert.Equal("http://a/;", File.ReadAllText(temp + "SylaTra.ini"));
            // Only the first field is replaced; whatever follows the ';' survives.
            File.WriteAllText(temp + "SylaTra.ini", "http://a/;kept");
            MainForm.SetConfigData("http://b/");
            Assert.Equal(new[] { "http://b/", "kept" }, MainForm.GetConfigData());
        }

        [Fact]
        public void NavigatingUrlAddsTheLanguageOnlyWithoutAQuery()
        {
            MainForm.CurrentDirectory = temp;
            MainForm form = (MainForm)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(MainForm));
            Ui.Set(form, "Address", "http://a/");
            // The language is appended only when the address has no '?'.
            Assert.Equal("http://a/?deflan=0", form.NavigatingUrl());
            Ui.Set(form, "Address", "http://a/?x=1");
            Assert.Equal("http://a/?x=1", form.NavigatingUrl());
        }
    }
}
