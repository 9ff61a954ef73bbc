namespace IxroLix.Configuration
{
    /// <summary>
    /// Process-wide access to the program's settings. The settings are read from the user's
    /// settings file on first use.
    /// </summary>
    public class SystemConfiguration
    {
        private static SystemConfiguration _Instance;

        private SystemConfiguration()
        {
            VELDANIAConfiguration = VELDANIAConfiguration.Load();
        }

        public static SystemConfiguration Instance
        {
            get
            {
                if (_Instance == null)
                    _Instance = new SystemConfiguration();

                return _Instance;
            }
        }

        public VELDANIAConfiguration VELDANIAConfiguration { get; private set; }
    }
}
