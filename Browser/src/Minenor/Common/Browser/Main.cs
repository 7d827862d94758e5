using System;
using System.Windows.Forms;
using System.IO.Compression;
using System.Threading;
using SHDocVw;


namespace Minenor.Common.Browser
{
	using IWshRuntimeLibrary;
	using System.Runtime.CompilerServices;
	using mshtml;

	/// <summary>エントリポイント</summary>
	internal static class Program
	{
		/// <summary>Main</summary>
		/// <param name="args">Arguments</param>
		[STAThread()]
		private static void Main(string[] args)
		{
			try
			{
				bool _isElevated = false;
				bool _isTemp = false;

				MainForm.Args = args;
				MainForm.MainInit();
				// The flags must be parsed before the form is built, since the constructor takes
				// both.
				MainForm.ArgsInit(ref _isElevated, ref _isTemp);
				{
					MainForm _form = new MainForm(_isElevated, _isTemp);
					// A form that asks to close at once is never run or made the main form, yet
					// the uninstall step below still runs when IsUninstalling is set.
					if (_form.IsClose)
					{
						_form.Close();
						_form.Dispose();
						_form = null;
					}
					else
					{
						if (!MainForm.IsUninstalling)
						{
							MainForm.SMainForm = _form;
							Application.Run(_form);
						}
					}

					try
					{
						if (MainForm.IsUninstalling)
						{
							var _CurrentDirectory = MainForm.CurrentDirectory;
							var _ProductName = Util.RegProductName;
							if (_form != null) _form.Dispose();
							_form = null;
							// The pause gives the form's disposal a moment before the install
							// folder is removed; the folder and product name are read first
							// because they are not fetched again once the form is gone.
							Thread.Sleep(200);
							MainForm.Uninstall(_CurrentDirectory, _ProductName);
						}
					}
					catch (Exception _ex)
					{
						MessageBox.Show("Main\n\n" + _ex.Message, "IsUninstall");
					}
				}
			}
			catch (Exception _ex)
			{
				MessageBox.Show("Main\n\n" + _ex.Message, "Main");
			}
		}
	}

	public interface ViewInterface
	{
		void Show();
		string Url { get; set; }
	}
}
