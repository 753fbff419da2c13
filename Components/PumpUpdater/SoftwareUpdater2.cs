/*
 * Runs an update through the PumpUpdater2 library. It opens a top-priority session, wraps the
 * driver, response handler and address in a NextDriverDevice, and lets
 * PumpUpdater2.SoftwareUpdater do the transfer. ProgressWrapper turns that library's Status and
 * Current changes into begin, progress and completion calls on an ISoftwareUpdateProgressNotifier.
 * Dispose ends the session.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using PumpUpdater2;
using PumpUpdater.DownloadFiles;
using PumpUpdaterInterfaces;
using ModbusDeviceInterfaces;
using ModbusDeviceInterfaces.EventArgs;
using ModbusDeviceInterfaces.ResponseHandler;

namespace PumpUpdater
{
    // Wrapper to provide interface for SoftwareUpdater library required by PumpUpdater
    internal sealed class SoftwareUpdater2 : IDisposable
	{
		private readonly IResponseHandlerFactory responseHandlerFactory;
		private IModbusDriverWrapper driver;
		private Byte address;

		public SoftwareUpdater2(IResponseHandlerFactory responseHandlerFactory)
		{
			this.responseHandlerFactory = responseHandlerFactory;
		}

		public void Dispose()
		{
			driver?.EndTopPrioritySession();
		}

		private void Open(IModbusDriverWrapper driver, byte address = 1)
		{
			this.driver = driver;
			this.address = address;
		}
		
		private void Update(byte[] binFile, byte[] datFile, ISoftwareUpdateProgressNotifier notifier)
		{
			// The returned Task is not awaited, so Update returns before the transfer finishes,
			// and exceptions other than UpdaterExpection stay inside that Task.
			UpdateAsync(binFile, datFile, notifier);
		}

		private async Task UpdateAsync(byte[] binFile, byte[] datFile, ISoftwareUpdateProgressNotifier notifier)
		{
			var responseHandler = responseHandlerFactory.GetResponseHandler(0);
			driver.StartTopPrioritySession(responseHandler);

			var device = new NextDriverDevice(driver, responseHandler, address);
			var updater = new PumpUpdater2.SoftwareUpdater();
			var progress = new ProgressWrapper(notifier);

			// Only UpdaterExpection becomes an UpdateProcessStateError notification. The session
			// stays open here and is ended by Dispose.
			try
			{
				await updater.Update(device, binFile, datFile, progress);
			}
			catch (UpdaterExpection)
			{
				notifier.NotifyUpdateError(PumpUpdaterInterfaces.ErrorReason.UpdateProcessStateError);
			}
		}
	}

	// Wrapper to provide interface for SoftwareUpdater library
	class ProgressWrapper : IProgress
	{
		private ISoftwareUpdateProgressNotifier notifier;
		private int current;
		private Status status;

		public ProgressWrapper(ISoftwareUpdateProgressNotifier notifier)
		{
			this.notifier = notifier;
		}

		public int Max { get; set; }
		public int Current
		{
			get { return current; }

			set
			{
				current = value;
				// Any Status at or below FlashingBoot in the enum's underlying order counts as
				// file 1, and all others as file 2. For example, FlashingCustomer with Current 130
				// gives NotifyUpdateProgress(2, 100, 2), because Math.Min caps the record at 100.
				var file = Status <= Status.FlashingBoot ? 1 : 2;
				notifier.NotifyUpdateProgress(file, Math.Min(current, 100), 2);
			}
		}
		public Status Status
		{
			get { return status; }

			set
			{
				status = value;

				// Each begin call announces a count of 100, matching the cap in Current. Rebooting
				// raises completion, and any other status notifies nothing.
				if (status == Status.FlashingBoot)
				{
					notifier.NotifyUpdateBegin(1, 100);
				}
				else if (status == Status.FlashingCustomer)
				{
					notifier.NotifyUpdateBegin(2, 100);
				}
				else if (status == Status.Rebooting)
				{
					notifier.NotifyUpdateComplete();
				}
			}
		}
	}
}
