using System;
using System.IO;
using System.Xml.Serialization;

namespace IxroLix.Configuration
{
    /// <summary>
    /// The settings of VELDANIA Director Plus, kept as a plain XML settings file in the user's
    /// application-data folder. A missing file gives the defaults below.
    /// </summary>
    public class VELDANIAConfiguration
    {
        #region Settings

        public string LastConfigVersion { get; set; } = "";
        public string ACOMCOMPort { get; set; } = "";
        /// <summary>
        /// "VELDANIA600S/VELDANIA1200S" or "VELDANIA2000A".
        /// </summary>
        public string AmplifierType { get; set; } = "VELDANIA600S/VELDANIA1200S";
        /// <summary>
        /// "Off", "Logger32", "DXLog" or "N1MM+".
        /// </summary>
        public string LoggerIntegration { get; set; } = "Off";
        public int LoggerRadioNumber { get; set; } = 1;
        public bool ConnectOnStartup { get; set; } = true;
        public bool ShowControlPanelOnStartup { get; set; } = true;
        public bool KeepWindowOnTop { get; set; } = false;
        /// <summary>
        /// "Style 1" or "Style 2".
        /// </summary>
        public string ControlPanelType { get; set; } = "Style 1";
        /// <summary>
        /// -1 when no position has been saved.
        /// </summary>
        public int MiniControlPanelLocationX { get; set; } = -1;
        public int MiniControlPanelLocationY { get; set; } = -1;
        public bool UseRemoteConnection { get; set; } = false;
        public string RemoteConnectionAddress { get; set; } = "";
        public int RemoteConnectionPort { get; set; } = 0;

        /// <summary>
        /// The version of the configuration options this build offers. A configuration saved from
        /// the configuration dialog records it as LastConfigVersion.
        /// </summary>
        [XmlIgnore]
        public string ConfigVersion
        {
            get { return "1"; }
        }

        #endregion

        #region Load/Save

        /// <summary>
        /// The settings file: VELDANIA Director Plus/Configuration.xml in the user's application-data
        /// folder.
        /// </summary>
        public static string FilePath
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                                    "VELDANIA Director Plus", "Configuration.xml");
            }
        }

        public static VELDANIAConfiguration Load()
        {
            if (!File.Exists(FilePath))
                return new VELDANIAConfiguration();

            using (var stream = File.OpenRead(FilePath))
            {
                return (VELDANIAConfiguration)new XmlSerializer(typeof(VELDANIAConfiguration)).Deserialize(stream);
            }
        }

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));

            using (var stream = File.Create(FilePath))
            {
                new XmlSerializer(typeof(VELDANIAConfiguration)).Serialize(stream, this);
            }
        }

        #endregion
    }
}
