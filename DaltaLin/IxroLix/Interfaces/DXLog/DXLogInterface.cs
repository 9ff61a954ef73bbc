namespace IxroLix.Interfaces.DXLog
{
    /// <summary>
    /// Follows the radio reported by DXLog: accepts RadioInfo packets whose &lt;app&gt; is "DXLog".
    /// </summary>
    public class DXLogInterface : LoggerInterface
    {
        public DXLogInterface() : base("DXLog")
        {
        }
    }
}
