/*
 * Hosts a web browser control in a dialog with an address box and a reload button. The Load
 * handler reads _url, so the address must be assigned through URL beforehand. Reload copies the
 * box back into _url, but pressing Enter in the box navigates without updating _url. Page title
 * changes become the window caption.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace CybeVel
{
	/// <summary>
	/// Dialog for pop-up windows, with its own address bar and reload button; set URL before
	/// showing it.
	/// </summary>
	public class FrmDlg : System.Windows.Forms.Form
	{
		/// <summary>
		/// Internal so other forms in the assembly can hand this control's Application object to a
		/// browser that asks for a new window.
		/// </summary>
		internal AxSHDocVw.AxWebBrowser webDlg;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.TextBox txtPath;
    private System.Windows.Forms.Button btnF5;

		private string _url;
		private System.ComponentModel.Container components = null;

		public FrmDlg()
		{
			//
			// Windows Form 디자이너 지원에 필요합니다.
			//
			InitializeComponent();
		}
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
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FrmDlg));
      this.webDlg = new AxSHDocVw.AxWebBrowser();
      this.panel1 = new System.Windows.Forms.Panel();
      this.txtPath = new System.Windows.Forms.TextBox();
      this.btnF5 = new System.Windows.Forms.Button();
      ((System.ComponentModel.ISupportInitialize)(this.webDlg)).BeginInit();
      this.panel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // webDlg
      // 
      this.webDlg.Dock = System.Windows.Forms.DockStyle.Fill;
      this.webDlg.Enabled = true;
      this.webDlg.Location = new System.Drawing.Point(0, 20);
      this.webDlg.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("webDlg.OcxState")));
      this.webDlg.Size = new System.Drawing.Size(1040, 618);
      this.webDlg.TabIndex = 0;
      this.webDlg.TitleChange += new AxSHDocVw.DWebBrowserEvents2_TitleChangeEventHandler(this.webDlg_TitleChange);
      // 
      // panel1
      // 
      this.panel1.Controls.Add(this.btnF5);
      this.panel1.Controls.Add(this.txtPath);
      this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
      this.panel1.Location = new System.Drawing.Point(0, 0);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(1040, 20);
      this.panel1.TabIndex = 1;
      // 
      // txtPath
      // 
      this.txtPath.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.txtPath.Dock = System.Windows.Forms.DockStyle.Fill;
      this.txtPath.Location = new System.Drawing.Point(0, 0);
      this.txtPath.Name = "txtPath";
      this.txtPath.Size = new System.Drawing.Size(1040, 20);
      this.txtPath.TabIndex = 0;
      this.txtPath.Text = "";
      this.txtPath.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtPath_KeyPress);
      // 
      // btnF5
      // 
      this.btnF5.Dock = System.Windows.Forms.DockStyle.Right;
      this.btnF5.Location = new System.Drawing.Point(1016, 0);
      this.btnF5.Name = "btnF5";
      this.btnF5.Size = new System.Drawing.Size(24, 20);
      this.btnF5.TabIndex = 1;
      this.btnF5.Text = "↻";
      this.btnF5.Click += new System.EventHandler(this.btnF5_Click);
      // 
      // FrmDlg
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.ClientSize = new System.Drawing.Size(1040, 638);
      this.Controls.Add(this.webDlg);
      this.Controls.Add(this.panel1);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.Name = "FrmDlg";
      this.Text = "Loading...";
      this.Load += new System.EventHandler(this.FrmDlg_Load);
      ((System.ComponentModel.ISupportInitialize)(this.webDlg)).EndInit();
      this.panel1.ResumeLayout(false);
      this.ResumeLayout(false);

    }
		#endregion
		public string URL
		{
			get		{	return _url;	}
			set		{	_url=value;	}
		}

		private void webDlg_TitleChange(object sender, AxSHDocVw.DWebBrowserEvents2_TitleChangeEvent e)
		{
			this.Text = e.text;
		}

		private void FrmDlg_Load(object sender, System.EventArgs e)
		{
			// The address bar starts with the address given through URL, and the page loads from
			// it.
			txtPath.Text = _url;
      object oURL = _url;
      object oMissing = "";
      object oZero = 0;
      // Zero is passed for the flags and target-frame arguments, and empty strings for post data
      // and headers.
      webDlg.Navigate2(ref oURL, ref oZero, ref oZero, ref oMissing, ref oMissing);
		}

		private void btnF5_Click(object sender, System.EventArgs e)
		{
			// Reload navigates to whatever the box holds now, without adding a scheme.
			_url = txtPath.Text;
      object oURL = _url;
      object oMissing = "";
      object oZero = 0;
      webDlg.Navigate2(ref oURL, ref oZero, ref oZero, ref oMissing, ref oMissing);		}

		private void txtPath_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if(e.KeyChar == '\r')
			{
				if(txtPath.Text.ToLower().LastIndexOf("http://") < 0 && txtPath.Text.ToLower().LastIndexOf("https://") < 0)
					txtPath.Text = "http://" + txtPath.Text;
	      object oURL = txtPath.Text;
	      object oMissing = "";
	      object oZero = 0;
	      webDlg.Navigate2(ref oURL, ref oZero, ref oZero, ref oMissing, ref oMissing);				
			}
		}
	}
}
