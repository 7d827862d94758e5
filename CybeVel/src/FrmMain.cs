/*
 * Shows web pages in a browser control that fills the form below a one-line address bar. Main
 * stores the first command-line argument as the start address, and the Load handler copies it into
 * the bar and navigates there. Each page title becomes the form caption: "[MAIN]" hides the bar
 * and maximizes, "[LOGIN]" shows it again. Enter in the bar navigates to its text, and new-window
 * requests go to FrmDlg.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace CybeVel
{
	public class FrmMain : System.Windows.Forms.Form
	{
		private string _weburl;
		private AxSHDocVw.AxWebBrowser minenorBrowser;
		private System.Windows.Forms.Panel paURL;
		private System.Windows.Forms.TextBox txtURL;
		public string weburl
		{
			get	{	return _weburl;	}
			set	{	_weburl=value;	}
		}
		private System.ComponentModel.Container components = null;

		FrmDlg _frm= new FrmDlg();

		public FrmMain()
		{
			//
			// Windows Form 디자이너 지원에 필요합니다.
			//
			InitializeComponent();
		}

		/// <summary>
		/// 사용중인 모든 리소스를 정리합니다.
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

		#region Windows Form 디자이너에서 생성한 코드
		/// <summary>
		/// 디자이너 지원에 필요한 메서드입니다.
		/// 이 메서드의 내용을 코드 편집기로 수정하지 마십시오.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FrmMain));
			this.minenorBrowser = new AxSHDocVw.AxWebBrowser();
			this.paURL = new System.Windows.Forms.Panel();
			this.txtURL = new System.Windows.Forms.TextBox();
			((System.ComponentModel.ISupportInitialize)(this.minenorBrowser)).BeginInit();
			this.paURL.SuspendLayout();
			this.SuspendLayout();
			// 
			// minenorBrowser
			// 
			this.minenorBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
			this.minenorBrowser.Enabled = true;
			this.minenorBrowser.Location = new System.Drawing.Point(0, 20);
			this.minenorBrowser.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("minenorBrowser.OcxState")));
			this.minenorBrowser.Size = new System.Drawing.Size(1000, 674);
			this.minenorBrowser.TabIndex = 0;
			this.minenorBrowser.NewWindow3 += new AxSHDocVw.DWebBrowserEvents2_NewWindow3EventHandler(this.minenorBrowser_NewWindow3);
			this.minenorBrowser.TitleChange += new AxSHDocVw.DWebBrowserEvents2_TitleChangeEventHandler(this.minenorBrowser_TitleChange);
			this.minenorBrowser.NewWindow2 += new AxSHDocVw.DWebBrowserEvents2_NewWindow2EventHandler(this.minenorBrowser_NewWindow2);
			// 
			// paURL
			// 
			this.paURL.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.paURL.Controls.Add(this.txtURL);
			this.paURL.Dock = System.Windows.Forms.DockStyle.Top;
			this.paURL.Location = new System.Drawing.Point(0, 0);
			this.paURL.Name = "paURL";
			this.paURL.Size = new System.Drawing.Size(1000, 20);
			this.paURL.TabIndex = 1;
			// 
			// txtURL
			// 
			this.txtURL.Dock = System.Windows.Forms.DockStyle.Top;
			this.txtURL.Location = new System.Drawing.Point(0, 0);
			this.txtURL.Name = "txtURL";
			this.txtURL.Size = new System.Drawing.Size(998, 20);
			this.txtURL.TabIndex = 0;
			this.txtURL.Text = "";
			this.txtURL.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtURL_KeyPress);
			// 
			// FrmMain
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(1000, 694);
			this.Controls.Add(this.minenorBrowser);
			this.Controls.Add(this.paURL);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "FrmMain";
			this.Text = "JalmeTroG&I";
			this.Load += new System.EventHandler(this.FrmMain_Load);
			((System.ComponentModel.ISupportInitialize)(this.minenorBrowser)).EndInit();
			this.paURL.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// 해당 응용 프로그램의 주 진입점입니다.
		/// </summary>
		[STAThread]
		static void Main(string[] args) 
		{
			FrmMain frmMain = new FrmMain();
			// With no argument _weburl stays null, and Load passes that null on to the bar and
			// Navigate2.
			if (args.Length > 0) frmMain.weburl = args[0];			
			Application.Run(frmMain);
		}

		private void FrmMain_Load(object sender, System.EventArgs e)
		{
			txtURL.Text = _weburl;
      object oURL = _weburl;
      object oMissing = "";
      object oZero = 0;
      minenorBrowser.Navigate2(ref oURL, ref oZero, ref oZero, ref oMissing, ref oMissing);
		}

		private void minenorBrowser_TitleChange(object sender, AxSHDocVw.DWebBrowserEvents2_TitleChangeEvent e)
		{
			this.Text = e.text;
			// The markers are tested independently, so a title with both leaves the bar visible
			// but the window still maximized.
			if(e.text.LastIndexOf("[MAIN]") >= 0)
			{
				paURL.Visible = false;
				this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			}
			if(e.text.LastIndexOf("[LOGIN]") >= 0)
				paURL.Visible = true;
		}

		private void txtURL_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if(e.KeyChar == '\r')
			{
				if(txtURL.Text.ToLower().LastIndexOf("http://") < 0 && txtURL.Text.ToLower().LastIndexOf("https://") < 0)
					txtURL.Text = "http://" + txtURL.Text;
	      object oURL = txtURL.Text;
	      object oMissing = "";
	      object oZero = 0;
	      minenorBrowser.Navigate2(ref oURL, ref oZero, ref oZero, ref oMissing, ref oMissing);				
			}
		}

		private void UpdateIni(string URL)
		{
			char div = (char)59;
			string sPath = System.IO.Path.GetDirectoryName (Application.ExecutablePath)+ "\\MinenorBrowser.ini";
			System.IO.StreamWriter sw = new System.IO.StreamWriter(sPath);
			sw.WriteLine(URL + div);
			sw.Close();

		}

		private void minenorBrowser_NewWindow2(object sender, AxSHDocVw.DWebBrowserEvents2_NewWindow2Event e)
		{
      e.ppDisp = _frm.webDlg.Application;
		}

		private void minenorBrowser_NewWindow3(object sender, AxSHDocVw.DWebBrowserEvents2_NewWindow3Event e)
		{
			// The previous dialog is disposed and replaced, and ShowDialog blocks this form until
			// the new one closes.
			_frm.Dispose();
			_frm = new FrmDlg();
			_frm.URL = e.bstrUrl;
      _frm.ShowDialog();
		}
	}
}
