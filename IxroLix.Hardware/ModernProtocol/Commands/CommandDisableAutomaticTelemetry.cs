/*
 * Sends DISABLE_AUTOMATIC_TELEMETRY with no contents, giving a four-byte frame: start, type,
 * length, checksum.
 */
namespace IxroLix.Hardware.ModernProtocol.Commands
{
    class CommandDisableAutomaticTelemetry : Command
    {
        protected override CommandTypeEnum CommandType
        {
            get { return CommandTypeEnum.DISABLE_AUTOMATIC_TELEMETRY; }
        }
    }
}
