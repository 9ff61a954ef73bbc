namespace IxroLix.Hardware.ModernProtocol.Commands
{
    /// <summary>
    /// set the amplifier to a specific band
    /// </summary>
    public class CommandSetBand : Command
    {
        /// <summary>
        /// the band to set the amplifier to
        /// </summary>
        private int _RequestedBandID;

        /// <summary>
        /// initialise a new instance of the CommandSetBand class
        /// </summary>
        /// <param name="RequestedBandID"></param>
        public CommandSetBand(int RequestedBandID)
        {
            _RequestedBandID = RequestedBandID;
        }

        /// <summary>
        /// get the command type
        /// </summary>
        protected override CommandTypeEnum CommandType
        {
            get { return CommandTypeEnum.AMPLIFIER_MANAGEMENT; }
        }

        /// <summary>
        /// get command contents
        /// </summary>
        /// <returns></returns>
        public override byte[] GetCommandContents()
        {
            // The cast keeps only the low byte of the band number: 300 becomes 44, and negative
            // values wrap the same way. In this slot, 0x80 and 0x40 are what CommandNextBand and
            // CommandPreviousBand send.
            return new byte[] { 0x09, 0x00, (byte)_RequestedBandID, 0x00 };
        }
    }
}
