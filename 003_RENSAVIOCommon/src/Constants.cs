/*
 * Fixed values of the library: the command-line switches it reads and the words that count as
 * yes or no in a switch's value.
 */
using RENSAVIO.Common.Util;

namespace RENSAVIO.Common
{
    public static class Constants
    {
        public static class CommandLineArguments
        {
            public static readonly string[] AffirmativeValues = { "1", "Y", "YES", "T", "TRUE", "ON" };
            public static readonly string[] NegativeValues = { "0", "N", "NO", "F", "FALSE", "OFF" };

            public static readonly Argument ARGV_ASYNC_RPC_REPORT_INTERVAL = new Argument("AsyncRpcReportInterval",
                "Seconds between reports of pending asynchronous RPCs in a debug session; 0 writes none", true, typeof(int), 0, 0);

            public static readonly Argument ARGV_SOCKET_KEEPALIVE_INTERVAL = new Argument("SocketKeepaliveInterval",
                "Seconds between keepalive RPCs while a modal window is open", true, typeof(int), 30, 1);
        }
    }
}
