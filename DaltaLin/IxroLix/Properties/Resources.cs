namespace IxroLix.Properties
{
    /// <summary>
    /// Strongly typed access to the program's resources in Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static System.Resources.ResourceManager resourceMan;

        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new System.Resources.ResourceManager("IxroLix.Properties.Resources", typeof(Resources).Assembly);

                return resourceMan;
            }
        }

        /// <summary>
        /// The tray and window icon.
        /// </summary>
        internal static System.Drawing.Icon VELDANIA_Director
        {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("VELDANIA_Director"); }
        }
    }
}
