/*
 * Delegate for handlers of arriving text; TextArrivedEventArgs carries the event data.
 */
namespace VELDANIA.Terminal.Communicator {

   public delegate void TextArrivedEventHandler(object sender, TextArrivedEventArgs e);
}
