using System;
using System.Threading;
using System.Windows.Forms;
using Dravotro.Common;
using PrinoRia.ProjectPackage.ToolWindows;

namespace PrinoRia.ProjectPackage.ProgressWindow
{
	internal partial class FormProgress : Form
	{
		/// <summary>
		/// Static, so CloseForm always joins the thread of the most recent RunInThread call.
		/// </summary>
		private static Thread _thread = null;
		private WindowWrapper _wrapper;

		#region Singleton pattern to create
		private FormProgress(WindowWrapper wrapper)
		{
			InitializeComponent();
			_wrapper = wrapper;

			// init gui format
			UpdateTheme();

			// center on parent window
			if (_wrapper != null)
			{
				this.Location = _wrapper.SetFormToCenterOfWindow(this, -120);
			}
		}
		#endregion

		#region GUI EvenHandler
		private void bntClose_Click(object sender, EventArgs e)
		{
			CloseForm();
		}

		private void UpdateTheme()
		{
			ThemeColorizer.Form(this);
			ThemeColorizer.Button(btnClose);
		}

		public void UpdateGui(string caption, string text, int progress)
		{
			if (this.InvokeRequired)
			{
				// This will block until the GUI is updated -> syncronized 
				this.Invoke(new Action(() => UpdateGui(caption, text, progress)));
				return;
			}

			// Only updates GUI when value is really changed...
			if (lblText.Text != text)
				lblText.Text = text;

			if (lblCaption.Text != caption)
				lblCaption.Text = caption;

			// ProgressBar throws outside Minimum..Maximum. Those are left at their defaults, so
			// progress must be in 0..100.
			if (pbProgress.Value != progress)
				pbProgress.Value = progress;

			// Make sure the window ist always on top, otherwise the main Xilinx window would steal the focus!
			BringToFront();
		}

		public void CloseForm()
		{

			try
			{
				// Closing the form on its own thread ends Application.Run, which lets the thread
				// finish. Exceptions from closing are ignored.
				this.Invoke(new Action(() => { Close(); })); // close this window
				if (_thread.Join(100) == false) // .. and wait for it to finish 
				{
					_thread.Abort();            //.. or just kill it if nessessary
				}
			}
			catch
			{
			}
		}

		// To create a "modeless" dialog, we have to run a Form on a sepearted thread, this static method creates and 
		// returns the instance...
		public static FormProgress RunInThread(WindowWrapper wrapper)
		{
			// The form is constructed on the calling thread but only its message loop runs on the
			// new thread. UpdateGui and CloseForm marshal to that thread.
			FormProgress form = new FormProgress(wrapper);
			// Now, we need to start the form in it's own thread
			_thread = new Thread(() =>
			{
				// The STA/MTA apartment setting of the .NET thread can't guarantee that all the things
				// that need STA/MTA really use that and different components may disagree. You
				// can look at the apartment state of .NET threads with
				// Thread.CurrentThread.ApartmentState. There are several other components that could
				// block on the GUI thread, such as file I/O operations, so that may happen
				// regardless. In these cases your components will see that they are running on a
				// different apartment state than they need and throw the respective exception
				// giving details about what they are unhappy about.
				//
				// ---> so don't use the method from above to create and return our form...
				Application.Run(form);
			});
			// Set some optional properties
			_thread.SetApartmentState(ApartmentState.STA);
			// A foreground thread keeps the process alive until the form is closed.
			_thread.IsBackground = false;
			// Start the thread running the form
			_thread.Start();
			// Until the form's handle exists, UpdateGui and CloseForm would touch it from the calling thread while the new thread creates it (Mono's WinForms crashes on that).
			while (!form.IsHandleCreated && _thread.IsAlive) Thread.Sleep(1);
			return form;
		}
		#endregion
	}
}
