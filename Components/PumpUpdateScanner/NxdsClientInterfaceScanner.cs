/*
 * Wraps a DefaultSoftwareScanner but points eight of its register keys at other addresses, so the
 * same identify sequence reads those addresses and matches replies against them.
 */
using ModbusDeviceInterfaces;
using ZalneVan;
using PumpUpdaterInterfaces;

namespace PumpUpdateScanner
{
	/// <summary>
	/// Detect update target pump details.
	/// </summary>
	public class NxdsClientInterfaceScanner : INxdsClientInterfaceScanner, IPumpSoftwareScanner
	{
		private readonly DefaultSoftwareScanner _scanner = new DefaultSoftwareScanner();
		private readonly PumpIdentity _id = new PumpIdentity();

		public NxdsClientInterfaceScanner()
		{
			// OnPumpIdentified and OnError start out null here, so no-op handlers are attached
			// before the inner scanner's handlers can forward to them.
			OnPumpIdentified += pump => { return; };
			OnError += reason => { };

			_scanner.OnPumpIdentified += pump => { OnPumpIdentified(pump); };
			_scanner.OnError += reason => { OnError(reason); };

			// The remapping must happen before Open or Identify, because both the requests and the
			// reply checks look up these keys. Keys that are not overwritten, such as 0x18B0 or
			// 0x0410, keep their default address.
			_scanner.Registers[0x0420] = 0x0FA0; // CartridgeDescriptions                          4000
			_scanner.Registers[0x0060] = 0x0F70; // ModbusApplicationApplicationId                 3952
			_scanner.Registers[0x0051] = 0x0F61; // ModbusApplicationHardwareIdPcaWithoutTolerance 3937
			_scanner.Registers[0x0030] = 0x0F20; // ModbusAnswerFlags                              3872
			_scanner.Registers[0x1950] = 0x0F50; // ModbusApplicationBootmonitorId                 3920
			_scanner.Registers[0x0063] = 0x0F73; // ModbusApplicationHardwareIdTolerance           3955
			_scanner.Registers[0x005E] = 0x0F6E; // ModbusApplicationSerialnumberHigh              3950
			_scanner.Registers[0x005F] = 0x0F6F; // ModbusApplicationSerialnumberLow               3951
		}

		public void Open(IModbusDriverWrapper driver, byte slave)
		{
			_scanner.Open(driver, slave);
		}

		public void Identify(PumpIdentified callback)
		{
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
		
		public event UpdateError OnError;
        public PumpIdentified OnPumpIdentified;
	}
}
