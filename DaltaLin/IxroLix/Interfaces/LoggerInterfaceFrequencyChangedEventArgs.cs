using System;

namespace IxroLix.Interfaces
{
    /// <summary>
    /// One frequency report from the logging program: the radio it is about and that radio's
    /// transmit frequency.
    /// </summary>
    public class LoggerInterfaceFrequencyChangedEventArgs : EventArgs
    {
        public LoggerInterfaceFrequencyChangedEventArgs(int RadioNumber, int Frequency)
        {
            this.RadioNumber = RadioNumber;
            this.Frequency = Frequency;
        }

        /// <summary>
        /// The logger's radio number, as sent in &lt;RadioNr&gt;.
        /// </summary>
        public int RadioNumber { get; private set; }

        /// <summary>
        /// The transmit frequency in Hz.
        /// </summary>
        public int Frequency { get; private set; }
    }
}
