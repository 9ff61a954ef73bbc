using Gtk;
using VELDANIA.Terminal.Communicator;

namespace VELDANIA.Terminal.UI
{
	/// <summary>
	/// Opened when the device asks for a file: sends the chosen file to it.
	/// </summary>
	public class UploadFile : TransferDialog
	{
		private UploadBinaryStream _UploadStream;

		public UploadFile(UploadBinaryStream stream)
			: base(stream, "Upload to device", "The device asks for a file. Send this file:", FileChooserAction.Open)
		{
			this._UploadStream = stream;
		}

		protected override void SetStreamFilename(string filename)
		{
			this._UploadStream.Filename = filename;
		}
	}
}
