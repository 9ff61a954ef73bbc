/*
 * Describes one fault: its number, name, description, severity and the units of its data. The
 * constructor also derives a single-bit mask from the fault number and stores it in an eleven-slot
 * array indexed by the number's high nibble.
 */
namespace IxroLix.Hardware.ModernProtocol
{
    public class FaultCode
    {
        public enum DataUnits : int { none, Volts, milliAmps };

        int[] _bitMaskID = new int[11];

        public int FaultID { get; protected set; }
        public string Name { get; protected set; }
        public string Description { get; protected set; }
        public FaultSeverity Severity { get; protected set; }
        public DataUnits Units { get; protected set; }

        public FaultCode(int faultID, string name, string description, FaultSeverity severity, DataUnits units)
        {
            Units = units;
            FaultID = faultID;
            Name = name;
            Description = description;
            Severity = severity;

            //Compute the status bit mask
            byte faultLowNibble, faultHighNibble;
            int bitmask;

            faultLowNibble = (byte)(faultID & 0xF);
            faultHighNibble = (byte)(faultID >> 4);

            // Low nibbles 8 to 15 fold onto bits 0 to 7. Example: faultID 0x2A gives low nibble 10
            // and high nibble 2, so the bit is 1 << 2 = 4, stored in slot 2.
            if (faultLowNibble > 7)
                bitmask = 1 << (faultLowNibble - 8);
            else
                bitmask = 1 << faultLowNibble;
            //Add bitmask to list
            _bitMaskID[faultHighNibble] = bitmask;
        }

    }
}
