/*
 * Command codes of the terminal protocol; in the upload stream, TP_ codes are sent to the device
 * and BL_ codes are the replies it handles.
 */
namespace VELDANIA.Terminal.Communicator {
    public enum MessageCommand : int {
        TP_Text = 0,
        /// <summary>
        /// The upload stream uses TP_None to mean there is no message to confirm.
        /// </summary>
        TP_None = 255,
        TP_OK = 1,
        TP_Error = 2,
        TP_Again = 3,
        TP_BeginSend = 4,
        TP_EndSend = 5,
        TP_Data = 6,
        TP_VersionRequest = 8,
        TP_Reset = 9,
        TP_SuspendTelemetric = 145,
        TP_ResumeTelemetric = 146,
        TP_BLMode = 147,
        BL_OK = 16,
        BL_Error = 32,
        BL_Again = 48,
        BL_Pause = 64,
        BL_Resume = 80,
        BL_BeginSend = 96,
        BL_SendLength = 97,
        BL_EndSend = 112,
        BL_VersionResponse = 128,
        BL_Data = 129,
        BL_UploadRequest = 136,
        BL_DownloadRequest = 137
    }
}
