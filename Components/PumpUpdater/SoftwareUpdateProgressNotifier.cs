/*
 * Keeps begin, progress, error and completion handlers on four private events and raises them with
 * the caller's arguments unchanged. Registration only adds handlers: one added twice runs twice,
 * and none can be removed. Each Notify method checks for null first, so raising an event with no
 * handlers does nothing.
 */
using PumpUpdaterInterfaces;

namespace PumpUpdater
{
	public class SoftwareUpdateProgressNotifier : ISoftwareUpdateProgressNotifier
	{
		private event UpdateBegin OnUpdateBegin;
		private event UpdateProgress OnUpdateProgress;
		private event UpdateError OnUpdateError;
		private event UpdateComplete OnUpdateComplete;

		public void RegisterUpdateBeginHandler(UpdateBegin updateBeginHandler)
		{
			OnUpdateBegin += updateBeginHandler;
		}

		public void RegisterUpdateProgressHandler(UpdateProgress updateProgressHandler)
		{
			OnUpdateProgress += updateProgressHandler;
		}

		public void RegisterUpdateErrorHandler(UpdateError updateErrorHandler)
		{
			OnUpdateError += updateErrorHandler;
		}

		public void RegisterUpdateCompleteHandler(UpdateComplete updateCompleteHandler)
		{
			OnUpdateComplete += updateCompleteHandler;
		}

		public void NotifyUpdateBegin(int file, long count)
		{
			if (OnUpdateBegin != null)
			{
				OnUpdateBegin(file, count);
			}
		}

		/// <summary>
		/// ProgressWrapper, for example, passes a file of 1 or 2, a record capped at 100 and a
		/// files total of 2.
		/// </summary>
		public void NotifyUpdateProgress(int file, int record, int files)
		{
			if (OnUpdateProgress != null)
			{
				OnUpdateProgress(file, record, files);
			}
		}

		public void NotifyUpdateError(ErrorReason errorReason)
		{
			if (OnUpdateError != null)
			{
				OnUpdateError(errorReason);
			}
		}

		public void NotifyUpdateComplete()
		{
			if (OnUpdateComplete != null)
			{
				OnUpdateComplete();
			}
		}
	}
}
