using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace VELDANIA.Terminal.Communicator
{
	public class ConfigManager
	{
		public Configuration Values = new Configuration();

		/// <summary>
		/// The file sits in the VELDANIA folder under the user's application data folder.
		/// </summary>
		private string _VeldaniaConfigDir = "VELDANIA";
		private string _VeldaniaConfigFile = "VELDANIA.Terminal.cfg";
		private string _ConfigFile;
		private string _ConfigDir;

		/// <summary>
		/// Defaults are set first so they stay in force when loading fails; the exception is
		/// swallowed so a bad file never stops startup.
		/// </summary>
		public ConfigManager()
		{			
			SetDefaults();
			try
			{
				_InitConfig();
			}
			catch { }
		}

		/// <summary>
		/// Configuration's field initialisers hold the defaults, the same ones that fields missing
		/// from a loaded file keep.
		/// </summary>
		public void SetDefaults()
		{
			Values = new Configuration();
		}

		private void _InitConfig()
		{
			_ConfigDir = String.Format("{1}{0}{2}",
				Path.DirectorySeparatorChar,
				System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData),
				_VeldaniaConfigDir);

			_ConfigFile = String.Format("{1}{0}{2}",
				Path.DirectorySeparatorChar,
				_ConfigDir,
				_VeldaniaConfigFile
				);

			if (!System.IO.Directory.Exists(_ConfigDir))
				System.IO.Directory.CreateDirectory(_ConfigDir);

			// A first run writes the defaults so the read below always finds a file.
			if (!System.IO.File.Exists(_ConfigFile))
				_WriteConfig();

			_ReadConfig();
		}

		private void _ReadConfig()
		{
			FileStream fs = new FileStream(_ConfigFile, System.IO.FileMode.Open);
			try
			{
				// Deserialize replaces Values with a new object, so fields missing from the file
				// fall back to Configuration's field initialisers, which are the defaults.
				XmlSerializer xs = new XmlSerializer(Values.GetType());
				XmlReaderSettings settings = new XmlReaderSettings();
				// DTDs and external resolution are off so the file cannot pull in other content.
				settings.DtdProcessing = DtdProcessing.Prohibit;
				settings.XmlResolver = null;
				using (XmlReader reader = XmlReader.Create(fs, settings))
					Values = (Configuration)xs.Deserialize(reader);
			}
			catch (System.Exception ex)
			{
				throw;
			}
			finally
			{
				fs.Close();
			}
		}

		private void _WriteConfig()
		{
			// FileMode.Create truncates, so a failed serialize leaves a partial file.
			FileStream fs = new FileStream(_ConfigFile, System.IO.FileMode.Create);
			try
			{
				XmlSerializer xs = new XmlSerializer(Values.GetType());
				xs.Serialize(fs, Values);
			}
			catch (System.Exception ex)
			{
				throw;
			}
			finally
			{
				fs.Close();
			}
		}

		/// <summary>
		/// Write errors are ignored; the caller gets no sign the save failed.
		/// </summary>
		public void Commit()
		{
			try
			{
				this._WriteConfig();
			}
			catch
			{
			}
		}

        /// <summary>
        /// Created when the class is first used, which reads or creates the config file then.
        /// </summary>
        public static ConfigManager Instance = new ConfigManager();

	}
}
