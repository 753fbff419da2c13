/*
 * Wraps a DefaultSoftwareScanner that keeps its default register map, passes open, identify and
 * close calls through, and relays its errors to this object's OnError.
 */
using ModbusDeviceInterfaces;
using ZalneVan;
using PumpUpdaterInterfaces;

namespace PumpUpdateScanner
{
	/// <summary>
	/// Detect update target pump details.
	/// </summary>
	public class NextSoftwareScanner : INextSoftwareScanner, IPumpSoftwareScanner
	{
		private readonly DefaultSoftwareScanner _scanner = new DefaultSoftwareScanner();

		public NextSoftwareScanner()
		{
			// Seeding a no-op handler keeps the forwarding lambdas below from invoking a null
			// event.
			OnPumpIdentified += pump => { return; };
			OnError += reason => { };

			_scanner.OnPumpIdentified += pump => { OnPumpIdentified(pump); };
			_scanner.OnError += reason => { OnError(reason); };
		}
		
		public event UpdateError OnError;
		public PumpIdentified OnPumpIdentified = (pump => { return; });

		public void Open(IModbusDriverWrapper master, byte slave)
		{
			_scanner.Open(master, slave);
		}

		public void Identify(PumpIdentified callback)
		{
			// The inner Identify stores this callback over the forwarding delegate, so identified
			// pumps reach the callback directly.
			_scanner.Identify(callback);
		}

		public void Close()
		{
			_scanner.Abort();
			Dispose();
		}

		public void Dispose()
		{
			_scanner.Dispose();
		}
	}
}
