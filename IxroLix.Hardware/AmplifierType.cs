namespace IxroLix.Hardware
{
    /// <summary>
    /// communication mode/type of the amplifier
    /// </summary>
    public enum ProtocolType
    {
        Legacy,
        Modern
    };

    /// <summary>
    /// fault severity - effects device availability
    /// </summary>
    public enum FaultSeverity
    {
        /// <summary>
        /// Declared from least to most severe, so the underlying values 0 to 3 rise with severity.
        /// </summary>
        information,
        warning,
        softfault,
        hardfault
    }

    /// <summary>
    /// amplifier type
    /// </summary>
    public enum AmplifierType
    {
        /// <summary>
        /// Numbering starts at 1. HardwareInfo casts its byte 3 to this type, so 0 or anything
        /// above 3 gives an unnamed value.
        /// </summary>
        VELDANIA600S = 1,
        VELDANIA1200S = 2,
        VELDANIA2000A = 3
    }

    /// <summary>
    /// indicate connection status
    /// </summary>
    public enum ConnectionState
    {
        /// <summary>
        /// initial 
        /// </summary>
        Disconnected,
        /// <summary>
        /// disconnecting
        /// </summary>
        Disconnecting,
        /// <summary>
        /// preparing to connect
        /// </summary>
        Connecting,
        /// <summary>
        /// connection live
        /// </summary>
        Connected
    }

}
