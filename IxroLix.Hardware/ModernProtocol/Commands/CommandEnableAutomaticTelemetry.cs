/*
 * Sends ENABLE_AUTOMATIC_TELEMETRY with no contents, giving a four-byte frame: start, type,
 * length, checksum.
 */
namespace IxroLix.Hardware.ModernProtocol.Commands
{
    class CommandEnableAutomaticTelemetry : Command
    {
        protected override CommandTypeEnum CommandType
        {
            get { return CommandTypeEnum.ENABLE_AUTOMATIC_TELEMETRY; }
        }
    }
}
