/*
 * Exception with a message formatted from a caret-separated result.
 */
using System;

namespace EAndMWPF.Model
{
	public class RpcResultException : Exception
	{
		public RpcResultException(string rpcResult) : base(_buildMessage(rpcResult))
		{

		}

		/// <summary>The same, naming the call that answered (the immunization repository).</summary>
		public RpcResultException(string rpc, string rpcResult) : base(rpc + ": " + _buildMessage(rpcResult))
		{
		}

		static string _buildMessage(string rpcResult)
		{
			var split = rpcResult.Split('^');
			// Only two parts are rewritten, so "7^Bad input" becomes "Bad input (Error Code 7)".
			if (split.Length != 2)
				return rpcResult;
			return $"{split[1]} (Error Code {split[0]})";
		}
	}
}
