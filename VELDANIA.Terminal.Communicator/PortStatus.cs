/*
 * Connection states of a port, from disconnected up to initialized.
 */
namespace VELDANIA.Terminal.Communicator {
    public enum PortStatus : int {
        Disconnected,
        Connected,
        Initialized
    }
}
