using System;
using System.Net;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Drawing;


namespace Minenor.Common.Browser
{
    /// <summary>
    /// Form for Updating
    /// </summary>
    public class FrmUpdater : Form
    {
        /// <summary>
        /// These tokens are matched against the upper-cased "path" attribute, so they must stay
        /// upper case.
        /// </summary>
        private const string Folder_Setup = "%MAINDIR%";
        private const string Folder_System32 = "%SYS%";
        private const string Folder_System64 = "%SYS64%";
        private const string Folder_Window = "%WIN%";

        private System.Windows.Forms.ProgressBar progBar;
        private System.Windows.Forms.ProgressBar progBarT;
        private System.Windows.Forms.Label lblCount;

        #region Properties
        [System.ComponentModel.DefaultValue("Common/FileDownload")]
        public string ServerFileRoot { get; set; }
        public string LocalFileRoot { get; set; }
        public XmlNode Files { get; set; }
        public int WorkIdx { get; set; }
        public int FileCount { get; set; }
        #endregion

        #region Constructor
        private WebClient m_WebClient = null;

        /// <summary>
        /// Form for Updating
        /// </summary>
        public FrmUpdater(XmlNode files, string strServerFileRoot, string strLocalFileRoot)
        {
            InitializeComponent();

            this.Text = "Updater";
            this.StartPosition = FormStartPosition.CenterParent;
            this.FormClosing += new FormClosingEventHandler(FrmUpdater_FormClosing);
            this.Load += new EventHandler(FrmUpdater_Load);

            if (m_WebClient == null) m_WebClient = new WebClient();
            m_WebClient.DownloadFileCompleted += new AsyncCompletedEventHandler(m_WebClient_DownloadFileCompleted);
            m_WebClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(m_WebClient_DownloadProgressChanged);

            Files = files;
            FileCount = Files.ChildNodes.Count;
            // With no child nodes the label reads "1 / 0" and the Load handler closes the form at
            // once.
            progBarT.Maximum = FileCount;
            lblCount.Text = "1 / " + FileCount.ToString();

            this.ServerFileRoot = strServerFileRoot;
            this.LocalFileRoot = strLocalFileRoot;
        }
    
        // File Info Index    
        private enum FileInfo
        {
            /// <summary>
            /// Positions in the string array built by MakeFileInfo; the array initializer must keep
            /// this order.
            /// </summary>
            ServerPath = 0,
            LocalPath = 1,
            Register = 2,
            WorkIdx = 3,
            Date = 4,
            IsDownload = 5,
            type = 6, // File Type
            size = 7, // File Size
        }
        #endregion


        #region Event
        private void FrmUpdater_Load(object sender, System.EventArgs e)
        {
            // Starts the chain: each completion calls UpDateFile again, so files are processed one
            // at a time in node order.
            UpDateFile();
        }

        private void FrmUpdater_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (m_WebClient != null)
            {
                // Cancelling raises the completed event with Cancelled set, which stops the chain
                // instead of starting the next file.
                m_WebClient.CancelAsync();
                m_WebClient.Dispose();
                m_WebClient = null;
            }
            this.progBar.Value = 0;
            this.progBarT.Value = 0;
        }
        #endregion


        #region FileUpdate Process
        /// <summary>
        /// Update
        /// </summary>
        public void UpDateFile()
        {
            if (this.WorkIdx >= this.Files.ChildNodes.Count)
            {
                this.Close();
                return;
            }

            XmlNode file = this.Files.ChildNodes[this.WorkIdx];
            string[] arrFileInfo = null;
            if (MakeFileInfo(file, this.WorkIdx, out arrFileInfo))
            {
                DownloadFile(arrFileInfo);
            }
            else
            {
                // A synthetic success moves on to the next file without downloading. arrFileInfo
                // is null when MakeFileInfo failed, and set when the local copy is current, so
                // registration and .reg merging still run for it.
                AsyncCompletedEventArgs args = new AsyncCompletedEventArgs(null, false, arrFileInfo);
                m_WebClient_DownloadFileCompleted(null, args);
            }
        }

        /// <summary>
        /// Make File Information
        /// </summary>
        private bool MakeFileInfo(XmlNode file, int WorkIdx, out string[] arrFileInfo)
        {
            bool ret = true;
            arrFileInfo = null;
            try
            {
                // The name is appended as is, so ServerFileRoot needs a trailing separator and
                // must form an absolute URI for DownloadFileAsync.
                string strServerPath = this.ServerFileRoot + file.Attributes["name"].Value;
                string strLocalpath = string.Empty;
                bool blnSystemDirectory = false;
                string strSystemPath;
                string strServerSize;
                string strServerDate;

                // Directory
                switch (file.Attributes["path"].Value.ToUpper())
                {
                    case Folder_Setup:
                        strLocalpath = this.LocalFileRoot + file.Attributes["sdir"].Value;
                        break;
                    case Folder_System32:
                        blnSystemDirectory = true;
                        strLocalpath = Environment.GetFolderPath(Environment.SpecialFolder.System) + "\\" + file.Attributes["sdir"].Value;
                        break;
                    case Folder_System64:
                        blnSystemDirectory = true;
                        strSystemPath = Util.System64Folder;
                        // An empty result means a 32-bit system. Returning false with a null array
                        // skips the file entirely.
                        if (strSystemPath == string.Empty) // 32 Bit: nothing to download or register
                        {
                            return false;
                        }
                        else // 64 Bit
                        {
                            strLocalpath = strSystemPath + "\\" + file.Attributes["sdir"].Value;
                        }                        
                        break;
                    case Folder_Window:
                        strLocalpath = Environment.GetEnvironmentVariable("windir") + "\\" + file.Attributes["sdir"].Value;
                        break;
                    default:
                        // Unknown path tokens ignore "sdir" and always use the Controls subfolder.
                        strLocalpath = this.LocalFileRoot + "Controls\\";
                        break;
                }

                // Directory Create
                if (ret && !Directory.Exists(strLocalpath))
                    Directory.CreateDirectory(strLocalpath);

                string strLocalDir = strLocalpath;
                strLocalpath = strLocalpath + file.Attributes["name"].Value;
                // Rejects names such as "..\x.dll" that would resolve outside the target folder.
                if (!IsInsideFolder(strLocalDir, strLocalpath))
                    throw new InvalidOperationException("Invalid file name: " + file.Attributes["name"].Value);

                // Check Exist
                strServerSize = file.Attributes["size"].Value;
                strServerDate = file.Attributes["date"].Value;
                if (ret && File.Exists(strLocalpath))
                {
                    System.IO.FileInfo fi = new System.IO.FileInfo(strLocalpath);
                    string d = fi.LastWriteTime.ToString("yyyy-MM-dd hh:mm:ss");
                    // The date is compared as text, so the server "date" attribute must use this
                    // exact format, including the 12-hour "hh". Existing files in system folders
                    // are never downloaded again.
                    if (!blnSystemDirectory && (Util.IsRwDownload || d != strServerDate || fi.Length.ToString() != strServerSize))
                    {
                        ret = true;
                    }
                    else
                    {
                        ret = false;
                    }
                }
                string strRegister = file.Attributes["register"].Value;
                string strFileType = file.Attributes["type"].Value;

                // The order must match the FileInfo enum indexes.
                arrFileInfo = new string[]{strServerPath,
                                           strLocalpath,
                                           strRegister,
                                           WorkIdx.ToString(),
                                           strServerDate,
                                           ret ? "1" : "0",
                                           strFileType,
                                           strServerSize};
                return ret;
            }
            catch (Exception ex)
            {
                // A missing attribute throws here. The file is then skipped with a null array.
                MessageBox.Show(ex.Message, "MakeFileInfo");
                return false;
            }
        }

        /// <summary>
        /// Checks that a path resolves to a location within the given folder
        /// </summary>
        private static bool IsInsideFolder(string folder, string path)
        {
            // An empty folder means the current directory, with a separator added so the prefix
            // test cannot match a sibling such as "dir2".
            string baseFull = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            if (string.IsNullOrEmpty(folder) && !baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
                baseFull += Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(path);
            return full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// File Download
        /// </summary>
        public void DownloadFile(string[] arrFileInfo)
        {
            m_WebClient.DownloadFileAsync(new Uri(arrFileInfo[(int)FileInfo.ServerPath], UriKind.Absolute), arrFileInfo[(int)FileInfo.LocalPath], arrFileInfo);
        }

        /// <summary>
        /// File Download Event Handler
        /// </summary>
        private void m_WebClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // ProgressPercentage runs from 0 to 100, which matches the bar's default Maximum.
            this.progBar.Value = e.ProgressPercentage;
        }

        /// <summary>
        /// File Download Completed Event Handler
        /// </summary>
        private void m_WebClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            string[] arrFileInfo = e.UserState as string[];
            if (e.Cancelled) return;
            // A null UserState comes only from the synthetic completion after a failed
            // MakeFileInfo; it falls back to the current index.
            int WorkIdx = arrFileInfo == null ? this.WorkIdx : int.Parse(arrFileInfo[(int)FileInfo.WorkIdx]);

            // Error
            if (e.Error != null)
            {
                // Lock File
                bool isLockFile = false;
                // An UnauthorizedAccessException usually means the target file is in use or
                // protected, so the lock message is added.
                switch (e.Error.InnerException == null ? string.Empty : e.Error.InnerException.GetType().Name)
                {
                    case "UnauthorizedAccessException":
                        isLockFile = true;
                        break;
                    default:
                        break;
                }

                string strMsg = (isLockFile ? Util.GetString("Msg_Lock") : string.Empty) + "\n\n" +
                                e.Error.Message + "\n(" +
                                this.Files.ChildNodes[WorkIdx].Attributes["name"].Value + ")\n\n" +
                                (e.Error.InnerException == null ? "" : e.Error.InnerException.Message);
                MessageBox.Show(strMsg, "DownloadFileCompleted");
            }

            // Last
            if (this.FileCount <= WorkIdx)
            {
                this.Close();
                return;
            }

            // Post Process
            if (arrFileInfo != null && e.Error == null) AfterFileCompleted(arrFileInfo);

            // Next Work
            this.WorkIdx++;
            // After the increment, WorkIdx counts the finished files. With 3 files, finishing the
            // first gives WorkIdx 1, the label "2 / 3" and the bar 1 of 3.
            this.lblCount.Text = (this.WorkIdx + 1) + " / " +this.FileCount.ToString();
            this.progBarT.Value = this.WorkIdx;

            // Again
            UpDateFile();
        }

        /// <summary>
        /// Post Process. Date, Register
        /// </summary>
        private void AfterFileCompleted(string[] arrFileInfo)
        {
            try
            {
                DateTime dtServer = DateTime.Parse(arrFileInfo[(int)FileInfo.Date]);
                string strLocalPath = arrFileInfo[(int)FileInfo.LocalPath];
                // The extension is taken as the last three characters, so "setup.reg" gives "REG".
                string strExtension = (strLocalPath.Length < 3) ? string.Empty : strLocalPath.Substring(strLocalPath.Length - 3);
                strExtension = strExtension.ToUpper();

                // Modify Date
                if (arrFileInfo[(int)FileInfo.IsDownload] == "1")
                {
                    // Stamping the server time makes the next run's date comparison match, so the
                    // file is not downloaded again.
                    File.SetLastWriteTime(strLocalPath, dtServer);
                }
                // DLL Register
                if (arrFileInfo[(int)FileInfo.Register] == "1")
                {
                    Util.RegDll(strLocalPath);
                }
                // Registry Merge
                if (strExtension == "REG")
                {
                    Util.RegEdit(strLocalPath);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "AfterFileCompleted");
            }
        }

        #endregion


        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmUpdater));
            this.progBar = new System.Windows.Forms.ProgressBar();
            this.progBarT = new System.Windows.Forms.ProgressBar();
            this.lblCount = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // progBar
            // 
            this.progBar.Location = new System.Drawing.Point(12, 12);
            this.progBar.Name = "progBar";
            this.progBar.Size = new System.Drawing.Size(354, 15);
            this.progBar.TabIndex = 0;
            // 
            // progBarT
            // 
            this.progBarT.Location = new System.Drawing.Point(12, 35);
            this.progBarT.Name = "progBarT";
            this.progBarT.Size = new System.Drawing.Size(354, 15);
            this.progBarT.TabIndex = 1;
            // 
            // lblCount
            // 
            this.lblCount.AutoSize = true;
            this.lblCount.Location = new System.Drawing.Point(175, 59);
            this.lblCount.Name = "lblCount";
            this.lblCount.Size = new System.Drawing.Size(30, 13);
            this.lblCount.TabIndex = 2;
            this.lblCount.Text = "0 / 0";
            // 
            // FrmUpdater
            // 
            this.ClientSize = new System.Drawing.Size(378, 75);
            this.Controls.Add(this.lblCount);
            this.Controls.Add(this.progBarT);
            this.Controls.Add(this.progBar);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmUpdater";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
