/*
 * Base for legacy-protocol commands. Model is fixed at VELDANIA2000A. The virtual members default
 * to not executable, null contents and a CommandType that throws NotSupportedException until a
 * subclass overrides it. GetMessageFrame returns null here.
 */
using System;

namespace IxroLix.Hardware.LegacyProtocol.Commands
{
    public class Command : ICommand
    {
        public AmplifierType Model
        {
            get { return AmplifierType.VELDANIA2000A; }
        }

        protected virtual Command.CommandTypeEnum CommandType
        {
            get { throw new NotSupportedException(); }
        }

        public virtual bool IsExecutable
        {
            get { return false; }
        }

        public virtual byte[] GetCommandContents()
        {
            return null;
        }

        public byte[] GetMessageFrame()
        {

            return null;
        }

        #region Supported message types
        /// <summary>
        /// Codes equal the modern protocol's COMMAND_TYPE hex values written in decimal (129 is
        /// 0x81, 147 is 0x93), except CHANGE_BAND, which is 9.
        /// </summary>
        public enum CommandTypeEnum : int
        {
            AMPLIFIER_MANAGEMENT = 129,
            SET_SERIAL_NUMBER = 130,
            SET_HELLO_MESSAGE_CHARS0_14 = 131,
            SET_HELLO_MESSAGE_CHARS15_29 = 132,
            SET_ANTENNA_NAMES = 133,
            ACKNOWLEDGE_MESSAGE = 134,
            SWITCH_TO_ASCII_MESSAGES = 144,
            DISABLE_AUTOMATIC_TELEMETRY = 145,
            ENABLE_AUTOMATIC_TELEMETRY = 146,
            CHANGE_BAND = 9,
            ACTIVATE_BOOTLOADER = 147
        };
        #endregion
    }
}
