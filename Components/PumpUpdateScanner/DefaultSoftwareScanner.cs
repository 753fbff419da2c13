using ModbusDeviceInterfaces;
using ModbusDeviceInterfaces.EventArgs;
using PumpUpdater.UpdateState;
using ZalneVan;
using PumpUpdaterInterfaces;
using System.Collections.Generic;

namespace PumpUpdateScanner
{
	public class DefaultSoftwareScanner
	{
		/// <summary>
		/// Replaced, not combined, by Identify, so only the latest callback receives the identity.
		/// </summary>
		public PumpIdentified OnPumpIdentified = (id => { return; });
		public event UpdateError OnError = (reason => { return; });

		public DefaultSoftwareScanner()
		{
			state = UpdateStateType.Idle;
		}

		private readonly PumpIdentity _id = new PumpIdentity();
		private IModbusDriverWrapper _master;
		private Dictionary<ushort, ushort> _registerMap;
		private UpdateStateType state;

		/// <summary>
		/// Variable register map depending on whether the device is NXDS or not.
		/// </summary>
		public Dictionary<ushort, ushort> Registers
		{
			get
			{
				if (_registerMap == null)
				{
					// Keys are logical register ids and values the device addresses read; by
					// default each maps to itself, and variants overwrite entries after
					// construction.
					_registerMap = new Dictionary<ushort, ushort>
					{
						{0x005E, 0x005E},
						{0x005F, 0x005F},
						{0x0420, 0x0420},
						{0x0060, 0x0060},
						{0x18B0, 0x18B0},
						{0x1880, 0x1880},
						{0x1950, 0x1950},
						{0x0030, 0x0030},
						{0x1920, 0x1920},
						{0x0020, 0x0020},
						{0x0063, 0x0063},
						{0x0051, 0x0051},
						{0x0410, 0x0410}
					};
				}

				return _registerMap;
			}
			set { _registerMap = value; }
		}

		public void Open(IModbusDriverWrapper master, byte slave)
		{
			Address = slave;
			_id.Address = slave;
			_master = master;
			// Both read-complete and update events go to the same handler, so data from either
			// path fills the identity.
			_master.GotDataFromRegisters += HandleRegisterData;
			_master.UpdatedRegisters += HandleRegisterData;
			_master.NoReply += HandleNoReply;
			_master.ErrorReply += HandleErrorReply;
		}

		public void Identify(PumpIdentified callback)
		{
			OnPumpIdentified = callback;
			// Replies and errors are only processed while in GetId; outside it the handlers ignore
			// every event.
			state = UpdateStateType.GetId;

			ReadInputRegisters(Registers[0x18B0], 8);
			ReadInputRegisters(Registers[0x1880], 8);
			ReadInputRegisters(Registers[0x1950], 8);
			ReadInputRegisters(Registers[0x0030], 8);
			ReadInputRegisters(Registers[0x1920], 8);
			ReadInputRegisters(Registers[0x0410], 8);
			ReadInputRegisters(Registers[0x0020], 8);
			// This read must stay last: its reply sets state back to Idle and fires
			// OnPumpIdentified, so any reply arriving after it is dropped.
			ReadInputRegisters(Registers[0x0060], 8);
		}

		public void Abort()
		{
			Dispose();
		}

		public byte Address { get; set; }

		/// <summary>
		/// Clean up the scanner, freeing any device resources and removing any attached events to
		/// various objects.
		/// </summary>
		public void Dispose()
		{
			// Setting Idle first makes any reply still in flight be ignored even if the driver
			// raises it before unsubscription.
			state = UpdateStateType.Idle;
			if (_master != null)
			{
				_master.GotDataFromRegisters -= HandleRegisterData;
				_master.UpdatedRegisters -= HandleRegisterData;
				_master.NoReply -= HandleNoReply;
				_master.ErrorReply -= HandleErrorReply;
			}
		}

		/// <summary>
		/// Report an error for the application or bootloader id, otherwise assume the pump is in the bootloader.
		/// </summary>
		private void HandleErrorReply(ushort address)
		{
			// Only the application and bootloader id reads count as communication errors; a
			// failure on any other register is taken as a sign that the pump runs its bootloader.
			if (address == Registers[0x0030] || address == Registers[0x1950])
			{
				OnError(ErrorReason.NullResponse);
			} else
			{
				_id.InBootloader = true;
				if (address == Registers[0x0060])
				{
					state = UpdateStateType.Idle;
					OnPumpIdentified(_id);
				}
			}
		}

		/// <summary>
		/// Report no reply for the application or bootloader id, otherwise assume the pump is in the bootloader.
		/// </summary>
		private void HandleNoReply(ushort address)
		{
			if (address == Registers[0x0030] || address == Registers[0x1950])
			{
				OnError(ErrorReason.NoResponse);
			}
			else
			{
				_id.InBootloader = true;
				if (address == Registers[0x0060])
				{
					state = UpdateStateType.Idle;
					OnPumpIdentified(_id);
				}
			}
		}

		private void HandleRegisterData(ushort address, ushort[] data)
		{
			if (address == Registers[0x18B0])
			{
				_id.ControlPca = data.AsString();
			}
			else if (address == Registers[0x1950])
			{
				_id.Bootloader = data.AsString();
			}
			else if (address == Registers[0x0030])
			{
				_id.Application = data.AsString();
			}
			else if (address == Registers[0x1920])
			{
				_id.Module = data.AsString();
			} 
			else if (address == Registers[0x0410])
			{
				_id.Cartridge = data.AsString();
			}
			else if (address == Registers[0x0020])
			{
				_id.ParameterSet = data.AsString();
			}
			else if (address == Registers[0x0060])
			{
				state = UpdateStateType.Idle;
				// Bootloader mode needs both flags set, bit 0x1000 in word 4 and bit 0x80 in word
				// 6; this replaces any InBootloader value set earlier by a failed read.
				_id.InBootloader = ((data[4] & 0x1000) == 0x1000 && (data[6] & 0x80) == 0x80);

				OnPumpIdentified(_id);
			}
			else if (address == Registers[0x1880])
			{
				_id.PowerPca = data.AsString();
			}
		}

		/// <summary>
		/// Handle an error occured on read.
		/// </summary>
		private void HandleErrorReply(object sender, ErrorReplyEventArgs e)
		{
			if (state == UpdateStateType.GetId)
			{
				HandleErrorReply(e.RequestAddress);
			}
		}

		/// <summary>
		/// Handle no reply on read.
		/// </summary>
		private void HandleNoReply(object sender, NoReplyEventArgs e)
		{
			if (state == UpdateStateType.GetId)
			{
				HandleNoReply(e.RequestAddress);
			}
		}

		/// <summary>
		/// Handle data returned from a read operation.
		/// </summary>
		private void HandleRegisterData(object sender, ReadWriteMultiEventArgs e)
		{
			if (state == UpdateStateType.GetId)
			{
				HandleRegisterData(e.RegisterAddress, e.RegisterValues);
			}
		}

		/// <summary>
		/// Read a selection of device registers.
		/// </summary>
		private bool ReadInputRegisters(ushort address, ushort length = 1)
		{
			// The trailing 0 is passed through to the driver unchanged; the result is always true.
			_master.ReadRegisters(Address, address, length, 0);
			return true;
		}
	}
}
