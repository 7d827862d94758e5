/*
 * Works as a launcher and installer for a separate viewer program. The constructor reads registry
 * and ini settings and compares date stamps from the server with local ones. It then does one of
 * three things: downloads a new copy of its own executable and relaunches it, fetches support
 * files, or starts the viewer with the start address and SSO data. When no start address is known,
 * or config mode is on, the form shows a setup panel instead; saving it writes the settings,
 * copies the executable into the chosen folder and relaunches from there. All local paths are
 * built from the static CurrentDirectory, so MainInit must set it before ArgsInit and the
 * constructor read files under it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using SHDocVw;
using mshtml;
using System.Drawing.Imaging;
using System.Reflection;
using System.Resources;
using System.Diagnostics;
using System.Net;
using System.IO;
using System.Threading;
using System.Security.Permissions;
using System.Security.Principal;
using Microsoft.Win32;
using System.Xml;
using System.Text;

namespace Minenor.Common.Browser
{
    public partial class MainForm : Form
    {
        #region 설      명 : 클래스내에서만 사용되는 상수 정의
        /// <summary>
        /// Separates the executable date and the support-file date in UpdateNewCheck.xml, both in
        /// the local copy and in the server copy, e.g. "exeDate/fileDate".
        /// </summary>
        private const char FILESPLIT = '/';
        /// <summary>
        /// Separates the server name and the language index in the ConnInfo registry value, e.g.
        /// "neterp|0".
        /// </summary>
        private const char CONNSPLIT = '|';
        /// <summary>
        /// Separates the fields of the ini file under CurrentDirectory; the field positions come
        /// from ConfigInfo, where Url is field 0.
        /// </summary>
        private const char CONFIGSPLIT = ';';
        /// <summary>
        /// Appended to Url to reach the server's UpdateNewCheck.xml and UpdateNewList.xml.
        /// </summary>
        private const string SERVERPATH = "Common/FileDownload/";
        /// <summary>
        /// Appended to Url as the base for executable and support-file downloads, and passed to
        /// FrmUpdater as its download root.
        /// </summary>
        private const string SERVERCNTLPATH = "Common/FileDownload/Controls/";       
        #endregion

        #region 설      명 : 웹 브라우저의 프로퍼티 정의
        public static MainForm SMainForm { get; set; }
        /// <summary>
        /// Full start address as stored in the ini file; NavigatingUrl sends it to the viewer,
        /// while Url keeps only its directory part.
        /// </summary>
        private string Address { get; set; }

        /// <summary>
        /// Raw command-line arguments; ArgsInit parses them and SetArgs joins them again for a
        /// relaunch, so they must be assigned before either runs.
        /// </summary>
        public static string[] Args { get; set; }
        public string Url { get; set; }
        /// <summary>
        /// Set once this instance has handed work to another process (the viewer, a temp copy or an
        /// elevated copy), telling callers and LoadUpdate to stop.
        /// </summary>
        public bool IsClose { get; set; }
        /// <summary>
        /// Install folder ending in a backslash; file names are concatenated to it directly, so the
        /// trailing separator is required.
        /// </summary>
        public static string CurrentDirectory { get; set; }
        public static bool IsElevated { get; set; }
        public static bool IsTemp { get; set; }
        public string ExeName { get; set; }
        public string ExeTmpName { get; set; }

        /// <summary>
        /// The setter also shows or hides tblConfig, so it may only be used after
        /// InitializeComponent has created that panel.
        /// </summary>
        public bool IsConfigView
        {
            get
            {
                return m_IsConfigView;
            }
            set
            {
                m_IsConfigView = value;
                tblConfig.Visible = value;
            }
        }
        #endregion 
        #region 설      명 :System Menu 화면의 WndProc mothod 구성 
        public const int WM_SYSCOMMAND = 0x0112;
        public const int MF_BYPOSITION = 0x400;
        public const int MYMENU1 = 1000;
        public const int MYMENU2 = 1001;
        public const int MYMENU3 = 1002;
        #endregion

        #region 폼 디자이너에서 생성한 코드
        #region Component Designer generated code
        private System.Windows.Forms.CheckBox chkUnInstall;
        private System.Windows.Forms.TableLayoutPanel tblConfig;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnReset;
        private System.Windows.Forms.TextBox txtAddress;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtInstallPath;
        private System.Windows.Forms.Button btnSelectFolder;
        private System.Windows.Forms.Label lblStartUrl;
        private System.Windows.Forms.Label lblSetup;
        private System.Windows.Forms.CheckBox chkReDownload;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Label lblInfo;
        private System.Windows.Forms.Label label2;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.tblConfig = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblInfo = new System.Windows.Forms.Label();
            this.panel4 = new System.Windows.Forms.Panel();
            this.chkUnInstall = new System.Windows.Forms.CheckBox();
            this.chkReDownload = new System.Windows.Forms.CheckBox();
            this.btnReset = new System.Windows.Forms.Button();
            this.panel3 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.txtAddress = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.txtInstallPath = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.btnSelectFolder = new System.Windows.Forms.Button();
            this.lblStartUrl = new System.Windows.Forms.Label();
            this.lblSetup = new System.Windows.Forms.Label();
            this.tblConfig.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // tblConfig
            // 
            this.tblConfig.ColumnCount = 3;
            this.tblConfig.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblConfig.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 625F));
            this.tblConfig.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblConfig.Controls.Add(this.panel1, 1, 1);
            this.tblConfig.Location = new System.Drawing.Point(7, 8);
            this.tblConfig.Margin = new System.Windows.Forms.Padding(0);
            this.tblConfig.Name = "tblConfig";
            this.tblConfig.RowCount = 3;
            this.tblConfig.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblConfig.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 464F));
            this.tblConfig.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblConfig.Size = new System.Drawing.Size(627, 470);
            this.tblConfig.TabIndex = 4;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.lblInfo);
            this.panel1.Controls.Add(this.panel4);
            this.panel1.Controls.Add(this.panel3);
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Controls.Add(this.lblStartUrl);
            this.panel1.Controls.Add(this.lblSetup);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(4, 6);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(619, 458);
            this.panel1.TabIndex = 8;
            // 
            // lblInfo
            // 
            this.lblInfo.AutoSize = true;
            this.lblInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblInfo.ForeColor = System.Drawing.Color.DimGray;
            this.lblInfo.Location = new System.Drawing.Point(47, 374);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(175, 15);
            this.lblInfo.TabIndex = 21;
            this.lblInfo.Text = "ver 1.7.20 , SylaTraKor.exe";
            // 
            // panel4
            // 
            this.panel4.BackColor = System.Drawing.Color.DarkGray;
            this.panel4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel4.Controls.Add(this.chkUnInstall);
            this.panel4.Controls.Add(this.chkReDownload);
            this.panel4.Controls.Add(this.btnReset);
            this.panel4.Location = new System.Drawing.Point(-1, 392);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(620, 66);
            this.panel4.TabIndex = 20;
            // 
            // chkUnInstall
            // 
            this.chkUnInstall.AutoSize = true;
            this.chkUnInstall.Location = new System.Drawing.Point(46, 14);
            this.chkUnInstall.Name = "chkUnInstall";
            this.chkUnInstall.Size = new System.Drawing.Size(92, 17);
            this.chkUnInstall.TabIndex = 18;
            this.chkUnInstall.Text = "프로그램제거";
            this.chkUnInstall.UseVisualStyleBackColor = true;
            this.chkUnInstall.CheckedChanged += new System.EventHandler(this.chkUnInstall_CheckedChanged);
            // 
            // chkReDownload
            // 
            this.chkReDownload.AutoSize = true;
            this.chkReDownload.Location = new System.Drawing.Point(178, 14);
            this.chkReDownload.Name = "chkReDownload";
            this.chkReDownload.Size = new System.Drawing.Size(145, 17);
            this.chkReDownload.TabIndex = 17;
            this.chkReDownload.Text = "재 설치시 모두 다시받기";
            this.chkReDownload.UseVisualStyleBackColor = true;
            // 
            // btnReset
            // 
            this.btnReset.Location = new System.Drawing.Point(504, 14);
            this.btnReset.Margin = new System.Windows.Forms.Padding(0);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(100, 24);
            this.btnReset.TabIndex = 7;
            this.btnReset.Text = "확인";
            this.btnReset.UseVisualStyleBackColor = true;
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.Gainsboro;
            this.panel3.Controls.Add(this.label1);
            this.panel3.Controls.Add(this.txtAddress);
            this.panel3.Controls.Add(this.label2);
            this.panel3.Location = new System.Drawing.Point(45, 217);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(527, 125);
            this.panel3.TabIndex = 19;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.label1.Location = new System.Drawing.Point(18, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(474, 17);
            this.label1.TabIndex = 8;
            this.label1.Text = "프로그램의 시작주소를 입력하십시요. (설치 페이지의 마지막의 주소를 북사하십시요.)";
            // 
            // txtAddress
            // 
            this.txtAddress.BackColor = System.Drawing.Color.WhiteSmoke;
            this.txtAddress.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtAddress.ForeColor = System.Drawing.Color.Black;
            this.txtAddress.Location = new System.Drawing.Point(20, 45);
            this.txtAddress.Margin = new System.Windows.Forms.Padding(0);
            this.txtAddress.Name = "txtAddress";
            this.txtAddress.Size = new System.Drawing.Size(472, 20);
            this.txtAddress.TabIndex = 6;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(19, 101);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(384, 13);
            this.label2.TabIndex = 9;
            this.label2.Text = "Title바에서 오른쪽 마우스를 클릭하여 환경설정으로 다시 수정할 수 있습니다.";
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.Gainsboro;
            this.panel2.Controls.Add(this.txtInstallPath);
            this.panel2.Controls.Add(this.label3);
            this.panel2.Controls.Add(this.btnSelectFolder);
            this.panel2.Location = new System.Drawing.Point(45, 68);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(527, 96);
            this.panel2.TabIndex = 18;
            // 
            // txtInstallPath
            // 
            this.txtInstallPath.BackColor = System.Drawing.Color.WhiteSmoke;
            this.txtInstallPath.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtInstallPath.ForeColor = System.Drawing.Color.Black;
            this.txtInstallPath.Location = new System.Drawing.Point(19, 45);
            this.txtInstallPath.Margin = new System.Windows.Forms.Padding(0);
            this.txtInstallPath.Name = "txtInstallPath";
            this.txtInstallPath.Size = new System.Drawing.Size(437, 20);
            this.txtInstallPath.TabIndex = 10;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.label3.Location = new System.Drawing.Point(18, 23);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(232, 17);
            this.label3.TabIndex = 12;
            this.label3.Text = "프로그램을 설치할 폴더를 입력 하십시요.";
            // 
            // btnSelectFolder
            // 
            this.btnSelectFolder.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSelectFolder.Location = new System.Drawing.Point(459, 45);
            this.btnSelectFolder.Margin = new System.Windows.Forms.Padding(0);
            this.btnSelectFolder.Name = "btnSelectFolder";
            this.btnSelectFolder.Size = new System.Drawing.Size(36, 19);
            this.btnSelectFolder.TabIndex = 13;
            this.btnSelectFolder.Text = "...";
            this.btnSelectFolder.UseVisualStyleBackColor = true;
            this.btnSelectFolder.Click += new System.EventHandler(this.btnSelectFolder_Click);
            // 
            // lblStartUrl
            // 
            this.lblStartUrl.AutoSize = true;
            this.lblStartUrl.Font = new System.Drawing.Font("Microsoft Sans Serif", 13F, System.Drawing.FontStyle.Bold);
            this.lblStartUrl.ForeColor = System.Drawing.Color.DimGray;
            this.lblStartUrl.Location = new System.Drawing.Point(42, 193);
            this.lblStartUrl.Name = "lblStartUrl";
            this.lblStartUrl.Size = new System.Drawing.Size(79, 22);
            this.lblStartUrl.TabIndex = 16;
            this.lblStartUrl.Text = "2.시작주소";
            // 
            // lblSetup
            // 
            this.lblSetup.AutoSize = true;
            this.lblSetup.Font = new System.Drawing.Font("Microsoft Sans Serif", 13F, System.Drawing.FontStyle.Bold);
            this.lblSetup.ForeColor = System.Drawing.Color.DimGray;
            this.lblSetup.Location = new System.Drawing.Point(38, 44);
            this.lblSetup.Name = "lblSetup";
            this.lblSetup.Size = new System.Drawing.Size(79, 22);
            this.lblSetup.TabIndex = 15;
            this.lblSetup.Text = "1.설치폴더";
            // 
            // MainForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(775, 525);
            this.Controls.Add(this.tblConfig);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Ksystem G&I";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.tblConfig.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// 사용 중인 모든 리소스를 정리합니다.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Resets Language to 0 and resolves CurrentDirectory, which can also switch IsConfig on.
        /// It then loads the resource set whose name ends with the language index, e.g.
        /// "...ResourceString0".
        /// </summary>
        public static void MainInit()
        {
            MainForm.Language = 0;
            CurrentDirectory = GetCurrentDirectory();
            /*---------메시지는 리소스를 통해서 번역한다(리소스 이름의 prefix가 동일해야 한다)---------*/
            ResMessage = new ResourceManager("Minenor.Common.Browser.ResourceString" + MainForm.Language, Assembly.GetAssembly(typeof(MainForm)));
        }

        /// <summary>
        /// Config 화면을 보여준다
        /// </summary>
        public void ConfigShow()
        {
            // Makes the panel visible directly before the modal call, so the dialog opens on the
            // setup screen whatever IsConfigView holds.
            tblConfig.Visible = true;
            ShowDialog();
        }

        /// <summary>
        /// 바로가기, 레지스트리, 설치 폴더를 삭제한다
        /// </summary>
        public static void Uninstall(string strDir, string strLinkName)
        {
            try
            {
                // Removes the shortcut and the registry settings before the folder. Any exception
                // is swallowed, so a failing step silently skips the ones after it.
                Util.DeleteShortcut(strLinkName);

                /*---------Registry 처리---------*/
                if (!Util.DelAllRegConfig())
                {
                }

                // The path is placed inside a quoted cmd argument, so a quote would end the
                // quoting and a percent sign would be expanded by cmd; such paths and null stop
                // here after the shortcut and registry steps.
                if (strDir == null || strDir.IndexOfAny(new char[] { '"', '%' }) >= 0) return;

                ProcessStartInfo start;
                Process stopper;

                // GetFullPath turns a relative folder into an absolute one; rmdir /s removes the
                // whole tree and /q suppresses the confirmation prompt.
                string strArgs = "rmdir /s /q \"" + Path.GetFullPath(strDir) + "\"";

                start = new ProcessStartInfo("cmd.exe", "/C " + strArgs);
                start.CreateNoWindow = true;
                // CreateNoWindow only takes effect when UseShellExecute is false.
                start.UseShellExecute = false;

                stopper = Process.Start(start);
                // Close only releases the process handle; it does not wait, so the deletion runs
                // on its own after this method returns.
                stopper.Close();
            }
            catch
            {
            }
        }

        /// <summary>
        /// 명령행 인자를 읽어들인다
        /// </summary>
        public static void ArgsInit(ref bool IsElevated, ref bool IsTemp)
        {
            // Each argument is trimmed and upper-cased before matching, so "/admin" and " /Admin "
            // both set IsElevated. Unknown arguments are ignored unless they begin with /SSO:.
            if (Args.Length > 0)
            {
                foreach (string arg in Args)
                {
                    switch (arg.Trim().ToUpper())
                    {
                        case "/ADMIN":
                            IsElevated = true;
                            break;
                        case "/TEMP":
                            IsTemp = true;
                            break;
                        case "/REDOWN":
                            Util.IsRwDownload = true;
                            break;
                        case "/CONFIG":
                            IsConfig = true;
                            break;
                        case "/UNINSTALL":
                            IsUnInstall = true;
                            break;
                        default:
                            if (arg.Trim().ToUpper().StartsWith("/SSO:"))
                            {
                                // The SSO argument keeps its original casing and its "/SSO:"
                                // prefix; CybeVelShow passes it on to the viewer in quotes.
                                SSOInfo = arg.Trim();
                            }
                            break;
                    }
                }
            }

            /*---------SSO 정보가 없으면 LoginInfo.inf 파일에서 읽어들인다---------*/
            if (string.IsNullOrEmpty(SSOInfo))
            {
                // Fallback when no /SSO: argument was given: line breaks are removed and commas
                // become '&', so a file holding "a=1,\r\nb=2" yields "/SSO:a=1&b=2".
                if (File.Exists(CurrentDirectory + "LoginInfo.inf"))
                {
                    string strLoginInfo = File.ReadAllText(CurrentDirectory + "LoginInfo.inf");
                    SSOInfo = "/SSO:" + strLoginInfo.Replace("\n", "").Replace("\r", "").Replace(",", "&").Trim();
                }
            }
        }

        public MainForm(bool IsElevated, bool IsTemp)
        {
            try
            {                
                // The constructor arguments are copied into the statics that ExeUpdate,
                // RunElevated, IsUpdate and the Load handler read.
                MainForm.IsElevated = IsElevated;
                MainForm.IsTemp = IsTemp;
                /*---------현재 실행중인 웹 브라우저의 디폴트 설정을 읽어들이고, 설정이 있으면 업데이트를 확인하고 업데이트를 수행한다(업데이트된 프로그램이 실행되므로 다음 로직은 실행되지 않는다)---------*/
                if (this.GetDefaultSetting())
                {
                    // A false result means the update step failed or another process took over.
                    // The constructor then returns before InitializeComponent, leaving the form
                    // without controls.
                    if (!this.LoadUpdate()) return;
                }

                /*---------컨트롤 초기화-----*/
                InitializeComponent();

                /*---------Config를 수행할 것인가를 체크한다---------*/
                if (string.IsNullOrEmpty(Url) || IsConfig == true)                
                {         
                    // No start address, or /CONFIG, or a run from a Temp folder: the setup panel
                    // is shown so the user can enter folder and address.
                    this.IsConfigView = true;  
                }
                else
                {
                    if (IsUnInstall)
                    {
                        // Only sets IsUninstalling and closes the form; the actual removal is not
                        // performed in this constructor.
                        this.TitleClickUnInstall();
                    }
                    else
                    {
                        if (this.IsConfigView)
                        {
                            this.IsConfigView = true;
                        }
                        else
                        {
                            // Normal start: the viewer is launched, and IsClose tells the caller
                            // that this form has nothing left to show.
                            this.CybeVelShow();
                            this.IsClose = true;
                            return;                            
                        }    
                    }                    
                }               
            }
            catch (Exception ex)
            {
                // Any exception during construction is shown in a message box and swallowed, so
                // the caller still receives an instance.
                MessageBox.Show(ex.Message, "MainForm");
            }
        }

        /// <summary>
        /// 실행파일명, 언어, 시작주소, 접속정보를 설정한다
        /// </summary>
        /// <returns>설정 파일에서 시작주소를 읽어들였으면 True, 제거(/UNINSTALL)할 때는 False</returns>
        private bool GetDefaultSetting()
        {
            // Stays false unless the ini file provides a non-empty address. Then it becomes true,
            // or false under /UNINSTALL; only true lets the constructor run LoadUpdate.
            bool blnReturn = false;

            /*---------ExeTmpName 셋팅 ---------*/
            ExeName = GetOrgExeName(System.IO.Path.GetFileName(Application.ExecutablePath), false);
            // Both names come from the running file name. "SetupTmp.exe" gives ExeName
            // "Setup.exe", and that in turn gives ExeTmpName "SetupTmp.exe"; "Setup.exe" gives the
            // same pair.
            ExeTmpName = GetOrgExeName(ExeName, true);
            Util.SetRegConfig("ExeName", ExeName);

            /*---------Language를 레지스트리에 저장한다---------*/
            Util.SetRegConfig("Browser.Language", Language + "");

            // Empty names mean the running file name contains no ".exe", so no install or temp
            // names can be formed.
            if (ExeName == string.Empty || ExeTmpName == string.Empty)
            {
                MessageBox.Show(Util.GetString("Msg_CheckExt"), "ExeTmpName");
                blnReturn =  false;
            }

            /*---------Config 모드인 경우---------*/
            if (MainForm.IsConfig == true)
            {
                blnReturn = false;
            }            

            /*---------설정 파일로 부터 설정을 읽어들인다---------*/
            string[] configDatas = MainForm.GetConfigData();
            if (configDatas != null)
            {             
                // The first ini field holds the start address.
                string url = configDatas[(int)ConfigInfo.Url];
                Address = url;
                if (string.IsNullOrEmpty(Address))
                {
                    System.Windows.Forms.MessageBox.Show(Util.GetString("Ctl_Addr"), "ExeTmpName");
                    return false;
                }

                int idx = url.Replace("http://", "").LastIndexOf('/');             
                if (idx < 0)
                {
                    url += "/";
                    idx = url.Replace("http://", "").LastIndexOf('/');
                }                                   
                this.Url = url.Replace("http://", "").Substring(0, idx + 1);
                if (Url != null && Url.Length > 4 && Url.ToUpper().Substring(0, 4) != "HTTP")
                {
                    Url = "http://" + Url;
                }
         
                /*---------사용자가 신뢰할 수 있다고 생각하는 웹 사이트 구역을 실행 중인 시스템의 로컬 컴퓨터 구역에 포함---------*/
                Util.AddSiteToZone(2, Url);

                /*---------ActiveX 허용---------*/
                Util.ActiveXAllow();

                // A stored address enables the update step except in uninstall mode.
                blnReturn = !MainForm.IsUnInstall;
            }

            /*---------접속 정보 셋팅---------*/
            string strConnInfo = string.Empty;
            // Default when the registry holds nothing: server "neterp" with the current language
            // index.
            string strnewServer = "neterp" + CONNSPLIT + Language;
            bool isSet = true;
            strConnInfo = Util.GetRegConfig("ConnInfo", string.Empty);
            /*---------과거 데이터에서는 설정되지 않은 경우도 있으므로 처리, 연결정보를 읽어들여 Language를 갱신하거나 NULL이면 설정---------*/
            if (strConnInfo != string.Empty)
            {
                string[] strConnDatas = strConnInfo.Split(CONNSPLIT);
                if (strConnDatas.Length > 0)
                {
                    strnewServer = strConnDatas[0] + CONNSPLIT + Language;
                    if (strConnDatas.Length > 1)
                    {
                        // The value is rewritten only when the stored language differs from the
                        // current one; e.g. "srv|1" with Language 0 becomes "srv|0", and the
                        // server part is kept.
                        isSet = strConnDatas[1] != Language.ToString();
                    }
                }
            }
            if (isSet && Util.SetRegConfig("ConnInfo", strnewServer)) { }

            return blnReturn;
        }

        /// <summary>
        /// 현재 실행중인 웹 브라우저의 경로를 구한다
        /// </summary>
        /// <returns>현재 실행중인 웹 브라우저의 경로</returns>
        public static string GetCurrentDirectory()
        {
            // Without a HomeDir registry entry, the setup folder from Util is used.
            string strHome = Util.GetRegConfig("HomeDir", string.Empty);
            if (string.IsNullOrEmpty(strHome))
            {
                return Util.GetSetupFolder();
            }
            else
            {
                string strCurrentDir = AppDomain.CurrentDomain.BaseDirectory;
                // When the base directory contains "Debug\", the registered HomeDir is used
                // instead, normalised to end with one backslash.
                if (strCurrentDir.IndexOf(@"Debug\") > -1)
                {
                    return strHome.TrimEnd('\\') + @"\";
                }
                else
                {
                    strCurrentDir = AppDomain.CurrentDomain.BaseDirectory.Replace(@"Debug\", "");

                    // A run from a Temp folder switches to config mode and uses the setup folder,
                    // so the user chooses a real install location.
                    if (strCurrentDir.IndexOf(@"Temp\") > -1)
                    {
                        MainForm.IsConfig = true;
                        strCurrentDir = Util.GetSetupFolder();   
                    }

                    return strCurrentDir;
                }
            }
        }

        /// <summary>
        /// 현재 파일명이 TMP를 포함하고 있으면 원본 파일명으로 변경해준
        /// </summary>
        /// <param name="strFileName">변경전 파일명</param>
        /// <returns>변경된 파일명</returns>
        private string GetOrgExeName(string strFileName, bool IsTemp)
        {
            // The base name is the text before "Tmp.exe" or, failing that, before ".exe", cut to
            // at most 13 characters. "AbcdefghijklmnopTmp.exe" (index 16) becomes
            // "Abcdefghijklm.exe", or "AbcdefghijklmTmp.exe" when IsTemp is set.
            int index = strFileName.ToUpper().IndexOf("TMP.EXE");

            if (index < 0)
            {
                index = strFileName.ToUpper().IndexOf(".EXE");
            }

            if (index >= 0)
            {
                if (index >= 13)
                {
                    if (IsTemp) return strFileName.Substring(0, 13) + "Tmp.exe"; else return strFileName.Substring(0, 13) + ".exe";
                }
                else
                {
                    if (IsTemp) return strFileName.Substring(0, index) + "Tmp.exe"; else return strFileName.Substring(0, index) + ".exe";
                }                
            }
            else
            {
                return string.Empty;
			}
        }

        #endregion Windows Form Designer generated code
        #endregion

        #region 기      능 : Ylw라이브러리 내부처리 메소드 정의
        public void CybeVelShow()
        {              
            // The viewer executable is expected in the install folder. Its first argument is the
            // start address with the language query; the SSO string follows in quotes when
            // present.
            string strPath = CurrentDirectory + "CybeVel.exe";
            // NavigatingUrl also writes Address back into the ini file, and it is called again
            // below when SSO data exists.
            string strCmd = NavigatingUrl();

            if (!string.IsNullOrEmpty(SSOInfo))
                strCmd = NavigatingUrl() + @" """ + SSOInfo + @"""";

            // Process.Start does not wait, so this instance carries on and the constructor marks
            // it as finished.
            Process.Start(strPath, strCmd);            
        }
        #endregion

        #region Application의 주요 이벤트에 대한 처리
        #region 폼로드 이벤트
        /// <summary>
        /// FrmLoad - Config 화면 표시
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            // The panel fills the form; all captions are replaced with strings looked up through
            // Util.GetString in the current language.
            tblConfig.Dock = DockStyle.Fill;
            tblConfig.Visible = true;
            label3.Text = Util.GetString("Ctl_InstFolder");
            label2.Text = Util.GetString("Ctl_Config");
            lblSetup.Text = Util.GetString("Ctl_1");
            lblStartUrl.Text = Util.GetString("Ctl_2");
            label1.Text = Util.GetString("Ctl_Addr");
            btnReset.Text = Util.GetString("Ctl_OK");
            chkReDownload.Text = Util.GetString("Ctl_ReDownload");
            chkUnInstall.Text = Util.GetString("Mnu_Delete");

            // The fields are prefilled with the current folder and with the address read by
            // GetDefaultSetting, which stays null if no ini file was found.
            this.txtInstallPath.Text = CurrentDirectory;                                    
            this.txtAddress.Text = this.Address;        
            
            // The info label shows the version, the elevated and temp flags, and the running
            // module name, for support purposes.
            lblInfo.Text = "ver " + Util.Version + " , ";
            if (IsElevated) lblInfo.Text += " elevated";
            if (IsTemp) lblInfo.Text += " temp";
            lblInfo.Text += " " + System.Reflection.Assembly.GetExecutingAssembly().ManifestModule.Name;
        }
        #endregion - Launch 버튼이벤트 ...

        #region 버튼 이벤트 - 확인, Reset, Folder Search, Clear
        /// <summary>
        /// btnReset_Click
        /// </summary>
        private void btnReset_Click(object sender, EventArgs e)
        {
            /*---------입력된 값을 변수에 담는다---------*/
            string strAddress = txtAddress.Text.Trim();
            // Both inputs are trimmed; inputPath always ends with exactly one backslash, e.g.
            // "C:\App\\" becomes "C:\App\".
            string strInstallPath = txtInstallPath.Text.Trim();

            /*---------InstallPath에 폴더가 입력되지 않았으면 오류---------*/
            string inputPath = strInstallPath.TrimEnd('\\') + "\\";
            // The emptiness check uses the trimmed input, because inputPath alone would never be
            // empty (it is at least "\").
            if (string.IsNullOrEmpty(strInstallPath))
            {
                MessageBox.Show(Util.GetString("Msg_NeedFolder"));
                return;
            }

            /*---------Address가 입력되지 않았으면 오류---------*/
            if (string.IsNullOrEmpty(strAddress))
            {
                MessageBox.Show(Util.GetString("Msg_NeedAddr"));
                return;
            }

            /*---------InstallPath 경로가 존재하지 않으면 폴더를 생성---------*/
            if (!Directory.Exists(Path.GetDirectoryName(inputPath)))
            {
                // GetDirectoryName of "C:\App\" is "C:\App", so this creates the chosen folder
                // itself, including any missing parents.
                Directory.CreateDirectory(Path.GetDirectoryName(inputPath));
            }

            if (!strAddress.ToUpper().StartsWith("HTTP"))
            {
                Url = "http://" + strAddress;
            }
            else
            {
                Url = strAddress;
            }

            /*---------HomeDir를 레지스트리에 저장하고 실패하면 오류---------*/
            if (!Util.SetRegConfig("HomeDir", inputPath))
            {
                MessageBox.Show(Util.GetString("Msg_SaveErr"));
                return;
            }

            // CurrentDirectory switches to the new folder before SetConfigData, so the ini file is
            // written there.
            CurrentDirectory = inputPath;

            // The whole typed address, not just its directory part, becomes ini field 0;
            // GetDefaultSetting derives Url from it on the next start.
            SetConfigData(Url);

            /*---------Uninsall인 경우는 UnInstall을 수행하고 리턴한다---------*/
            if (chkUnInstall.Checked)
            {
                // Uninstall runs only after the settings have been saved.
                TitleClickUnInstall();
                return;
            }

            /*---------Install를 수행---------*/
            string instPath = inputPath + ExeName;
            if (!File.Exists(instPath))
            {
                // The running executable is copied under its regular name only when no file of
                // that name exists yet, so an existing installed copy is kept.
                File.Copy(Application.ExecutablePath, instPath);
                Util.Unblock(instPath);
            }

            /*---------UpdateNewCheck.xml를 Delete시키고 UpdateNewList.xml의 내용에 따라 실행파일을 ReDownload----------*/
            string strExeDate = inputPath + "UpdateNewCheck.xml";
            if (File.Exists(strExeDate))
            {
                // Removing the local stamp file makes GetLocalDate return empty dates, which
                // forces both the executable and the file update on the next start.
                File.Delete(strExeDate);
            }

            /*---------프로그램을 다시 실행---------*/
            string args = string.Empty;
            // The relaunch keeps the current arguments and adds /REDOWN when full re-download was
            // requested.
            if (chkReDownload.Checked) args = SetArgs(@"/REDOWN"); else args = SetArgs("");
            Process.Start(Path.GetFullPath(instPath), args);
            // The installed copy now takes over, and this form closes.
            this.Close();
        }

        private string SetArgs(string strParam)
        {
            // Joins the current arguments with spaces and appends strParam unless it is empty or
            // already present as a substring, e.g. {"/CONFIG"} with "/REDOWN" gives "/CONFIG
            // /REDOWN".
            string strReturn = string.Join(" ", Args);
            if ((strParam == string.Empty) || (strReturn.IndexOf(strParam) >= 0))
            {
                return strReturn;
            }
            else
            {
                return strReturn + " " + strParam;
            }
        }

        private void btnSelectFolder_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();

            folderBrowserDialog.SelectedPath = CurrentDirectory;
            folderBrowserDialog.Description = Util.GetString("Msg_SelectFolder");
            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                // A fixed subfolder name is appended to the chosen folder, so the install always
                // goes into its own directory.
                this.txtInstallPath.Text = folderBrowserDialog.SelectedPath + "\\Ksystem.New";
            }
        }
        #endregion Button이벤트

        #endregion

        #region 웹 브라우저의 주요 내부 처리

        #region 기      능 : Query String을 가공
        public string NavigatingUrl()
        {
            try
            {
                string strAddress = Address;
                string str = strAddress;
                if (strAddress.IndexOf('?') < 0)
                {
                    str = strAddress + "?" + "deflan=" + Language;
                }
                // Stores the unmodified address, without the added query, as ini field 0.
                SetConfigData(strAddress);
                return str;
            }
            catch (Exception ex)
            {
                // A null Address throws at IndexOf; the error is shown and an empty string is
                // returned.
                MessageBox.Show(ex.Message, "Go");
                return "";
            }

        }
        #endregion
        #region 기      능 : Browser 이벤트

        private void Browser1_DocumentComplete(object sender, AxSHDocVw.DWebBrowserEvents2_DocumentCompleteEvent e)
        {
            if ((e.uRL).ToString().ToLower().IndexOf("login") < 0)
            {
            }
        }
        private void Browser1_NavigateError(object sender, AxSHDocVw.DWebBrowserEvents2_NavigateErrorEvent e)
        {
            MessageBox.Show(e.ToString(), "NavigateError");
        }
        #endregion
        #region 기      능 : 작업표시줄 Click 이벤트 관련 functions
        private void TitleClickConfig()
        {
            //구성 보기
            IsConfigView = !IsConfigView;
        }

        private void TitleClickUnInstall()
        {
            // The flag is static so that code holding no form reference can see that an uninstall
            // was requested.
            MainForm.IsUninstalling = true;

            this.Close();
        }

        private void TitleClickReSetupAll()
        {
            /*---------UpdateNewCheck.xml를 Delete----------*/
            string strExeDate = CurrentDirectory + "UpdateNewCheck.xml";

            if (File.Exists(strExeDate))
            {
                File.Delete(strExeDate);
            }
        }
        #endregion
        #endregion Browser 이벤트

        #region 기      능 : 웹 브라우저 자체 (Control) 이벤트
        #region 기능 : 버튼 이벤트 처리

        /// <summary>
        /// 버튼 클릭 블록
        /// </summary>
        /// <param name="pEvtObj"></param>
        private bool MainForm_onclick(IHTMLEventObj pEvtObj)
        {
            try
            {
                // The clicked element's value attribute picks the action by its part before the
                // first '/', e.g. "CFG/x" toggles the setup panel. A missing attribute throws, and
                // the handler then returns false.
                string strValue = pEvtObj.srcElement.getAttribute("value", 0).ToString();
                string[] action = strValue.Split('/');
                switch (action[0])
                {
                    case "RSET":
                        {
                            break;
                        }
                    case "CFG":
                        {
                            //구성 보기
                            IsConfigView = !IsConfigView;
                            break;
                        }
                }

                return true;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "MainForm");
                return false;
            }
        }


        private HTMLInputElement INPUTCNTL = null;

        /// <summary>
        /// 기능 : 창이 생성된 다음 Html 이벤트 처리할 것을 생성함
        /// </summary>
        private void SetHtmlInvoke()
        {
            // The polling timer is created only once and only while no input control has been
            // captured; the 1 ms interval makes it tick as often as the message loop allows.
            if (this.INPUTCNTL == null)
            {
                /*-------iFrame으로 구성시에는 Timer를 통해서 체크--------*/
                if (this.TIMER == null)
                {
                    this.TIMER = new System.Windows.Forms.Timer();
                    this.TIMER.Interval = 1;
                    TIMER.Tick += new EventHandler(TIMER_Tick);
                    this.TIMER.Start();
                }
            }
        }

        /// <summary>
        /// 기능 : 입력 컨트롤이 생길 때까지 Timer로 체크
        /// </summary>
        private void TIMER_Tick(object sender, EventArgs e)
        {
            // Counts ticks and stops the timer once INPUTCNTL has been set.
            m_TimerInt++;
            if (this.INPUTCNTL != null) this.TIMER.Stop();
        }
        #endregion
        #endregion

        #region 설      명 :  자동 UpdatePrgram UpdateNewList.xml 파일에 있는 버전인 중에서 현재 폴더에 버전이 없거나 실행파일과 버전이 없으면 업데이트한다
        private bool m_IsLoaded = false;
        /// <summary>
        /// Checked by Dispose; it is disposed only when it has been assigned.
        /// </summary>
        private Container components = null;
        /// <summary>
        /// Backing field for IsConfigView; it starts false.
        /// </summary>
        private bool m_IsConfigView = false;
        private System.Windows.Forms.Timer TIMER = null;
        private int m_TimerInt = 0;

        /// <summary>
        ///  프로그램 업데이트 처리 모듈
        /// </summary>
        /// <returns></returns>
        public bool LoadUpdate()
        {
            // Registers CurrentDirectory as HomeDir first; if that registry write fails, the
            // caller stops before building the form.
            try
            {
                /*---------Home폴더를 레지스트리에 갱신처리---------*/
                bool isSetHomedir = Util.SetRegConfig("HomeDir", CurrentDirectory);
                if (!isSetHomedir)
                {
                    MessageBox.Show(Util.GetString("Msg_SetHomeDir"), "SetHomeDir");
                    return false;
                }


                // Debug mode skips the server comparison entirely.
                if (MainForm.IsDebugMode) return true;


                /*---------로컬에 저장된 값과 서버를 비교하고 다르면 업데이트---------*/
                if (!IsUpdate())
                {                    
                    return false;
                }

                // IsUpdate may have handed work to a temp or elevated process; in that case false
                // stops the constructor.
                if (IsClose)
                {                   
                    return false;
                }

                return true;
                
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "LoadUpdate");
                // Unexpected errors are reported but return true, so the constructor continues
                // with the local files.
                return true;
            }
        }
        #endregion

        #region 설      명 : 클래스내에서만 사용되는 저 수준 Method 정의

        /// <summary>
        /// 로컬 날짜를 서버날짜가 틀리면 업데이트
        /// </summary>
        /// <returns>업데이트 실패시에는 False</returns>
        private bool IsUpdate()
        {
            try
            {
                bool isExeUpdate = false;
                bool isFileUpdate = false;
                string strSvrExeDate = string.Empty;
                string strSvrFileDate = string.Empty;
                string strExeDate = string.Empty;
                string strFileDate = string.Empty;
                
                
                // Local dates come from the installed executable's write time and from the stamp
                // file; server dates come from the server stamp file.
                GetLocalDate(ref strExeDate, ref strFileDate);
                if (GetServerDate(ref strSvrExeDate, ref strSvrFileDate) == false)
                {
                    // When the server dates cannot be read, no update is attempted and the program
                    // starts with what is installed.
                    return true;
                }
                /*---------IsTemp가 True인 경우는 정식파일로 overwrite하고 실행해야 한다---------*/
                if (IsTemp)
                {
                    try
                    {
                        // In the temp run the process executes from ExeTmpName, so the freshly
                        // downloaded copy can overwrite the regular ExeName file.
                        System.IO.File.Copy(CurrentDirectory + ExeTmpName, CurrentDirectory + ExeName, true);

                        // 레지스트리에 ExeName을 다시 저장
                        Util.SetRegConfig("ExeName", ExeName);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message + "\n\n" + (ex.InnerException == null ? string.Empty : ex.InnerException.Message) + "\n\n(" + CurrentDirectory + ExeName + ")", "ExeUpdate2");
                    }
                }
                
                /*---------UpdateNewCheck.xml 파일에 있는 로컬 파일 날짜와 서버 날짜를 비교---------*/
                if (!(IsTemp || (strExeDate != string.Empty) && (strExeDate == strSvrExeDate))) isExeUpdate = true;
                // An empty local file date, as when no stamp file exists, always triggers the file
                // update.
                if (!((strFileDate != string.Empty) && (strFileDate == strSvrFileDate))) isFileUpdate = true;

                /*---------서버파일이 모두 최신인 경우는 실행화일의 Temp파일이 있으면 삭제---------*/
                if (!isExeUpdate && !isFileUpdate)
                {
                    try
                    {
                        // A leftover temp executable is removed only when this run is not itself
                        // that temp copy.
                        if (!IsTemp && File.Exists(CurrentDirectory + ExeTmpName))
                        {
                            File.Delete(CurrentDirectory + ExeTmpName);
                        }
                    }
                    catch (UnauthorizedAccessException) { } // Temp 파일이 완전히 종료되지 않은 경우에 Unauthorized
                    return true;
                }

                /*---------실행화일이 업데이트된 경우 Temp파일로 실행파일을 먼저 업데이트하고 업데이트된 Temp파일을 실행하여 업데이트를 진행---------*/
                if (isExeUpdate)
                {
                    // The executable update takes priority: ExeUpdate starts the temp copy and
                    // sets IsClose, so the file update happens in that new process.
                    if (ExeUpdate(strSvrExeDate, strFileDate)) return true; else return false;
                }

                /*---------화일이 업데이트된 경우 Elevation하여 로컬파일을 새로 Download하고 다시 실행---------*/
                if (isFileUpdate)
                {
                    if (!IsElevated) // Vista 권한문제 해결을 위해서
                    {
                        // File updates need administrator rights. Without them, an elevated copy
                        // is started, and IsClose makes LoadUpdate stop this one.
                        if (!AccessElevate())
                        {
                            IsClose = true;
                            return true;
                        }
                    }
                    if (FileUpdate())
                    {
                        // The server dates are recorded and the shortcut refreshed only after a
                        // successful download; after a failure the stamps stay old, so the next
                        // start retries.
                        SetLocalDate(strSvrExeDate, strSvrFileDate);

                        Util.CreateShortcut(Util.RegProductName, Util.GetString("LinkDescription"), CurrentDirectory + ExeName);
                    }

                }
                return true;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "IsUpdate");
                return false;
            }
            finally
            {
            }
        }
        /// <summary>
        /// 실행화일 다운로드후 Tmp를 붙여서 파일이름 변경하고.. 변경한 파일을 실행한다
        /// </summary>
        /// <returns></returns>
        private bool ExeUpdate(string strSvrExeDate, string strFileDate)
        {
            WebClient webClient = null;
            string strFromFile = string.Empty;
            string strToFile = string.Empty;
            try
            {
                // The server copy of the regular executable is saved under the temp name, because
                // the running file may be the regular one.
                strFromFile = Url + SERVERCNTLPATH + ExeName;
                strToFile = CurrentDirectory + ExeTmpName;
                webClient = new WebClient();

                webClient.DownloadFile(strFromFile, strToFile);

                if (!File.Exists(strToFile))
                {
                    MessageBox.Show(Util.GetString("Msg_FileNotFound") + "\n(" + strToFile + ")", "ExeUpdate1");
                    return false;
                }

                Util.Unblock(strToFile);
                // The temp file's write time and the stamp file get the server executable date.
                // The old file date is kept so that the relaunched temp copy still performs the
                // file update.
                Util.SetLastTime(strToFile, strSvrExeDate);
                SetLocalDate(strSvrExeDate, strFileDate);
                // Each support file is fetched separately; a failure shows a message but does not
                // stop the relaunch.
                WebClientDownload(webClient, "CybeVel.exe");
                WebClientDownload(webClient, "AxInterop.SHDocVw.dll");
                WebClientDownload(webClient, "Interop.IWshRuntimeLibrary.dll");
                WebClientDownload(webClient, "Interop.SHDocVw.dll");
                WebClientDownload(webClient, "Ksystem.New.ico");                

                // /temp tells the new process it is the temp copy; /REDOWN is forwarded when full
                // re-download was requested.
                string strArgs = "/temp" + (Util.IsRwDownload ? " /REDOWN" : "");
                Process.Start(strToFile, strArgs);
                this.IsClose = true;
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + "\n\n" + (ex.InnerException == null ? string.Empty : ex.InnerException.Message) + "\n\n(" + strFromFile + ")", "ExeUpdate2");
                return false;
            }
            finally
            {
                if (webClient != null)
                {
                    webClient.Dispose();
                    webClient = null;
                }
            }
        }

        private bool WebClientDownload(WebClient webClient, string fileName)
        {
            string strFromFile = string.Empty;
            string strToFile = string.Empty;
            try
            {
                // Support files come from a fixed subfolder under the controls path and are saved
                // directly into the install folder under the same name.
                strFromFile = Url + SERVERCNTLPATH + "SylaTra/" + fileName;
                strToFile = CurrentDirectory + fileName;                

                webClient.DownloadFile(strFromFile, strToFile);

                if (!File.Exists(strToFile))
                {
                    MessageBox.Show(Util.GetString("Msg_FileNotFound") + "\n(" + strToFile + ")", "ExeUpdate1");
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + "\n\n" + (ex.InnerException == null ? string.Empty : ex.InnerException.Message) + "\n\n(" + strFromFile + ")", "ExeUpdate2");
                return false;
            }
            finally
            {
               
            }
        }

        /// <summary>
        /// 현재 실행화일에 관련된 파일을 다운로드 
        /// </summary>
        /// <returns></returns>
        private bool FileUpdate()
        {
            WebClient webClient = null;
            Stream stream = null;
            XmlDocument docNew = null;
            try
            {
                /*---------서버파일 목록을 읽어 들인다---------*/
                string strPathToUpdate = Url + SERVERPATH + "UpdateNewList.xml";

                webClient = new WebClient();
                stream = webClient.OpenRead(strPathToUpdate);

                docNew = new XmlDocument();
                docNew.Load(stream);
                XmlNode xmlRootNode = docNew.ChildNodes[1];

                /*---------다운로드를 실행한다---------*/
                FrmUpdater updater = new FrmUpdater(xmlRootNode, Url + SERVERCNTLPATH, CurrentDirectory);
                // FrmUpdater runs modally, so this method returns only after that dialog closes;
                // its own outcome is not checked, and true is returned.
                updater.ShowDialog();

                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + "\n\n" + ex.InnerException, "FileUpdate");
                return false;
            }
            finally
            {
                if (stream != null) stream.Close();
                if (webClient != null) webClient.Dispose();
            }
        }
        /// <summary>
        /// 로컬 날짜를 읽어들입니다
        /// </summary>
        /// <param name="strExeDate">실행파일날짜</param>
        /// <param name="strFileDate">첨부파일중 최신파일날짜</param>
        /// <returns></returns>
        private bool GetLocalDate(ref string strExeDate, ref string strFileDate)
        {
            try
            {
                string LocalFilePath = CurrentDirectory + "UpdateNewCheck.xml";

                // No local stamp file means both dates are empty, which IsUpdate treats as out of
                // date.
                if (!File.Exists(LocalFilePath))
                {
                    strExeDate = string.Empty;
                    strFileDate = string.Empty;
                    return true;
                }

                string[] strLines = File.ReadAllText(LocalFilePath).Split(FILESPLIT);

                // The executable date is the installed file's last write time formatted as
                // "yyyyMMddhhmmss", not the first field of the stamp file; it stays empty if that
                // file is missing.
                if (File.Exists(CurrentDirectory + ExeName)) strExeDate = File.GetLastWriteTime(CurrentDirectory + ExeName).ToString("yyyyMMddhhmmss");
                // A stamp file without '/' has only one field, so this index throws and the catch
                // reports it, leaving strFileDate unchanged.
                strFileDate = strLines[1];

                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "GetLocalDate");
                return false;
            }
            finally
            {
            }
        }
        /// <summary>
        /// 로컬 날짜를 갱신
        /// </summary>
        /// <param name="strExeDate">실행파일날짜</param>
        /// <param name="strFileDate">첨부파일중 최신파일날짜</param>
        /// <returns></returns>
        private bool SetLocalDate(string strExeDate, string strFileDate)
        {
            try
            {
                string LocalFilePath = CurrentDirectory + "UpdateNewCheck.xml";

                // Writes the same two-field "exeDate/fileDate" format that GetServerDate reads
                // from the server.
                File.WriteAllText(LocalFilePath, strExeDate + FILESPLIT + strFileDate);

                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "SetLocalDate");
                return false;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Server 날짜를 읽어들입니다
        /// </summary>
        /// <param name="strExeDate">실행파일날짜</param>
        /// <param name="strFileDate">첨부파일중 최신파일날짜</param>
        /// <returns></returns>
        private bool GetServerDate(ref string strExeDate, ref string strFileDate)
        {
            WebClient webClient = null;
            Stream stream = null;
            string serverFile = string.Empty;
            try
            {
                serverFile = Url + SERVERPATH + "UpdateNewCheck.xml";

                webClient = new WebClient();
                stream = webClient.OpenRead(serverFile);
                StreamReader sr = new StreamReader(stream);

                // The whole server file is read and split on '/'; fewer than two fields is an
                // error, and any fields after the second are ignored.
                string[] strLines = sr.ReadToEnd().Split(FILESPLIT);

                if (strLines.Length < 2)
                {
                    MessageBox.Show(Util.GetString("Msg_SvrDateErr"), "GetServerDate");
                    return false;
                }

                strExeDate = strLines[0];
                strFileDate = strLines[1];

                return true;
            }
            catch (WebException ex)
            {
                // Network failures show the full server path in the message; every failure returns
                // false, which IsUpdate treats as "skip the update".
                MessageBox.Show(ex.Message + "\n(" + serverFile + ")", "GetServerDate");
                return false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "GetServerDate");
                return false;
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                    stream = null;
                }

                if (webClient != null)
                {
                    webClient.Dispose();
                    webClient = null;
                }
            }
        }                

        private bool AccessElevate()
        {
            // Checks whether the current Windows user is running in the Administrator role; if
            // not, an elevated copy is started and this form closed.
            WindowsPrincipal objWindowsPrincipal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
            bool blnElevated = objWindowsPrincipal.IsInRole(WindowsBuiltInRole.Administrator);
            if (!blnElevated)
            {
                RunElevated(Application.ExecutablePath);
                Close();
                return false;
            }
            else
                return true;
        }
       
        private void RunElevated(string fileName)
        {
            ProcessStartInfo processInfo = new ProcessStartInfo();
            // The "runas" verb asks Windows for elevation. /ADMIN, /REDOWN and /TEMP are forwarded
            // so the new process resumes in the same mode.
            processInfo.Verb = "runas";
            processInfo.FileName = fileName;
            processInfo.Arguments = @" /ADMIN" + (Util.IsRwDownload ? " /REDOWN" : "") + (IsTemp ? " /TEMP" : "");
            try
            {
                // Refusing the elevation prompt raises Win32Exception, which is ignored;
                // AccessElevate still returns false, so this instance stops anyway.
                Process.Start(processInfo);
            }
            catch (System.ComponentModel.Win32Exception)
            {
                //Do nothing. Probably the user canceled the UAC window
            }
            catch (Exception)
            {
            }
        }
        #endregion 
    
        #region 기      능 : 설정 파일 Read
        /// <summary>
        /// 받은 데이터를 array 로 return
        /// </summary>
        /// <returns></returns>
        public static string[] GetConfigData()
        {
            string FilePath = CurrentDirectory + "SylaTra.ini";
            
            if (File.Exists(FilePath))
            {
                string[] data = File.ReadAllText(FilePath).Split(CONFIGSPLIT);
                if (data.Length > 0)
                {
                    return data;
                }
            }

            return null;
        }
        #endregion

        #region 기      능 : 설정 파일 Write
        /// <summary>
        /// 입력된 Url을 설정 파일에 저장
        /// </summary>
        public static void SetConfigData(string strUrl)
        {
            string FilePath = CurrentDirectory + "SylaTra.ini";
            string[] data;
            if (File.Exists(FilePath))
            {
                data = File.ReadAllText(FilePath).Split(CONFIGSPLIT);
                if (data.Length > 0)
                {
                    // Only field 0 is replaced; any further fields are written back unchanged.
                    data[(int)ConfigInfo.Url] = strUrl;
                }
                File.WriteAllText(FilePath, string.Join(CONFIGSPLIT.ToString(), data));
            }
            else
            {
                // A new file gets the address followed by one separator, matching the layout that
                // GetConfigData reads.
                File.WriteAllText(FilePath, strUrl + CONFIGSPLIT);
            }
        }
        #endregion

        private void chkUnInstall_CheckedChanged(object sender, EventArgs e)
        {
            // Re-downloading is pointless when removing the program, so the option is cleared and
            // locked while uninstall is checked.
            if (chkUnInstall.Checked == true)
            {
                chkReDownload.Checked = false;
                chkReDownload.Enabled = false;
            }
            else
            {
                chkReDownload.Enabled = true;
            }
        }

        #region 기      능 : static field
        /// <summary>
        /// Set by /CONFIG or by a run from a Temp folder; it makes the constructor show the setup
        /// panel.
        /// </summary>
        public static bool IsConfig = false;
        /// <summary>
        /// Set by /UNINSTALL; it keeps GetDefaultSetting from enabling the update step and makes
        /// the constructor close the form.
        /// </summary>
        public static bool IsUnInstall = false;        
        /// <summary>
        /// When true, LoadUpdate returns before contacting the server.
        /// </summary>
        public static bool IsDebugMode = false;
        /// <summary>
        /// Either the raw "/SSO:..." argument or the string built from LoginInfo.inf; empty means
        /// no SSO data is passed to the viewer.
        /// </summary>
        public static string SSOInfo = "";
        /// <summary>
        /// The language index is used in the resource set name, the deflan query value, the
        /// ConnInfo registry value and the Browser.Language registry value.
        /// </summary>
        public static int Language = 0;
        public static bool IsUninstalling = false;        
        #endregion
        #region Message를 위한 Resource 객체
        /// <summary>
        /// Created by MainInit from the resource set that matches Language.
        /// </summary>
        public static ResourceManager ResMessage = null;
        #endregion
        #region 기      능 : Configuration 정보 Enum 
        /// <summary>
        /// Positions of fields in the ini file; Url is field 0.
        /// </summary>
        public enum ConfigInfo
        {
            Url
        }
        #endregion
    }
}
