/*
 * Kinds of stream: terminal traffic, download or upload.
 */
namespace VELDANIA.Terminal.Communicator {
    public enum StreamType : int {
        Terminal,
        Download,
        Upload
    }
}
