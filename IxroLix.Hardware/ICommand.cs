namespace IxroLix.Hardware
{
    public interface ICommand
    {


        /// <summary>
        /// Returns the complete frame for the port. GetCommandContents returns only the payload
        /// inside it.
        /// </summary>
        byte[] GetMessageFrame();

        AmplifierType Model { get; }

        /// <summary>
        /// some commands may not be executable by all amplifiers
        /// </summary>
        bool IsExecutable { get; }

        /// <summary>
        /// get contents 
        /// </summary>
        /// <returns></returns>
        byte[] GetCommandContents();
    }
}
