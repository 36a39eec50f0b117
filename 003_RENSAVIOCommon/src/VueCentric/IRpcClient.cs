/*
 * The contract of a client for the server's remote procedure calls, and the kinds of reply.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace RENSAVIO.Common.VueCentric
{
    /// <summary>
    /// Each call names the remote procedure and passes its parameters in args; the methods differ
    /// in how the reply is typed and how it is delivered.
    /// </summary>
    public interface IRpcClient
    {
        int BackgroundLoopInterval { get; set; }
        void AbortAsyncRpc(int handle);
        /// <summary>
        /// Background calls hand the typed reply to callback instead of returning it.
        /// </summary>
        void BackgroundCallBool(string rpc, Action<bool> callback, params object[] args);
        void BackgroundCallInt(string rpc, Action<int> callback, params object[] args);
        void BackgroundCallList(string rpc, Action<string[]> callback, params object[] args);
        void BackgroundCallString(string rpc, Action<string> callback, params object[] args);
        bool CallBool(string rpc, params object[] args);
        int CallInt(string rpc, params object[] args);
        List<string> CallList(string rpc, params object[] args);
        /// <summary>
        /// This form fills the list the caller passes instead of returning a new List.
        /// </summary>
        void CallList(string rpc, ArrayList returnList, params object[] args);
        /// <summary>
        /// Async calls return an int handle; one overload's callback also receives that handle.
        /// AbortAsyncRpc takes a handle.
        /// </summary>
        int CallListAsync(string rpc, object[] args, Action<int, IList<string>> callback, Action<int, int, string> errorHandler = null);
        int CallListAsync(string rpc, object[] args, Action<IList<string>> callback, Action<int, int, string> errorHandler = null);
        string CallString(string rpc, params object[] args);
        int CallStringAsync(string rpc, object[] args, Action<int, string> callback, Action<int, int, string> errorHandler = null);
        int CallStringAsync(string rpc, object[] args, Action<string> callback, Action<int, int, string> errorHandler = null);
        string CallText(string rpc, params object[] args);
        void CancelQueuedRpcs();
    }

    /// <summary>
    /// The kinds of reply: bool, int, list and string, one for each family of typed calls.
    /// </summary>
    public enum RpcType { RPC_BOOL, RPC_INT, RPC_LIST, RPC_STRING }
}
