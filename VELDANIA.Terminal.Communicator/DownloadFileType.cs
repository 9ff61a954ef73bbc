/*
 * Numbers the memory areas of the device that a file can be downloaded into.
 */
namespace VELDANIA.Terminal.Communicator {
    public enum DownloadFileType : int {
        BoosterMemory = 1,
        BoosterEEPROM = 2,
        BoosterAudioMemory = 3,
        DisplayControlerMemory = 4,
        VideoProcessorMemory = 5
    }
}
