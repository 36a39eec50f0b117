/*
 * A server reply that reports an error ("-..."), with the call that returned it.
 */
using System;

namespace NorroTec.Model
{
    public class RpcResultException : Exception
    {
        public RpcResultException(string rpc, string response) : base($"{rpc}: {response}")
        {
        }
    }
}
