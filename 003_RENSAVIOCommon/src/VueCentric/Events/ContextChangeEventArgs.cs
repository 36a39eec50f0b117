/*
 * Carries one shared objection through the chain of handlers queried before a context change: any
 * non-empty ObjectionReason counts as an objection, while null and an empty string both mean the
 * change may go ahead.
 */
using System;

namespace RENSAVIO.Common.VueCentric.Events
{
	/// <summary>
	/// A Vue Change event is a Delegate that can be subscribed to to receive notification of imminent
	/// Vue Context changes. These events support object cancellation of the requested Changes.
	/// </summary>
	public class ContextChangeEventArgs : EventArgs
	{
		/// <summary>
		/// If this is populated, the callback method must specify why it is
		/// blocking a change to the context. The default state is empty.
		/// </summary>
		public string ObjectionReason { get; set; }


		/// <summary>
		/// This is true if an object has asserted a reason for denying a V
		/// Context change. Clients should examine this before taking action.
		/// </summary>
		public bool HasObjection
		{
			get
			{
				return !string.IsNullOrEmpty(ObjectionReason);
			}
		}
	}
}
