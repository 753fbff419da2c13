/*
 * Copies fault log, identity, history and full-scale records from the device data model into the
 * matching CoreComponents domain entities, with one method per record type. Every class-typed
 * converter returns null for a null input rather than throwing. ConvertPumpIdData builds on the
 * software and hardware converters, so a null sub-record stays null in its result.
 * ConvertFullScaleValues re-keys each dictionary entry through ConvertScaleType.
 */
namespace InterfaceAdapters.FaultLog
{
	using System.Linq;
	using CoreComponents.DomainEntities;
	using static CoreComponents.DomainEntities.FullScaleValues;

	public class FaultLogDataConverter
	{
		/// <summary>
		/// A straight field-for-field copy with no scaling or unit change, so the values keep the
		/// meaning they had in the device model record.
		/// </summary>
		public FaultLogEntry ConvertFaultLogEntry(DeviceDataModel.FaultLog.FaultLogEntry faultLogEntry)
		{
			if (faultLogEntry == null)
			{
				return null;
			}

			return new FaultLogEntry
			{
				ControllerTemp = faultLogEntry.ControllerTemp,
				Count = faultLogEntry.Count,
				Diagnostic = faultLogEntry.Diagnostic,
				ElapsedSeconds = faultLogEntry.ElapsedSeconds,
				Fault = faultLogEntry.Fault,
				FaultTotalCount = faultLogEntry.FaultTotalCount,
				Flux = faultLogEntry.Flux,
				Index = faultLogEntry.Index,
				LatchedFault = faultLogEntry.LatchedFault,
				LinkCurrent = faultLogEntry.LinkCurrent,
				LinkPower = faultLogEntry.LinkPower,
				LinkVoltage = faultLogEntry.LinkVoltage,
				MotorTemp = faultLogEntry.MotorTemp,
				Number = faultLogEntry.Number,
				PhaseACurrent = faultLogEntry.PhaseACurrent,
				PhaseBCurrent = faultLogEntry.PhaseBCurrent,
				PoweredSeconds = faultLogEntry.PoweredSeconds,
				Reserved01 = faultLogEntry.Reserved01,
				Reserved02 = faultLogEntry.Reserved02,
				RotorAngle = faultLogEntry.RotorAngle,
				RotorSpeed = faultLogEntry.RotorSpeed,
				RunSeconds = faultLogEntry.RunSeconds,
				SampledRotorSpeed = faultLogEntry.SampledRotorSpeed,
				SinkTemp = faultLogEntry.SinkTemp,
				SpeedReference = faultLogEntry.SpeedReference,
				StartStopCount = faultLogEntry.StartStopCount,
				SystemStatus01 = faultLogEntry.SystemStatus01,
				SystemStatus02 = faultLogEntry.SystemStatus02,
				VccSupply = faultLogEntry.VccSupply,
				Warning = faultLogEntry.Warning
			};
		}

		/// <summary>
		/// Software identifiers carry a Date where hardware identifiers carry a SerialNumber.
		/// ReadFaultLogAdapter.PumpIdentified passes whichever one the record has as the fourth
		/// argument of each DriveIdentityInfoItem.
		/// </summary>
		public SoftwareIdentifier ConvertSoftwareIdentifier(DeviceDataModel.Identity.SoftwareIdentifier idData)
		{
			if (idData == null)
			{
				return null;
			}

			SoftwareIdentifier retVal = new SoftwareIdentifier();
			retVal.Date = idData.Date;
			retVal.Description = idData.Description;
			retVal.DrawingNumber = idData.DrawingNumber;
			retVal.Name = idData.Name;
			retVal.Date = idData.Date;

			return retVal;
		}

		public HardwareIdentifier ConvertHardwareIdentifier(DeviceDataModel.Identity.HardwareIdentifier idData)
		{
			if (idData == null)
			{
				return null;
			}

			return  new HardwareIdentifier
			{
				Description = idData.Description,
				DrawingNumber = idData.DrawingNumber,
				Name = idData.Name,
				SerialNumber = idData.SerialNumber
			};
		}

		public PumpIdData ConvertPumpIdData(DeviceDataModel.Identity.PumpIdData idData)
		{
			if (idData == null)
			{
				return null;
			}

			// Five software and five hardware sub-identifiers are converted independently, so a
			// null in any of them appears as null in the result rather than failing the whole
			// conversion.
			return new PumpIdData
			{
				Bootloader = ConvertSoftwareIdentifier(idData.Bootloader),
				ClientInterfaceBootloader = ConvertSoftwareIdentifier(idData.ClientInterfaceBootloader),
				ClientInterfaceSoftware = ConvertSoftwareIdentifier(idData.ClientInterfaceSoftware),
				ControlSoftware = ConvertSoftwareIdentifier(idData.ControlSoftware),
				ParameterSet = ConvertSoftwareIdentifier(idData.ParameterSet),
				
				ControlPca = ConvertHardwareIdentifier(idData.ControlPca),
				Motor = ConvertHardwareIdentifier(idData.Motor),
				PowerPca = ConvertHardwareIdentifier(idData.PowerPca),
				Pump = ConvertHardwareIdentifier(idData.Pump),
				Drive = ConvertHardwareIdentifier(idData.Drive)
			};
		}

		public PumpHistory ConvertPumpHistory(DeviceDataModel.History.PumpHistory history)
		{
			if (history == null)
			{
				return null;
			}

			return new PumpHistory
			{
				RunSeconds = history.RunSeconds,
				RunSecondsRemaining = history.RunSecondsRemaining,
				SecsSinceMajSvc = history.SecsSinceMajSvc,
				SecsSinceMinSvc = history.SecsSinceMinSvc,
				SecsToMajSvc = history.SecsToMajSvc,
				SecsToMinSvc = history.SecsToMinSvc,
				StartStopCycles = history.StartStopCycles,
				StartStopRemain = history.StartStopRemain
			};
		}

		/// <summary>
		/// LifeRemaining is copied unchanged. ReadFaultLogAdapter later exposes it as
		/// LifeRemainingSeconds.
		/// </summary>
		public DriveHistory ConvertDriveHistory(DeviceDataModel.History.DriveHistory history)
		{
			if (history == null)
			{
				return null;
			}

			return new DriveHistory
			{
				FaultCount = history.FaultCount,
				FaultTotalCount = history.FaultTotalCount,
				LifeRemaining = history.LifeRemaining,
				PoweredSeconds = history.PoweredSeconds,
				RunSeconds = history.RunSeconds
			};
		}

		/// <summary>
		/// Maps enum members by name. A value that matches none of the listed cases becomes
		/// Indeterminate instead of throwing.
		/// </summary>
		public ScaleType ConvertScaleType(DeviceDataModel.FullScaleValues.ScaleType scaleType)
		{
			ScaleType retVal;

			switch (scaleType)
			{
				case DeviceDataModel.FullScaleValues.ScaleType.Acceleration:
					retVal = ScaleType.Acceleration;
					break;

				case DeviceDataModel.FullScaleValues.ScaleType.AnalogSignal:
					retVal = ScaleType.AnalogSignal;
					break;

				case DeviceDataModel.FullScaleValues.ScaleType.Frequency:
					retVal = ScaleType.Frequency;
					break;

				case DeviceDataModel.FullScaleValues.ScaleType.Current:
					retVal = ScaleType.Current;
					break;

				case DeviceDataModel.FullScaleValues.ScaleType.Power:
					retVal = ScaleType.Power;
					break;

				case DeviceDataModel.FullScaleValues.ScaleType.Speed:
					retVal = ScaleType.Speed;
					break;

				case DeviceDataModel.FullScaleValues.ScaleType.Temperature:
					retVal = ScaleType.Temperature;
					break;

				case DeviceDataModel.FullScaleValues.ScaleType.Voltage:
					retVal = ScaleType.Voltage;
					break;

				case DeviceDataModel.FullScaleValues.ScaleType.Indeterminate:
					retVal = ScaleType.Indeterminate;
					break;

				// Reached by any numeric value with no named case above, for example an integer
				// cast to the enum.
				default:
					retVal = ScaleType.Indeterminate;
					break;
			}

			return retVal;
		}

		public FullScaleValues ConvertFullScaleValues(DeviceDataModel.FullScaleValues values)
		{
			if (values == null)
			{
				return null;
			}

			// Keys are converted before the dictionary is built. If two source keys convert to the
			// same domain key, such as an unlisted value next to Indeterminate, ToDictionary
			// throws ArgumentException.
			return new FullScaleValues(values.Values.ToDictionary(item => ConvertScaleType(item.Key), item => item.Value));
		}
	}
}
