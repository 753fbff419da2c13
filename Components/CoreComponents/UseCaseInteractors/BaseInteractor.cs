/*
 * Base for interactors that do their work on a background thread. A derived class overrides
 * ProcessDataAndControl and starts it with StartRequestDataProcessing, and the loop can check
 * Closing to know when to stop. Dispose sets that flag.
 */
using System;
using System.Threading;

namespace CoreComponents.UseCaseInteractors
{
	public class BaseInteractor
	{
		#region Private Members.

		private Thread _dataProcessingThread;
		/// <summary>
		/// Volatile so the worker thread sees a write made on another thread.
		/// </summary>
		private volatile bool _closing;

		#endregion

		#region Construction.

		public BaseInteractor()
		{
			_closing = false;
		}

		#endregion

		protected void StartRequestDataProcessing(string nameTag)
		{
			_dataProcessingThread = new Thread(ProcessDataAndControl);
			if (!string.IsNullOrEmpty(nameTag))
			{
				_dataProcessingThread.Name = nameTag;
			}
			// A background thread does not keep the process alive at exit.
			_dataProcessingThread.IsBackground = true;
			_dataProcessingThread.Start();
		}

		#region Protected Methods.

		protected virtual void ProcessDataAndControl()
		{
		}

		protected bool Closing
		{
			get { return _closing; }
			set { _closing = value; }
		}

		// Derived classes should override Dispose(bool).
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Only raises the flag. The thread is not joined, so it may still be running after
				// Dispose returns.
				_closing = true;
			}
		}

		#endregion

		#region Public Methods.

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion
	}
}
