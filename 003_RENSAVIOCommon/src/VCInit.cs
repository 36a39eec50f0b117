/*
 * The older static entry to the host for the components: the context objects through Context, and
 * server calls with one parameter object (a value, an object[] of values, or null) through
 * RpcClient or the session.
 */
using System.Collections;
using CIA_CSS;
using CSS_Encounter;
using CSS_Patient;
using CSS_User;
using RENSAVIO.Common.VueCentric;

namespace RENSAVIO.Common
{
    public static class VCInit
    {
        public static ICSS_Session VCSession() => Context.Session;
        public static ICSS_Patient VCPatient() => Context.Patient;
        public static ICSS_Encounter VCEncounter() => Context.Encounter;
        public static ICSS_User VCUser() => Context.User;

        public static string CallRPCStr(string rpc, object param) => RpcClient.CallString(rpc, _args(param));

        public static void CallRPCList(string rpc, ArrayList values, object param) => RpcClient.CallList(rpc, values, _args(param));

        /// <summary>
        /// The reply reaches the callback's RPCCallback or RPCCallbackError with the returned handle.
        /// </summary>
        public static int CallRPCAsync(string rpc, ICSS_SessionEvents callback, object param) => Context.Session.CallRPCAsync(rpc, param, callback, false);

        public static void StatusText(string text) => Context.SetStatus(text);

        public static void ReleaseAll() => Context.ReleaseAll();

        private static object[] _args(object param) => param == null ? new object[0] : param as object[] ?? new[] { param };
    }
}
