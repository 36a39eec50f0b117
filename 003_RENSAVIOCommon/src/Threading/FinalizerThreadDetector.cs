/*
 * Finds the managed id of the finalizer thread by finalizing a throwaway instance of this class
 * and recording the thread that runs its finalizer, then compares the current thread against that
 * id.
 */
using System;
using System.Threading;

namespace RENSAVIO.Common.Threading
{
	/// <summary>
	/// This utility class tests whether the current thread is the finalizer thread.
	/// </summary>
	class FinalizerThreadDetector
	{
		/// <summary>
		/// The finalizer thread id
		/// </summary>
		private static int? _finalizerThreadId;


		/// <summary>
		/// Gets a value indicating whether the current thread is part of the finalizer. 
		/// </summary>
		public static bool IsInFinalizerThread
		{
			get
			{
				_initialize();
				// Until an id is recorded, comparing the null value with the current id gives
				// false.
				return _finalizerThreadId == Thread.CurrentThread.ManagedThreadId;
			}
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="FinalizerThreadDetector"/> class. 
		/// </summary>
		private FinalizerThreadDetector()
		{
		}


		/// <summary>
		/// Initializes this instance.
		/// </summary>
		internal static void Initialize()
		{
			_initialize();
		}


		/// <summary>
		/// Makes sure the instance has been initialized
		/// </summary>
		private static void _initialize()
		{
			// The first call forces a full collection and blocks until pending finalizers run.
			// After that the id is cached, and if the throwaway object was not finalized, the next
			// call tries again.
			if (_finalizerThreadId.HasValue)
				return;

			var tmp = new FinalizerThreadDetector();
			tmp = null;
			GC.Collect();
			GC.WaitForPendingFinalizers();
		}


		/// <summary>
		/// Finalizes an instance of the <see cref="FinalizerThreadDetector"/> class.
		/// </summary>
		~FinalizerThreadDetector()
		{
			_finalizerThreadId = Thread.CurrentThread.ManagedThreadId;
		}
	}
}
