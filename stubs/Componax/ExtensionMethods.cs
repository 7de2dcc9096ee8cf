// Stand-in for the outside Componax utility library (also named Melvimex): the extension methods VelteVo calls.
using System.Web;

namespace Componax.ExtensionMethods
{
    public static class StringExtensions
    {
        public static string HtmlEncode(this string value)
        {
            return HttpUtility.HtmlEncode(value);
        }
    }
}
