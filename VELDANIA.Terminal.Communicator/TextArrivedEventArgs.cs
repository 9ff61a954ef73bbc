/*
 * Carries the ASCII text that Port raises through its TextArrived event.
 */
using System;

namespace VELDANIA.Terminal.Communicator
{
    public class TextArrivedEventArgs : EventArgs
    {
        public string Text { get; set; }

        public TextArrivedEventArgs(string text)
        {
            Text = text;
        }
    }
}
