using System;
using System.Linq;

namespace IxroLix.Hardware.ModernProtocol.Commands
{
    /// <summary>
    /// base implementation of a command generating a message frame for the modern protocol
    /// </summary>
    public class Command : ICommand
    {
        //MESSAGE FORMAT:
        //[0]Start byte, 
        //[1]Command Type, 
        //[2]Message length, 
        //[3-n]AMPLIFIER COMMAND FRAMES, 
        //[n+1]Checksum

        //[0]START_BYTE
        //Byte value is defined by the command

        //[1]COMMAND_TYPE
        //bit 7 - always set to one to indicate command message
        //bit 6 - set to zero to indicate standard Amplifier command. Set to one to define a new set of Antenna, Serial and Text data formats

        //bit 5 - set to zero to indicate a standard command. Set to one if the Amplifier controlling device supports automatic telemetry, 
        //to allow the Amplifier to ignore any telemetry requests from the Amplifier controlling device.
        //VELDANIA2000/1200/600 only: If set to one the Amplifier will disable all binary telemetry responses after starting up.

        //bit 4 to bit 0 - 0h for reserved. 
        //Indicates the type of command, see the standard commands section for details
        public enum CommandTypeEnum
        {
            /// <summary>
            /// These values are written directly as frame byte 1. The legacy CommandTypeEnum holds
            /// the same numbers in decimal (129 = 0x81), so changing one list leaves the two apart.
            /// </summary>
            AMPLIFIER_MANAGEMENT = 0x81,
            //bit 5=0
            //bit 4-0=1
            //COMMAND_TYPE = 81h, Sets the amplifier operating mode and enables automatic telemetry

            SET_SERIAL_NUMBER = 0x82,
            //bit 5=0
            //bit 4-0=2
            //COMMAND_TYPE = 82h, Sets the amplifier serial number

            SET_HELLO_MESSAGE_CHARS0_14 = 0x83,
            //bit 5=0
            //bit 4-0=3
            //COMMAND_TYPE = 83h, Sets the HELLO MESSAGE (Chars 0-14)

            SET_HELLO_MESSAGE_CHARS15_29 = 0x84,
            //bit 5=0
            //bit 4-0=4
            //COMMAND_TYPE = 84h, Sets the HELLO MESSAGE (Chars 15-29)

            SET_ANTENNA_NAMES = 0x85,
            //bit 5=0
            //bit 4-0=5
            //COMMAND_TYPE = 85h, Sets the ANTENNA names

            ACKNOWLEDGE_MESSAGE = 0x86,
            //bit 5=0
            //bit 4-0=6
            //COMMAND_TYPE = 86h, Sends the acknowledge message

            SWITCH_TO_ASCII_MESSAGES = 0x90,
            //bit 5=0
            //bit 4-0=10h
            //COMMAND_TYPE = 90h, sets automatic ASCII message responses, consult the VELDANIA telnet message format for details on the ASCII message format
            //No response is sent by the amplifier after this command is sent, the amplifier will enable and send ASCII responses only

            DISABLE_AUTOMATIC_TELEMETRY = 0x91,
            //bit 5=0
            //bit 4-0=11h
            //COMMAND_TYPE = 91h, disables the automatic amplifier telemetry message responses
            //This command is applicable for VELDANIA1200/1500/2000A series amplifier models only

            ENABLE_AUTOMATIC_TELEMETRY = 0x92, //bit 5=0
            //bit 4-0=12h
            //COMMAND_TYPE = 92h, enables the automatic amplifier telemetry message responses. 
            //By default the amplifier starts up with automatic telemetry disabled
            //This command is applicable for VELDANIA1200/1500/2000A series amplifier models only

            CHANGE_BAND = 0x09,
            //invalid actually

            /// <summary>
            /// set COMMAND_TYPE to activate bootloader
            /// </summary>
            ACTIVATE_BOOTLOADER = 0x93,
        };

        /// <summary>
        /// calculate the checksum for the given amplifier command
        /// </summary>
        /// <param name="data">the data</param>
        /// <returns></returns>
        public static byte CalculateChecksum(byte[] data)
        {
            byte checksum = 0;
            int total = 0;

            //Calculate the total of the all message bytes inclusive
            for (int i = 0; i < (data.Length - 1); i++)
            {
                // The loop stops before the last byte because that is the checksum slot. The array
                // passed in must already include that slot. For example, 55 92 04 sums to 0xEB, so
                // the checksum is 0x15, and 0xEB + 0x15 = 0x100, which is 0 modulo 256.
                total = total + data[i];
            }

            //The checksum should be calculated so that adding it to the original sum of all bytes gives a zero sum modulo 256
            checksum = System.Convert.ToByte(total & 0xFF);

            //Convert checksum to 2s complement for exact checksum
            if (checksum != 0)
            {
                // When the low byte of the sum is already 0, the checksum stays 0; 256 would not
                // fit in a byte.
                checksum = (byte)((256 - (checksum & 0xFF)));
            }
            return checksum;
        }

        /// <summary>
        /// some commands may not be executeable with ALL amplifiers
        /// </summary>
        public virtual bool IsExecutable
        {
            // Defaults to false. A derived command has to override this to report true.
            get { return false; }
        }

        /// <summary>
        /// returns the command type i.e. message type the amp is expecting
        /// </summary>
        protected virtual CommandTypeEnum CommandType
        {
            // A derived class that leaves this unoverridden makes GetMessageFrame throw
            // NotSupportedException.
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// what amplifier model does this command apply to?
        /// </summary>
        public AmplifierType Model
        {
            // Not virtual, so every modern command reports VELDANIA600S whatever its subclass.
            get { return AmplifierType.VELDANIA600S; }
        }

        /// <summary>
        /// return the command contents only - overridden by derived classes
        /// </summary>
        /// <returns></returns>
        public virtual byte[] GetCommandContents()
        {
            // Null means no content bytes, and the frame is then just four bytes.
            return null;
        }

        /// <summary>
        /// set the preamble byte's value
        /// </summary>
        private const byte MESSAGE_START_BYTE = 0x55;

        /// <summary>
        /// get a message frame that can be passed to the amplifier as a serial message
        /// </summary>
        public byte[] GetMessageFrame()
        {
            byte[] commandContents = GetCommandContents();
            // The four fixed bytes are start, type, length and checksum. The length byte counts
            // the whole frame, so four content bytes give an 8-byte frame with byte 2 = 8.
            int contentsLength = 4;

            if (commandContents != null)
                contentsLength += commandContents.Length;

            // The length is later cast to byte, so contents above 251 bytes make that field wrap.
            // The checksum has to be written last, after every other byte is in place.
            byte[] messageFrame = new byte[contentsLength];

            //insert message start byte Message Start = 55h (always)
            messageFrame[0] = MESSAGE_START_BYTE;

            //insert command type COMMAND_TYPE (see section Message Detail) 81h (default)
            messageFrame[1] = (byte)CommandType;

            //insert overall message length MESSAGE_LENGTH 
            messageFrame[2] = (byte)contentsLength; 

            //append command contents
            if (commandContents != null)
                Array.Copy(commandContents, 0, messageFrame, 3, commandContents.Length);

            //(add calculations and) put checksum BYTE CHECKSUM in last byte
            messageFrame[messageFrame.GetUpperBound(0)] = CalculateChecksum(messageFrame);

            return messageFrame;
        }
    }
}
