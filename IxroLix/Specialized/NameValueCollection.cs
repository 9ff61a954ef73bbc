using System.Web;

namespace Specialized
{
    /// <summary>
    /// Empty class with only a parameterless constructor; it declares no members.
    /// </summary>
    class NameValueCollection
    {
        public NameValueCollection() { }
    }
}
