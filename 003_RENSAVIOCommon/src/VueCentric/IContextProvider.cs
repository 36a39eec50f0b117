/*
 * The contract of the host context objects' provider, and the error raised when the host does not
 * hand out one of them.
 */
using System;
using CIA_CSS;
using CIA_VIM;
using CSS_Encounter;
using CSS_Patient;
using CSS_Site;
using CSS_User;

namespace RENSAVIO.Common.VueCentric
{
    public interface IContextProvider
    {
        ICSS_Encounter Encounter { get; set; }
        ICSS_Patient Patient { get; set; }
        ICSS_Site Site { get; set; }
        ICSS_User User { get; set; }
        IVIM Vim { get; set; }
        ICSS_Session Session { get; set; }
        double FMNow { get; }
        double FMToday { get; }
    }

    public class ContextException : Exception
    {
        public ContextException(string message) : base(message) { }

        public static ContextException For(string name) => new ContextException($"The host did not provide the context object '{name}'.");
    }
}
