/*
 * Declares the event delegate for binary transfers and the event kinds a transfer can report, from
 * start through timeout.
 */
namespace VELDANIA.Terminal.Communicator {

    public delegate void BinaryStreamEventHandler(object sender, BinaryStreamEventArgs e);

    public enum BinaryStreamEventType {
        None,
        Start,
        Stop,
        Success,
        Error,
        Abort,
        Progress,
        Pause,
        Resume,
        Timeout
    }

}
