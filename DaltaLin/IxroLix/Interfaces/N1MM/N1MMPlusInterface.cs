namespace IxroLix.Interfaces.N1MM
{
    /// <summary>
    /// Follows the radio reported by N1MM+: accepts RadioInfo packets whose &lt;app&gt; is "N1MM".
    /// </summary>
    public class N1MMPlusInterface : LoggerInterface
    {
        public N1MMPlusInterface() : base("N1MM")
        {
        }
    }
}
