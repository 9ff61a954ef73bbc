using System;
using Gtk;
using VELDANIA.Terminal.Communicator;

namespace VELDANIA.Terminal.UI
{
	/// <summary>
	/// Body shared by DownloadFile and UploadFile: the file to use, Start, a progress bar, the
	/// outcome and Cancel. The caller runs the dialog again while Transferring, so it cannot be
	/// dismissed mid-transfer; Cancel aborts the stream instead.
	/// </summary>
	public abstract class TransferDialog : Gtk.Dialog
	{
		private BinaryStream _Stream;
		private FileChooserAction _ChooserAction;

		/// <summary>
		/// Set from Start until the stream's Stopped, which comes from the port's or a timer's
		/// thread.
		/// </summary>
		private volatile bool _Transferring;
		/// <summary>
		/// Set once Start was pressed or the transfer was refused; GTK thread only.
		/// </summary>
		private bool _Started;
		/// <summary>
		/// Set when the dialog is destroyed, so stream events queued before that touch no widget.
		/// </summary>
		private bool _Destroyed;

		private Entry entryFilename;
		private Button buttonBrowse;
		private ProgressBar progressBar;
		private Label labelStatus;
		private Button buttonStart;
		private Button buttonCancel;

		public bool Transferring
		{
			get { return _Transferring; }
		}

		protected TransferDialog(BinaryStream stream, string title, string prompt, FileChooserAction chooserAction)
		{
			this._Stream = stream;
			this._ChooserAction = chooserAction;
			this.Build(title, prompt);

			this._Stream.Event += new BinaryStreamEventHandler(_Stream_Event);
			this._Stream.Stopped += new EventHandler(_Stream_Stopped);
		}

		/// <summary>
		/// Hands the chosen file to the stream (its Filename).
		/// </summary>
		protected abstract void SetStreamFilename(string filename);

		#region Stream events

		/// <summary>
		/// Runs on the port's or a timer's thread: widgets are changed only on the GTK thread.
		/// </summary>
		private void _Stream_Event(object sender, BinaryStreamEventArgs e)
		{
			_InvokeOnWidgets(delegate
			{
				switch (e.EventType)
				{
				case BinaryStreamEventType.Progress:
					progressBar.Fraction = e.TotalBytes > 0 ? (double)e.CompletedBytes / e.TotalBytes : 0;
					progressBar.Text = String.Format("{0} of {1} bytes", e.CompletedBytes, e.TotalBytes);
					break;
				case BinaryStreamEventType.Start:
				case BinaryStreamEventType.Resume:
					labelStatus.Text = "Transferring...";
					break;
				case BinaryStreamEventType.Pause:
					labelStatus.Text = "Paused by the device";
					break;
				case BinaryStreamEventType.Success:
					labelStatus.Text = "Completed successfully";
					break;
				case BinaryStreamEventType.Error:
					labelStatus.Text = "Transfer failed";
					break;
				case BinaryStreamEventType.Timeout:
					labelStatus.Text = "Timeout: the device did not answer";
					break;
				case BinaryStreamEventType.Abort:
					labelStatus.Text = "Cancelled";
					break;
				}
			});
		}

		private void _Stream_Stopped(object sender, EventArgs e)
		{
			_Transferring = false;
			_InvokeOnWidgets(delegate
			{
				buttonCancel.Label = "gtk-close";
			});
		}

		private void _InvokeOnWidgets(System.Action action)
		{
			Gtk.Application.Invoke(delegate
			{
				if (!_Destroyed)
					action();
			});
		}

		#endregion

		#region Widget events

		private void OnEntryFilenameChanged(object sender, EventArgs e)
		{
			buttonStart.Sensitive = !_Started && entryFilename.Text.Trim() != String.Empty;
		}

		private void OnButtonBrowseClicked(object sender, EventArgs e)
		{
			FileChooserDialog chooser = new FileChooserDialog(
				"Choose file", this, _ChooserAction,
				"gtk-cancel", ResponseType.Cancel,
				_ChooserAction == FileChooserAction.Save ? "gtk-save" : "gtk-open", ResponseType.Accept);
			chooser.DoOverwriteConfirmation = true;
			if (entryFilename.Text != String.Empty)
				chooser.SetFilename(entryFilename.Text);

			if ((ResponseType)chooser.Run() == ResponseType.Accept)
				entryFilename.Text = chooser.Filename;
			chooser.Destroy();
		}

		private void OnButtonStartClicked(object sender, EventArgs e)
		{
			_Started = true;
			entryFilename.Sensitive = false;
			buttonBrowse.Sensitive = false;
			buttonStart.Sensitive = false;

			SetStreamFilename(entryFilename.Text.Trim());
			// Set before Start: the device may answer, and the stream stop, before Start returns.
			_Transferring = true;
			try
			{
				_Stream.Start();
			}
			catch (Exception ex)
			{
				// The file could not be opened: the transfer ends as on Cancel, then the reason is
				// shown after the Cancelled outcome.
				_Stream.Abort();
				_InvokeOnWidgets(delegate
				{
					labelStatus.Text = "Error: " + ex.Message;
				});
			}
		}

		private void OnButtonCancelClicked(object sender, EventArgs e)
		{
			if (_Transferring)
				_Stream.Abort();
			else
				this.Respond(ResponseType.Close);
		}

		/// <summary>
		/// Closing before Start refuses the transfer: aborting tells the device and frees the
		/// port for the next stream.
		/// </summary>
		protected override void OnResponse(ResponseType response_id)
		{
			if (!_Started)
			{
				_Started = true;
				_Stream.Abort();
			}
			base.OnResponse(response_id);
		}

		protected override void OnDestroyed()
		{
			_Destroyed = true;
			_Stream.Event -= new BinaryStreamEventHandler(_Stream_Event);
			_Stream.Stopped -= new EventHandler(_Stream_Stopped);
			base.OnDestroyed();
		}

		#endregion

		protected virtual void Build(string title, string prompt)
		{
			this.Title = title;
			this.Icon = Gdk.Pixbuf.LoadFromResource("VELDANIA.Terminal.UI.VELDANIA.ico");
			this.WindowPosition = Gtk.WindowPosition.CenterOnParent;
			this.DefaultWidth = 460;

			Gtk.VBox dialogBox = this.VBox;
			dialogBox.BorderWidth = 6;
			dialogBox.Spacing = 6;

			Label labelPrompt = new Label(prompt);
			labelPrompt.Xalign = 0f;
			dialogBox.PackStart(labelPrompt, false, false, 0);

			HBox fileBox = new HBox(false, 6);
			entryFilename = new Entry();
			entryFilename.Changed += new EventHandler(OnEntryFilenameChanged);
			fileBox.PackStart(entryFilename, true, true, 0);
			buttonBrowse = new Button("_Browse...");
			buttonBrowse.Clicked += new EventHandler(OnButtonBrowseClicked);
			fileBox.PackStart(buttonBrowse, false, false, 0);
			dialogBox.PackStart(fileBox, false, false, 0);

			progressBar = new ProgressBar();
			progressBar.Text = " ";
			dialogBox.PackStart(progressBar, false, false, 0);

			labelStatus = new Label("Choose the file, then press Start.");
			labelStatus.Xalign = 0f;
			dialogBox.PackStart(labelStatus, false, false, 0);

			// Not response buttons: Start keeps the dialog open and Cancel aborts a running
			// transfer, closing only when none runs.
			buttonStart = new Button("_Start");
			buttonStart.Sensitive = false;
			buttonStart.Clicked += new EventHandler(OnButtonStartClicked);
			this.ActionArea.PackStart(buttonStart, false, false, 0);
			buttonCancel = new Button("gtk-cancel");
			buttonCancel.UseStock = true;
			buttonCancel.Clicked += new EventHandler(OnButtonCancelClicked);
			this.ActionArea.PackStart(buttonCancel, false, false, 0);

			this.ShowAll();
		}
	}
}
