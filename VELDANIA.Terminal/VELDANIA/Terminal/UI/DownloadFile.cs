using Gtk;
using VELDANIA.Terminal.Communicator;

namespace VELDANIA.Terminal.UI
{
	/// <summary>
	/// Opened when the device starts sending: saves what it sends to the chosen file.
	/// </summary>
	public class DownloadFile : TransferDialog
	{
		private DownloadBinaryStream _DownloadStream;

		public DownloadFile(DownloadBinaryStream stream)
			: base(stream, "Download from device", "The device wants to send a file. Save it to:", FileChooserAction.Save)
		{
			this._DownloadStream = stream;
		}

		protected override void SetStreamFilename(string filename)
		{
			this._DownloadStream.Filename = filename;
		}
	}
}
