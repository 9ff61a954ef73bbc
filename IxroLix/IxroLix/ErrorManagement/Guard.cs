using System;

namespace IxroLix.ErrorManagement
{
    /// <summary>
    /// Argument checks shared by the libraries.
    /// </summary>
    public static class Guard
    {
        /// <summary>
        /// Throws ArgumentNullException naming the argument when the value is null.
        /// </summary>
        public static void AgainstNull(object value, string name)
        {
            if (value == null)
                throw new ArgumentNullException(name);
        }
    }
}
