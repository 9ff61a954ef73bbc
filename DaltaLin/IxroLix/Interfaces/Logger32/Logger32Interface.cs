namespace IxroLix.Interfaces.Logger32
{
    /// <summary>
    /// Follows the radio reported by Logger32: accepts RadioInfo packets whose &lt;app&gt; is "Logger32".
    /// </summary>
    public class Logger32Interface : LoggerInterface
    {
        public Logger32Interface() : base("Logger32")
        {
        }
    }
}
