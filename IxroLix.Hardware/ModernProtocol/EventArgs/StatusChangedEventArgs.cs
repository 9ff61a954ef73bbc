/*
 * Event arguments for a status change, carrying no data beyond System.EventArgs.
 */
using System;

namespace IxroLix.Hardware.ModernProtocol.EventArgs
{
    /// <summary>
    /// status changed
    /// </summary>
    class StatusChangedEventArgs : System.EventArgs
    {

        public StatusChangedEventArgs()
        {
        }
    }
}
