/*
 * Tells whether a message was received or sent.
 */
namespace VELDANIA.Terminal.Communicator {
    public enum MessageDirection : int {
        Incoming,
        Outgoing
    }
}
