/*
 * Decodes one 64-byte inverter fault-log record into typed fields, per-bit flags and a display
 * list of DecodedFaultLogItem entries. All the work happens in the constructor. It stores the
 * optional scaling factors, reads fixed offsets into ushort and int fields, and expands five
 * status and fault registers into boolean fields through BitArray. It then calls BuildReport,
 * which appends items in a fixed order using static helpers. These helpers turn register values
 * into space-separated token strings, enum flag names, day/time text and Q15-scaled engineering
 * values. The resulting list is exposed through Items, and nothing re-runs the decoding after
 * construction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Common;

namespace DeviceDataModel.FaultLog
{
    /// <summary>
    /// Construct one instance per record. The constructor reads two-byte fields up to offset 62, so
    /// the array needs at least 64 bytes for every field to be read. The scaling factors may be
    /// null, in which case scaled values are left out of the report.
    /// </summary>
    public sealed class DecodedFaultLog
    {
        /// <summary>
        /// The 64-byte initializer is replaced by the constructor's argument, so this ends up
        /// referencing the caller's array rather than a copy. Values are decoded once, so later
        /// changes to that array do not alter the parsed fields or Items.
        /// </summary>
        private readonly byte[] _RawData = new byte[64];

        /// <summary>
        /// True only when non-null scaling factors were supplied; CreateScaledFaultLogItem checks
        /// it to decide whether to attach the scaled value and unit.
        /// </summary>
        private bool scalingFactorsAvailable;
        /// <summary>
        /// Full-scale values copied from the scaling factors, or zero when none were given; each
        /// one is the fsv argument passed to Q15ToDouble for one kind of measurement.
        /// </summary>
        private int freqFsv;
        private int voltageFsv;
        private int currentFsv;
        private int tempFsv;
        private int analogueFsv;
        /// <summary>
        /// Derived in SetScalingFactors as voltageFsv times currentFsv, so 400 and 50 give 20000;
        /// it scales the link power reading.
        /// </summary>
        private int powerFsv;

        /// <summary>
        /// Full-scale value for the rotor angle, so a raw 0x4000 scales to 90 degrees. The angle is
        /// computed even without scaling factors, but CreateScaledFaultLogItem still drops it when
        /// none were supplied.
        /// </summary>
        private const int ANGLE_FSV = 180;
        /// <summary>
        /// 2^15, the Q15 denominator. Cast to ushort, it also serves as the 0x8000 mask for the top
        /// register bit in the token decoders.
        /// </summary>
        private const int Q15_DIVISOR = 32768;
        /// <summary>
        /// 2^16. Subtracting a raw value of 0x8000 or more from it gives the magnitude of the
        /// negative two's-complement reading.
        /// </summary>
        private const int HI_WORD = 65536;

        /// <summary>
        /// Parses the record in three passes: raw fields from fixed offsets, then per-bit boolean
        /// fields from five registers, then the report list. The second diagnostic register is read
        /// but not expanded into booleans; it is decoded only through its flags enum in the report.
        /// </summary>
        public DecodedFaultLog(byte[] RawData, InverterFaultLogScalingFactors scalingFactors)
        {
            _RawData = RawData;
            // Must run before BuildReport, which reads scalingFactorsAvailable and the fsv fields
            // when scaling the diagnostic values.
            SetScalingFactors(scalingFactors);

            // Record layout: two-byte fields at even offsets, with 4-byte counters at offsets 2, 6
            // and 24, ending with the CRC at offset 62. Every read passes the same converter flag,
            // so all fields share one byte order.
            _FaultCount = ByteArrayConverter.ToU16(_RawData, 0, true);
            // The long from the 4-byte read is cast to int, so a counter of 2^31 or more becomes
            // negative in an unchecked context; Convert.ToInt32 on an int leaves it unchanged.
            _FaultDriveRunSeconds = Convert.ToInt32((int)ByteArrayConverter.ToLong(_RawData, 2, 4, true));
            _FaultPoweredSeconds = Convert.ToInt32((int)ByteArrayConverter.ToLong(_RawData, 6, 4, true));
            _FaultStartStopCycles = ByteArrayConverter.ToU16(_RawData, 10, true);
            _FaultSystemStatusReg1 = ByteArrayConverter.ToU16(_RawData, 12, true);
            _FaultSystemStatusReg2 = ByteArrayConverter.ToU16(_RawData, 14, true);
            _FaultWarningRegister1 = ByteArrayConverter.ToU16(_RawData, 16, true);
            _FaultLatchedFaultReg = ByteArrayConverter.ToU16(_RawData, 18, true);
            _FaultFaultReg = ByteArrayConverter.ToU16(_RawData, 20, true);
            _FaultTotalCount = ByteArrayConverter.ToU16(_RawData, 22, true);

            _FaultElapsedSeconds = Convert.ToInt32((int)ByteArrayConverter.ToLong(_RawData, 24, 4, true));
            _FaultDiagnosticRegister = ByteArrayConverter.ToU16(_RawData, 28, true);
            _FaultDiagnostic2Register = ByteArrayConverter.ToU16(_RawData, 30, true);

            // Values from here to offset 60 are raw Q15 samples kept as ushort; they become signed
            // engineering units only when the report is built.
            _FaultRotorSpeedRef = ByteArrayConverter.ToU16(_RawData, 32, true);
            _FaultFilteredRotorSpeed = ByteArrayConverter.ToU16(_RawData, 34, true);
            _FaultLinkCurrent = ByteArrayConverter.ToU16(_RawData, 36, true);
            _FaultLinkVoltage = ByteArrayConverter.ToU16(_RawData, 38, true);
            _FaultLinkPower = ByteArrayConverter.ToU16(_RawData, 40, true);

            _FaultMotorTemperature = ByteArrayConverter.ToU16(_RawData, 42, true);
            _FaultSinkTemperature = ByteArrayConverter.ToU16(_RawData, 44, true);
            _FaultControllerTemperature = ByteArrayConverter.ToU16(_RawData, 46, true);
            _FaultVccSupply = ByteArrayConverter.ToU16(_RawData, 48, true);
            _FaultUnfilteredRotorSpeed = ByteArrayConverter.ToU16(_RawData, 50, true);

            _FaultRotorAngle = ByteArrayConverter.ToU16(_RawData, 52, true);
            _FaultFlux = ByteArrayConverter.ToU16(_RawData, 54, true);
            _FaultPhaseACurrent = ByteArrayConverter.ToU16(_RawData, 56, true);
            _FaultPhaseBCurrent = ByteArrayConverter.ToU16(_RawData, 58, true);
            _FaultReserved2 = ByteArrayConverter.ToU16(_RawData, 60, true);
            _FaultLog_CRC = ByteArrayConverter.ToU16(_RawData, 62, true);

            // Fault Reg
            BitArray bits = new BitArray(16);

            // SystemStatus1
            byte[] statusBytes = new byte[2];
            // Each register is written back into two bytes with the flag false and wrapped in a
            // BitArray, which indexes bit 0 as the lowest bit of statusBytes[0]. Which register
            // bit each index maps to therefore follows from the byte order FromU16 uses.
            ByteArrayConverter.FromU16(_FaultSystemStatusReg1, statusBytes, 0, false);
            bits = new BitArray(statusBytes);

            // Each boolean is only ever set to true here. Fields left untouched keep the default
            // false, so a zero register leaves every flag false.
            if (bits.Get(0))  // 0x0001
                _SystemStatus1Decelerating = true;

            if (bits.Get(1))  // 0x0002
                _SystemStatus1Accelerating = true;

            if (bits.Get(2))  // 0x0004
                _SystemStatus1StandbyActive = true;

            if (bits.Get(3))  // 0x0008
                _SystemStatus1NormalSpeed = true;

            if (bits.Get(4))  // 0x0010
                _SystemStatus1AboveRampSpeed = true;

            // 0020
            if (bits.Get(5))
                _SystemStatus1AboveOverloadSpeed = true;

            // 0x00C0
            if (bits.Get(6))
                _SystemStatus1InControlMode = 1;
            else
                _SystemStatus1InControlMode = 0;

            // Bits 6 and 7 combine into a two-bit number: bit 6 alone gives 1, bit 7 alone gives
            // 2, and both give 3. The index 12 and 13 pair below builds _SystemStatus1Reserved2
            // the same way.
            if (bits.Get(7))
                _SystemStatus1InControlMode += 2;

            // 0x0100
            if (bits.Get(8))
                _SystemStatus1ServiceMode = true;

            // 0x0200 Development mode
            if (bits.Get(9))
                _SystemStatus1DevelopmentMode = true;

            // 0x0400
            if (bits.Get(10))
                _SystemStatus1SerialEnableInput = true;

            // 0x0800
            if (bits.Get(11))
                _SystemStatus1FlashDownLoadMode = true;

            // 0x3000
            if (bits.Get(12))
                _SystemStatus1Reserved2 = 1;
            else
                _SystemStatus1Reserved2 = 0;

            //0x2000
            if (bits.Get(13))
                _SystemStatus1Reserved2 += 2;

            // 0x4000
            if (bits.Get(14))
                _SystemStatus1FactorySettings = true;

            // 0x8000
            if (bits.Get(15))
                _SystemStatus1ChangesUnstored = true;

            // SystemStatus2
            statusBytes = new byte[2];
            // Same re-serialize and BitArray pattern as SystemStatus1, with a fresh two-byte
            // buffer for each register.
            ByteArrayConverter.FromU16(_FaultSystemStatusReg2, statusBytes, 0, false);
            bits = new BitArray(statusBytes);

            // 0x0001
            if (bits.Get(0))
                _SystemStatus2UpperPowerRegActive = true;

            // 0x0002
            if (bits.Get(1))
                _SystemStatus2LowerPowerRegActive = true;

            // 0x0004
            if (bits.Get(2))
                _SystemStatus2UpperVoltageRegActive = true;

            // 0x0008
            if (bits.Get(3))
                _SystemStatus2LowLinkVoltage = true;

            // 0x0010
            if (bits.Get(4))
                _SystemStatus2Reserved = true;

            // 0x0020
            if (bits.Get(5))
                _SystemStatus2ResetPending = true;

            // 0x0040
            if (bits.Get(6))
                _SystemStatus2Warning = true;

            // 0x0080
            if (bits.Get(7))
                _SystemStatus2Alarm = true;

            // FSM: 0x0F00
            if (bits.Get(8))
                _SystemStatus2FSM = 1;
            else
                _SystemStatus2FSM = 0;

            // The state is built from indices 8 through 12 with weights 1, 2, 4, 8 and 16, so it
            // ranges from 0 to 31; indices 8 and 10 set give 5. DecodeSystemStatus02Reg instead
            // takes only four bits, under mask 0x0F00.
            if (bits.Get(9))
                _SystemStatus2FSM += 2;

            if (bits.Get(10))
                _SystemStatus2FSM += 4;

            if (bits.Get(11))
                _SystemStatus2FSM += 8;

            if (bits.Get(12))
                _SystemStatus2FSM += 16;

            // 0x2000
            if (bits.Get(13))
                _SystemStatus2FSMTimeout = true;

            // 0x4000
            if (bits.Get(14))
                _SystemStatus2SlaveDualDrive = true;

            // 0x8000
            if (bits.Get(15))
                _SystemStatus2MasterDualDrive = true;

            // WarningRegister1
            statusBytes = new byte[2];
            // Warning register: same pattern, with one boolean per index and no multi-bit fields.
            ByteArrayConverter.FromU16(_FaultWarningRegister1, statusBytes, 0, false);
            bits = new BitArray(statusBytes);

            if (bits.Get(0))  // 0x0001
                _WarningRegister1LowTm = true;

            if (bits.Get(1))  // 0x0002
                _WarningRegister1LowTs = true;

            if (bits.Get(2))  // 0x0004
                _WarningRegister1LowTc = true;

            if (bits.Get(3))  // 0x0008
                _WarningRegister1LowVcc = true;

            if (bits.Get(4))  // 0x0010
                _WarningRegister1LowerVoltageRegActive = true;

            // 0020
            if (bits.Get(5))
                _WarningRegister1UpperMotorTempRegActive = true;

            // 0x0040
            if (bits.Get(6))
                _WarningRegister1UpperSinkTempRegActive = true;

            // 0x0080
            if (bits.Get(7))
                _WarningRegister1UpperControllerTempRegActive = true;

            // 0x0100
            if (bits.Get(8))
                _WarningRegister1MissingPhase = true;

            // 0x0200
            if (bits.Get(9))
                _WarningRegister1HighTm = true;

            // 0x0400
            if (bits.Get(10))
                _WarningRegister1HighTs = true;

            // 0x0800
            if (bits.Get(11))
                _WarningRegister1HighTc = true;

            // 0x1000
            if (bits.Get(12))
                _WarningRegister1Reserved1 = true;

            //0x2000
            if (bits.Get(13))
                _WarningRegister1Reserved2 = true;

            // 0x4000
            if (bits.Get(14))
                _WarningRegister1I2tLimiterActiveOrPumpPowerRegActive = true;

            // 0x8000
            if (bits.Get(15))
                _WarningRegister1SelfTestWarning = true;


            // FaultReg
            statusBytes = new byte[2];
            // Current fault register. The report text comes from DecodeFaultReg on the raw value,
            // not from these booleans.
            ByteArrayConverter.FromU16(_FaultFaultReg, statusBytes, 0, false);
            bits = new BitArray(statusBytes);

            if (bits.Get(0))  // 0x0001
                _FaultRegisterOverSpeed = true;

            if (bits.Get(1))  // 0x0002
                _FaultRegisterOverVoltage = true;

            if (bits.Get(2))  // 0x0004
                _FaultRegisterOverCurrent = true;

            if (bits.Get(3))  // 0x0008
                _FaultRegisterOverTemperature = true;

            // 0x0010
            if (bits.Get(4))
                _FaultRegisterUnderTemperature = true;

            // 0020
            if (bits.Get(5))
                _FaultRegisterDesat_Fault = true;

            // 0x0040
            if (bits.Get(6))
                _FaultRegisterEMS_Mon = true;

            // 0x0080
            if (bits.Get(7))
                _FaultRegisterMissingPhaseTimeout = true;

            // 0x0100
            if (bits.Get(8))
                _FaultRegisterPWM_Trip = true;

            // 0x0200
            if (bits.Get(9))
                _FaultRegisterEEpromFault = true;

            // 0x0400
            if (bits.Get(10))
                _FaultRegisterReserved1 = true;

            // 0x0800
            if (bits.Get(11))
                _FaultRegisterNoParameterSet = true;

            // 0x1000
            if (bits.Get(12))
                _FaultRegisterSelfTestFault = true;

            // 0x2000
            if (bits.Get(13))
                _FaultRegisterSCModeInterlock = true;

            // 0x4000
            if (bits.Get(14))
                _FaultRegisterOverloadTimeout = true;

            // 0x8000
            if (bits.Get(15))
                _FaultRegisterAccelerationTimeout = true;

            // FaultLatchedReg
            statusBytes = new byte[2];
            // Latched fault register. Unlike the booleans of the other registers, these are read
            // later by DecodeLatchedFaultRegister to decide whether the latched entry shows OK.
            ByteArrayConverter.FromU16(_FaultLatchedFaultReg, statusBytes, 0, false);
            bits = new BitArray(statusBytes);

            if (bits.Get(0))  // 0x0001
                _FaultLatchedRegisterOverSpeed = true;

            if (bits.Get(1))  // 0x0002
                _FaultLatchedRegisterOverVoltage = true;

            if (bits.Get(2))  // 0x0004
                _FaultLatchedRegisterOverCurrent = true;

            if (bits.Get(3))  // 0x0008
                _FaultLatchedRegisterOverTemperature = true;

            // 0x0010
            if (bits.Get(4))
                _FaultLatchedRegisterUnderTemperature = true;

            // 0020
            if (bits.Get(5))
                _FaultLatchedRegisterDesat_Fault = true;

            // 0x0040
            if (bits.Get(6))
                _FaultLatchedRegisterEMS_Mon = true;

            // 0x0080
            if (bits.Get(7))
                _FaultLatchedRegisterMissingPhaseTimeout = true;

            // 0x0100
            if (bits.Get(8))
                _FaultLatchedRegisterPWM_Trip = true;

            // 0x0200
            if (bits.Get(9))
                _FaultLatchedRegisterEEpromFault = true;

            // 0x0400
            if (bits.Get(10))
                _FaultLatchedRegisterReserved1 = true;

            // 0x0800
            if (bits.Get(11))
                _FaultLatchedRegisterNoParameterSet = true;

            // 0x1000
            if (bits.Get(12))
                _FaultLatchedRegisterSelfTestFault = true;

            // 0x2000
            if (bits.Get(13))
                _FaultLatchedRegisterSCModeInterlock = true;

            // 0x4000
            if (bits.Get(14))
                _FaultLatchedRegisterOverloadTimeout = true;

            // 0x8000
            if (bits.Get(15))
                _FaultLatchedRegisterAccelerationTimeout = true;

            // DiagnosticRegister
            statusBytes = new byte[2];
            // Diagnostic register. The booleans follow the DiagnosticFlags members index for
            // index, while the report uses the enum decoding.
            ByteArrayConverter.FromU16(_FaultDiagnosticRegister, statusBytes, 0, false);
            bits = new BitArray(statusBytes);

            if (bits.Get(0))  // 0x0001
                _DiagnosticRegisterEEpromInvalidMapID = true;

            if (bits.Get(1))  // 0x0002
                _DiagnosticRegisterEEpromInvalidBlockCRC = true;

            if (bits.Get(2))  // 0x0004
                _DiagnosticRegisterEEpromCombinedGainOfZero = true;

            if (bits.Get(3))  // 0x0008
                _DiagnosticRegisterSinkTemperatureSensorFault = true;

            // 0x0010
            if (bits.Get(4))
                _DiagnosticRegisterExternalReset = true;

            // 0020
            if (bits.Get(5))
                _DiagnosticFlashCalDataCRCError = true;

            // 0x0040
            if (bits.Get(6))
                _DiagnosticRegisterFlashWriteProtectFault = true;

            // 0x0080
            if (bits.Get(7))
                _DiagnosticRegisterFlashMemoryCRCBootError = true;

            // 0x0100
            if (bits.Get(8))
                _DiagnosticRegisterEEpromInvalidNumOfBytes = true;

            // 0x0200
            if (bits.Get(9))
                _DiagnosticRegisterEEpromTimeoutWarning = true;

            // 0x0400
            if (bits.Get(10))
                _DiagnosticRegisterEEpromWriteVerifyWarning = true;

            // 0x0800
            if (bits.Get(11))
                _DiagnosticRegisterEEpromLowVccWriteDisable = true;

            // 0x01000
            if (bits.Get(12))
                _DiagnosticRegisterOverSpeedTestFault = true;

            // 0x2000
            if (bits.Get(13))
                _DiagnosticRegisterWatchdogTimeout = true;

            // 0x4000
            if (bits.Get(14))
                _DiagnosticRegisterInRushThermistorWarning = true;

            // 0x8000
            if (bits.Get(15))
                _DiagnosticRegisterDualDriveCANCommsLoss = true;

            // Must come last, since it reads every parsed field and the scaling setup.
            BuildReport();
        }


        /// <summary>
        /// Values 1 to 5 are plain numbers rather than separate bits (3 is 1|2, 5 is 1|4), so
        /// status 3 prints Current_Sensor_Fault because an exact named match wins. Bits outside
        /// 0x0307 leave an unnamed remainder, and Enum.ToString then returns the decimal number, so
        /// 0x0400 gives "1024".
        /// </summary>
        [Flags]
        // ReSharper disable once InconsistentNaming
        private enum Diagnostic2Flags
        {
            IGBT_Short_Circuit_Fault = 1,
            IGBT_Open_Circuit_Fault = 2,
            Current_Sensor_Fault = 3,
            Voltage_Sensor_Fault = 4,
            Motor_Short_Circuit_Fault = 5,
            Motor_Open_Circuit_Warning = 0x0100,
            IGBT_Open_Circuit_Warning = 0x0200,
        }

        /// <summary>
        /// One member per bit for all sixteen bits, so any nonzero ushort formats as a
        /// comma-separated list of names and never as a bare number.
        /// </summary>
        [Flags]
        private enum DiagnosticFlags
        {
            EEPROM_Invalid_Map_ID = 0x0001,
            EEPROM_Invalid_BLock_CRC = 0x0002,
            EEPROM_Combined_Gain_Zero = 0x0004,
            Sink_Temp_Sensor_Fault = 0x0008,
            External_Reset = 0x0010,
            FLASH_Cal_Data_CRC_Error = 0x0020,
            FLASH_Write_Protect_Fault = 0x0040,
            FLASH_CRC_Boot_Error = 0x0080,
            EEPROM_Invalid_Num_of_Bytes = 0x0100,
            EEPROM_Timeout = 0x0200,
            EEPROM_Write_Verifiy = 0x0400,
            EEPROM_LowVcc = 0x0800,
            Over_speed_Test_Fault = 0x1000,
            Watchdog_Timeout = 0x2000,
            Inrush_Thermister = 0x4000,
            Internal_Comms_Loss = 0x8000,
        }

        private bool _DiagnosticFlashCalDataCRCError;
        private bool _DiagnosticRegisterDualDriveCANCommsLoss;
        private bool _DiagnosticRegisterEEpromCombinedGainOfZero;
        private bool _DiagnosticRegisterEEpromInvalidBlockCRC;
        private bool _DiagnosticRegisterEEpromInvalidMapID;
        private bool _DiagnosticRegisterEEpromInvalidNumOfBytes;
        private bool _DiagnosticRegisterEEpromLowVccWriteDisable;
        private bool _DiagnosticRegisterEEpromTimeoutWarning;
        private bool _DiagnosticRegisterEEpromWriteVerifyWarning;
        private bool _DiagnosticRegisterExternalReset;
        private bool _DiagnosticRegisterFlashMemoryCRCBootError;
        private bool _DiagnosticRegisterFlashWriteProtectFault;
        private bool _DiagnosticRegisterInRushThermistorWarning;
        private bool _DiagnosticRegisterOverSpeedTestFault;
        private bool _DiagnosticRegisterSinkTemperatureSensorFault;
        private bool _DiagnosticRegisterWatchdogTimeout;
        /// <summary>
        /// Raw register and measurement values, read once in the constructor and reused by
        /// BuildReport.
        /// </summary>
        private readonly ushort _FaultControllerTemperature;
        private readonly ushort _FaultCount;
        private readonly ushort _FaultDiagnostic2Register;

        private readonly ushort _FaultDiagnosticRegister;
        private readonly int _FaultDriveRunSeconds;
        private readonly int _FaultElapsedSeconds;
        private readonly ushort _FaultFaultReg;
        private readonly ushort _FaultFilteredRotorSpeed;
        private readonly ushort _FaultFlux;
        private readonly ushort _FaultLatchedFaultReg;
        /// <summary>
        /// Readonly because they are set only in the constructor; DecodeLatchedFaultRegister reads
        /// them to choose between the OK item and the decoded register.
        /// </summary>
        private readonly bool _FaultLatchedRegisterAccelerationTimeout;
        private readonly bool _FaultLatchedRegisterDesat_Fault;
        private readonly bool _FaultLatchedRegisterEEpromFault;
        private readonly bool _FaultLatchedRegisterEMS_Mon;
        private readonly bool _FaultLatchedRegisterMissingPhaseTimeout;
        private readonly bool _FaultLatchedRegisterNoParameterSet;
        private readonly bool _FaultLatchedRegisterOverCurrent;
        private readonly bool _FaultLatchedRegisterOverloadTimeout;
        private readonly bool _FaultLatchedRegisterOverSpeed;
        private readonly bool _FaultLatchedRegisterOverTemperature;
        private readonly bool _FaultLatchedRegisterOverVoltage;
        private readonly bool _FaultLatchedRegisterPWM_Trip;
        /// <summary>
        /// This reserved flag is set by the constructor but is not part of the else-if chain in
        /// DecodeLatchedFaultRegister.
        /// </summary>
        private bool _FaultLatchedRegisterReserved1;
        private readonly bool _FaultLatchedRegisterSCModeInterlock;
        private readonly bool _FaultLatchedRegisterSelfTestFault;
        private readonly bool _FaultLatchedRegisterUnderTemperature;
        private readonly ushort _FaultLinkCurrent;
        private readonly ushort _FaultLinkPower;
        private readonly ushort _FaultLinkVoltage;
        private ushort _FaultLog_CRC;

        private readonly ushort _FaultMotorTemperature;
        private readonly ushort _FaultPhaseACurrent;
        private readonly ushort _FaultPhaseBCurrent;
        private readonly int _FaultPoweredSeconds;

        private bool _FaultRegisterAccelerationTimeout;
        private bool _FaultRegisterDesat_Fault;
        private bool _FaultRegisterEEpromFault;
        private bool _FaultRegisterEMS_Mon;
        private bool _FaultRegisterMissingPhaseTimeout;
        private bool _FaultRegisterNoParameterSet;
        private bool _FaultRegisterOverCurrent;
        private bool _FaultRegisterOverloadTimeout;
        private bool _FaultRegisterOverSpeed;
        private bool _FaultRegisterOverTemperature;
        private bool _FaultRegisterOverVoltage;
        private bool _FaultRegisterPWM_Trip;
        private bool _FaultRegisterReserved1;
        private bool _FaultRegisterSCModeInterlock;
        private bool _FaultRegisterSelfTestFault;
        private bool _FaultRegisterUnderTemperature;
        private readonly ushort _FaultReserved2;
        private readonly ushort _FaultRotorAngle;
        private readonly ushort _FaultRotorSpeedRef;
        private readonly ushort _FaultSinkTemperature;
        private readonly ushort _FaultStartStopCycles;

        private readonly ushort _FaultSystemStatusReg1;
        private readonly ushort _FaultSystemStatusReg2;
        private readonly ushort _FaultTotalCount;
        private readonly ushort _FaultUnfilteredRotorSpeed;
        private readonly ushort _FaultVccSupply;
        private readonly ushort _FaultWarningRegister1;
        private bool _SystemStatus1AboveOverloadSpeed;
        private bool _SystemStatus1AboveRampSpeed;
        private bool _SystemStatus1Accelerating;
        private bool _SystemStatus1ChangesUnstored;
        private bool _SystemStatus1Decelerating;
        private bool _SystemStatus1DevelopmentMode;
        private bool _SystemStatus1FactorySettings;
        private bool _SystemStatus1FlashDownLoadMode;

        /// <summary>
        /// Two-bit value from 0 to 3, built from bits 6 and 7, matching the four control-method
        /// cases in DecodeSystemStatus01Reg.
        /// </summary>
        private int _SystemStatus1InControlMode;
        private bool _SystemStatus1NormalSpeed;
        private int _SystemStatus1Reserved2;
        private bool _SystemStatus1SerialEnableInput;
        private bool _SystemStatus1ServiceMode;
        private bool _SystemStatus1StandbyActive;
        private bool _SystemStatus2Alarm;
        /// <summary>
        /// Five-bit state from 0 to 31, built from indices 8 to 12.
        /// </summary>
        private int _SystemStatus2FSM;
        private bool _SystemStatus2FSMTimeout;
        private bool _SystemStatus2LowerPowerRegActive;
        private bool _SystemStatus2LowLinkVoltage;

        private bool _SystemStatus2MasterDualDrive;
        private bool _SystemStatus2Reserved;
        private bool _SystemStatus2ResetPending;
        private bool _SystemStatus2SlaveDualDrive;
        private bool _SystemStatus2UpperPowerRegActive;

        private bool _SystemStatus2UpperVoltageRegActive;
        private bool _SystemStatus2Warning;
        private bool _WarningRegister1HighTc;
        private bool _WarningRegister1HighTm;
        private bool _WarningRegister1HighTs;

        private bool _WarningRegister1I2tLimiterActiveOrPumpPowerRegActive;
        private bool _WarningRegister1LowerVoltageRegActive;
        private bool _WarningRegister1LowTc;
        private bool _WarningRegister1LowTm;

        private bool _WarningRegister1LowTs;

        private bool _WarningRegister1LowVcc;
        private bool _WarningRegister1MissingPhase;
        private bool _WarningRegister1Reserved1;
        private bool _WarningRegister1Reserved2;
        private bool _WarningRegister1SelfTestWarning;

        private bool _WarningRegister1UpperControllerTempRegActive;
        private bool _WarningRegister1UpperMotorTempRegActive;
        private bool _WarningRegister1UpperSinkTempRegActive;

        /// <summary>
        /// Created fresh in BuildReport; it is null until then, which does not show outside because
        /// the constructor calls BuildReport.
        /// </summary>
        private List<DecodedFaultLogItem> _items;
        public string ReportData { get; } = string.Empty;

        /// <summary>
        /// Returns the list itself, not a copy, so a caller that adds or removes items changes this
        /// instance's report.
        /// </summary>
        public List<DecodedFaultLogItem> Items => _items;

        /// <summary>
        /// The text is empty when the register is zero; otherwise it holds the enum names with
        /// underscores turned into spaces.
        /// </summary>
        private void DecodeDiagnostic2Register()
        {
            string newItem = DecodeDiagnostic2Reg(_FaultDiagnostic2Register);
            _items.Add(new DecodedFaultLogItem("Diagnostic Reg 02", _FaultDiagnostic2Register, newItem));
        }

        /// <summary>
        /// Same as the second diagnostic register but with DiagnosticFlags, whose one-name-per-bit
        /// layout means every set bit is named.
        /// </summary>
        private void DecodeDiagnosticRegister()
        {
            string newItem = DecodeDiagnosticReg(_FaultDiagnosticRegister);
            _items.Add(new DecodedFaultLogItem("Diagnostic Reg 01", _FaultDiagnosticRegister, newItem));
        }

        /// <summary>
        /// The displayed text lists every set bit, including the reserved 0x0400 bit as "Reserved".
        /// </summary>
        private void DecodeFaultRegister()
        {
            string newItem = DecodeFaultReg(_FaultFaultReg);
            _items.Add(new DecodedFaultLogItem("Fault Reg", _FaultFaultReg, newItem));
        }

        /// <summary>
        /// Shows OK only when none of the fifteen checked latched booleans is set. Otherwise it
        /// decodes the whole latched register with the same token decoder used for the current
        /// fault register.
        /// </summary>
        private void DecodeLatchedFaultRegister()
        {
            // The else-if chain stops at the first set flag. Every branch only clears isOK, so the
            // order does not change the result, only how many checks run.
            bool isOK = true;

            // FaultReg
            if (_FaultLatchedRegisterOverSpeed)
            {
                isOK = false;
            }

            else if (_FaultLatchedRegisterOverVoltage)
            {
                isOK = false;
            }

            else if (_FaultLatchedRegisterOverCurrent)
            {
                isOK = false;
            }

            else if (_FaultLatchedRegisterOverTemperature)
            {
                isOK = false;
            }

            else if (_FaultLatchedRegisterUnderTemperature)
            {
                isOK = false;
            }

            else if (_FaultLatchedRegisterDesat_Fault)
            {
                isOK = false;
            }

            else if (_FaultLatchedRegisterEMS_Mon)
            {
                isOK = false;
            }

            else if (_FaultLatchedRegisterMissingPhaseTimeout)
            {
                isOK = false;
            }

            else if (_FaultLatchedRegisterPWM_Trip)
            {
                isOK = false;
            }

            else if (_FaultLatchedRegisterEEpromFault)
            {
                isOK = false;
            }

            else if (_FaultLatchedRegisterNoParameterSet)
            {
                isOK = false;
            }

            else if (_FaultLatchedRegisterSelfTestFault)
            {
                isOK = false;
            }

            else if (_FaultLatchedRegisterSCModeInterlock)
            {
                isOK = false;
            }

            else if (_FaultLatchedRegisterOverloadTimeout)
            {
                isOK = false;
            }

            else if (_FaultLatchedRegisterAccelerationTimeout)
            {
                isOK = false;
            }

            // Index 10 is not in the chain, so a latched register with only that bit set still
            // produces the OK item, which carries no register value.
            if (isOK)
            {
                _items.Add(new DecodedFaultLogItem("Latched Fault", DecodedFaultLogItemSystemStatus.OK));
            }
            else
            {
                // Reuses DecodeFaultReg because the constructor maps the latched register with the
                // same bit names as the fault register; 0x0009 gives "OVER-TEMP OVER-SPEED".
                string newItem = DecodeFaultReg(_FaultLatchedFaultReg);
                _items.Add(new DecodedFaultLogItem("Latched Fault", _FaultLatchedFaultReg, newItem));
            }
        }

        /// <summary>
        /// Tokens from DecodeWarningReg come from its own mask table and do not depend on the
        /// WarningRegister1 booleans.
        /// </summary>
        private void DecodeWarningRegister()
        {
            string newItem = DecodeWarningReg(_FaultWarningRegister1);
            _items.Add(new DecodedFaultLogItem("Warning Reg", _FaultWarningRegister1, newItem));
        }

        private void DecodeSystemStatus02()
        {
            string newItem = DecodeSystemStatus02Reg(_FaultSystemStatusReg2);
            _items.Add(new DecodedFaultLogItem("Sys Status 02", _FaultSystemStatusReg2, newItem));
        }

        private void DecodeSystemStatus01()
        {
            string newItem = DecodeSystemStatus01Reg(_FaultSystemStatusReg1);
            _items.Add(new DecodedFaultLogItem("Sys Status 01", _FaultSystemStatusReg1, newItem));
        }

        /// <summary>
        /// Builds the report in display order: counters and times, status and warning registers,
        /// latched then current fault, totals, diagnostic registers, a separator line and the
        /// scaled measurements. Reordering these calls reorders the rows a caller sees.
        /// </summary>
        private void BuildReport()
        {
            // A new list each time, so calling this again would replace the report rather than
            // append to it.
            _items = new List<DecodedFaultLogItem>();

            _items.Add(new DecodedFaultLogItem("Fault Number", _FaultCount));
            _items.Add(new DecodedFaultLogItem("Drive Run Seconds", _FaultDriveRunSeconds, DecodeTime(_FaultDriveRunSeconds)));
            _items.Add(new DecodedFaultLogItem("Drive Powered Sec.", _FaultPoweredSeconds, DecodeTime(_FaultPoweredSeconds)));
            _items.Add(new DecodedFaultLogItem("Start/Stop Count", _FaultStartStopCycles));

            DecodeSystemStatus01();
            DecodeSystemStatus02();
            DecodeWarningRegister();
            DecodeLatchedFaultRegister();
            DecodeFaultRegister();

            _items.Add(new DecodedFaultLogItem("Fault Total Count", _FaultTotalCount));
            // Only the elapsed time also gets an "Actual" timestamp from DecodeTime.
            _items.Add(new DecodedFaultLogItem("Elapsed Secs", _FaultElapsedSeconds, DecodeTime(_FaultElapsedSeconds, true)));

            DecodeDiagnosticRegister();
            DecodeDiagnostic2Register();

            // A label-only item used as a visual divider before the measurements.
            _items.Add(new DecodedFaultLogItem("=========================="));
            DecodeDiagnosticValues();
        }

        /// <summary>
        /// Each measurement pairs the raw ushort with its Q15 conversion against the matching
        /// full-scale value. Frequency, current, voltage, power, temperature and Vcc use the
        /// supplied factors, the angle uses ANGLE_FSV, and Flux and Reserved are shown raw.
        /// </summary>
        private void DecodeDiagnosticValues()
        {
            // With freqFsv 100, a raw 0x2000 (8192) gives 8192*100/32768 = 25 Hz.
            _items.Add(CreateScaledFaultLogItem("Speed Ref", _FaultRotorSpeedRef, Q15ToDouble(_FaultRotorSpeedRef, freqFsv), "Hz"));
            _items.Add(CreateScaledFaultLogItem("Rotor Speed", _FaultFilteredRotorSpeed, Q15ToDouble(_FaultFilteredRotorSpeed, freqFsv), "Hz"));
            _items.Add(CreateScaledFaultLogItem("Fault Link Current", _FaultLinkCurrent, Q15ToDouble(_FaultLinkCurrent, currentFsv), "A"));
            _items.Add(CreateScaledFaultLogItem("Fault Link Voltage", _FaultLinkVoltage, Q15ToDouble(_FaultLinkVoltage, voltageFsv), "V"));
            // Power uses the product of the voltage and current full scales, so raw 0x4000 with
            // powerFsv 20000 gives 10000 W.
            _items.Add(CreateScaledFaultLogItem("Fault Link Power", _FaultLinkPower, Q15ToDouble(_FaultLinkPower, powerFsv), "W"));
            _items.Add(CreateScaledFaultLogItem("Motor Temp", _FaultMotorTemperature, Q15ToDouble(_FaultMotorTemperature, tempFsv), "C"));
            _items.Add(CreateScaledFaultLogItem("Sink Temp", _FaultSinkTemperature, Q15ToDouble(_FaultSinkTemperature, tempFsv), "C"));
            _items.Add(CreateScaledFaultLogItem("Controller Temp", _FaultControllerTemperature, Q15ToDouble(_FaultControllerTemperature, tempFsv), "C"));
            _items.Add(CreateScaledFaultLogItem("Vcc Supply", _FaultVccSupply, Q15ToDouble(_FaultVccSupply, analogueFsv), "V"));
            _items.Add(CreateScaledFaultLogItem("Sampled Rotor Speed", _FaultUnfilteredRotorSpeed, Q15ToDouble(_FaultUnfilteredRotorSpeed, freqFsv), "Hz"));
            // A raw 0xC000 (49152) is negative: -(65536-49152)*180/32768 = -90 degrees.
            _items.Add(CreateScaledFaultLogItem("Rotor Angle", _FaultRotorAngle, Q15ToDouble(_FaultRotorAngle, ANGLE_FSV), "deg"));
            _items.Add(new DecodedFaultLogItem("Flux", _FaultFlux));
            _items.Add(CreateScaledFaultLogItem("Phase A Current", _FaultPhaseACurrent, Q15ToDouble(_FaultPhaseACurrent, currentFsv), "A"));
            _items.Add(CreateScaledFaultLogItem("Phase B Current", _FaultPhaseBCurrent, Q15ToDouble(_FaultPhaseBCurrent, currentFsv), "A"));
            _items.Add(new DecodedFaultLogItem("Reserved", _FaultReserved2));
        }

        /// <summary>
        /// The caller computes the scaled value even when no factors were supplied, where it is
        /// usually 0 because the fsv is 0. In that case this method drops the value and its unit,
        /// so only the raw value is shown.
        /// </summary>
        private DecodedFaultLogItem CreateScaledFaultLogItem(string propertyName, ushort value, double scaledValue, string scaledValueUnit)
        {
            DecodedFaultLogItem item;

            if (scalingFactorsAvailable)
            {
                item = new DecodedFaultLogItem(propertyName, value, scaledValue, scaledValueUnit);
            }
            else
            {
                item = new DecodedFaultLogItem(propertyName, value);
            }

            return item;
        }

        // Fault_reg
        // Decode the fault register.  Indication of  multiple types of faults are occasionally observed 
        // (ie. both over voltage and under voltage) so code is not necessarily appropriate
        private static string DecodeFaultReg(int fault)
        {
            // Tokens are appended from bit 15 down to bit 0, one per set bit, so 0x8001 gives
            // "ACCEL_T/O OVER-SPEED". An empty string means no bit was set.
            StringBuilder tokenList = new StringBuilder();

            // FaultReg
            // 0x8000 Acceleration timeout
            if ((fault & (ushort)Q15_DIVISOR) != 0)
                AppendToken(tokenList, "ACCEL_T/O");

            // 0x4000 Overload timeout
            if ((fault & 0x4000) != 0)
                AppendToken(tokenList, "OVERLOAD_T/O");

            // 0x2000 SC Mode Interlock
            if ((fault & 0x2000) != 0)
                AppendToken(tokenList, "SC_MODE_INTERLOCK");

            // 0x1000 Self Test
            if ((fault & 0x1000) != 0)
                AppendToken(tokenList, "SELF_TEST_FAULT");

            // 0x0800 No Parameter Set
            if ((fault & 0x0800) != 0)
                AppendToken(tokenList, "NO_PARAM_SET");

            // 0x0400
            if ((fault & 0x0400) != 0)
                AppendToken(tokenList, "Reserved");

            // 0x0200 EEprom Fault
            if ((fault & 0x0200) != 0)
                AppendToken(tokenList, "EEPROM_FAULT");


            // 0x0100 PWM Trip
            if ((fault & 0x0100) != 0)
                AppendToken(tokenList, "PWM_TRIP");

            // 0x0080 Missing phase Timeout
            if ((fault & 0x0080) != 0)
                AppendToken(tokenList, "MISSING_PHASE_T/O");

            // 0x0040 EMS
            if ((fault & 0x0040) != 0)
                AppendToken(tokenList, "EMS");

            // 0x0020 Desat
            if ((fault & 0x0020) != 0)
                AppendToken(tokenList, "DESAT");

            // 0x0010 Under Temperature
            if ((fault & 0x0010) != 0)
                AppendToken(tokenList, "UNDER-TEMP");

            // 0x0008 Over Temperature
            if ((fault & 0x0008) != 0)
                AppendToken(tokenList, "OVER-TEMP");

            // 0x0004 Over Current
            if ((fault & 0x0004) != 0)
                AppendToken(tokenList, "OVER-CURRENT");

            // 0x0002 Over Voltage
            if ((fault & 0x0002) != 0)
                AppendToken(tokenList, "OVER-VOLTAGE");

            // 0x0001 Over Speed
            if ((fault & 0x0001) != 0)
                AppendToken(tokenList, "OVER-SPEED");

            return tokenList.ToString();
        }

        // SystemStatus1Reg
        // Decode the fault system 1 status register.  Indication of  multiple types of faults are occasionally observed 
        // (ie. both over voltage and under voltage) so code is not necessarily appropriate
        private static string DecodeSystemStatus01Reg(int status)
        {
            // Walks the bits from 15 down to 0, except that bits 6 and 7 are decoded together as a
            // control method, placed between the 0x0100 and 0x0020 checks.
            StringBuilder tokenList = new StringBuilder();

            // 0x8000 Changes Unstored
            if ((status & (ushort)Q15_DIVISOR) != 0)
                AppendToken(tokenList, "Changes");

            // 0x4000 Factory Default Settings
            if ((status & 0x4000) != 0)
                AppendToken(tokenList, "Factory_Settings");

            // 0x2000
            if ((status & 0x2000) != 0)
                AppendToken(tokenList, "Res1");

            // 0x1000
            if ((status & 0x1000) != 0)
                AppendToken(tokenList, "Res2");

            // 0x0800 Flash Download Mode
            if ((status & 0x0800) != 0)
                AppendToken(tokenList, "Flash_Download_Mode");

            // 0x0400 Serial Enable Switch
            if ((status & 0x0400) != 0)
                AppendToken(tokenList, "Serial_Enable_Switch");

            // 0x0200 Development Mode
            if ((status & 0x0200) != 0)
                AppendToken(tokenList, "Development_Mode");

            // 0x0100 Service Mode
            if ((status & 0x0100) != 0)
                AppendToken(tokenList, "Service_Mode");

            // 0x00C0 Control Method
            switch ((status & 0xC0) >> 6)
            {
                // The two-bit value can only be 0 to 3, so one control-method token is always
                // appended, even for a zero register: status 0 returns "No-Control".
                case 0:
                    AppendToken(tokenList, "No-Control");
                    break;

                case 1:
                    AppendToken(tokenList, "Serial");
                    break;

                case 2:
                    AppendToken(tokenList, "Parallel");
                    break;

                case 3:
                    AppendToken(tokenList, "Momentary");
                    break;
            }

            // 0x0020 Above Overload Speed
            if ((status & 0x0020) != 0)
                AppendToken(tokenList, "Above_Overload_Speed");

            // 0x0010 Above Ramp Speed
            if ((status & 0x0010) != 0)
                AppendToken(tokenList, "Above_Ramp_Speed");

            // 0x0008 Normal Speed
            if ((status & 0x0008) != 0)
                AppendToken(tokenList, "Normal");

            // 0x0004 Standby
            if ((status & 0x0004) != 0)
                AppendToken(tokenList, "Standby");

            // 0x0002 Accelerating
            if ((status & 0x0002) != 0)
                AppendToken(tokenList, "Accel");

            // 0x0001 Decelerating
            if ((status & 0x0001) != 0)
                AppendToken(tokenList, "Decel");

            // Example: 0x8048 gives "Changes Serial Normal".
            return tokenList.ToString();
        }

        // SystemStatus2Reg
        // Decode the fault system 2 status register.  Indication of  multiple types of faults are occasionally observed 
        // (ie. both over voltage and under voltage) so code is not necessarily appropriate
        private static string DecodeSystemStatus02Reg(int status)
        {
            // Same high-to-low order, with bits 8 to 11 decoded as one state. Bit 12 (0x1000) has
            // no check here and adds no token.
            StringBuilder tokenList = new StringBuilder();

            // 0x8000 Master Dual Drive
            if ((status & (ushort)Q15_DIVISOR) != 0)
                AppendToken(tokenList, "Master");

            // 0x4000 Slave Dual Drive
            if ((status & 0x4000) != 0)
                AppendToken(tokenList, "Slave");

            // 0x2000
            if ((status & 0x2000) != 0)
                AppendToken(tokenList, "FSM_Timeout");


            // 0x0F00 FSM State
            switch ((status & 0x0F00) >> 8)
            {
                // The state switch runs for every value, so a zero register returns "Stopped"
                // rather than an empty string.
                case 0:
                    AppendToken(tokenList, "Stopped");
                    break;

                case 1:
                    AppendToken(tokenList, "Open_Loop_Accel");
                    break;

                case 2:
                    AppendToken(tokenList, "Open_Loop_Decel");
                    break;

                case 3:
                    AppendToken(tokenList, "BiPhaseAccel");
                    break;

                case 4:
                    AppendToken(tokenList, "BiPhaseDecel");
                    break;

                case 5:
                    AppendToken(tokenList, "Running");
                    break;

                case 6:
                    AppendToken(tokenList, "Decel");
                    break;

                case 7:
                    AppendToken(tokenList, "Parking");
                    break;

                case 8:
                    AppendToken(tokenList, "Power_Brownout");
                    break;

                // States 10 to 15 match no case and append nothing, so 0x0A00 alone yields an
                // empty string.
                case 9:
                    AppendToken(tokenList, "Restart_Delay");
                    break;
            }

            // 0x0080 Alarm active
            if ((status & 0x0080) != 0)
                AppendToken(tokenList, "Alarm");

            // 0x0040 Warning active
            if ((status & 0x0040) != 0)
                AppendToken(tokenList, "Warning");

            // 0x0020 Reset Pending
            if ((status & 0x0020) != 0)
                AppendToken(tokenList, "Reset_Pending");

            // 0x0010 Service Requested
            if ((status & 0x0010) != 0)
                AppendToken(tokenList, "Service Due");

            // 0x0008 Voltage Low
            if ((status & 0x0008) != 0)
                AppendToken(tokenList, "Low Link Voltage");


            // 0x0004 Upper voltage reg active
            if ((status & 0x0004) != 0)
                AppendToken(tokenList, "Upper_Voltage_Reg");

            // 0x0002 Lower Power reg active
            if ((status & 0x0002) != 0)
                AppendToken(tokenList, "Lower_Power_Reg");

            // 0x0001 Upper power reg active
            if ((status & 0x0001) != 0)
                AppendToken(tokenList, "Upper_Power_Reg");

            // Example: 0x0580 gives "Running Alarm". The tokens "Service Due" and "Low Link
            // Voltage" contain spaces, so this output cannot be split back into tokens on spaces.
            return tokenList.ToString();
        }

        // Diag2Reg
        // Decode the fault diagnostics register.  Indication of  multiple types of faults are occasionally observed 
        // (ie. both over voltage and under voltage) so code is not necessarily appropriate
        private static string DecodeDiagnostic2Reg(ushort status)
        {
            // Casting any ushort to the enum is allowed even when bits have no name; formatting
            // decides how those bits appear.
            Diagnostic2Flags flags = (Diagnostic2Flags)status;

            // Needed because a zero flags value with no zero-named member formats as "0";
            // returning "" keeps a clear register blank.
            if (status == 0)
                return "";

            // Replace changes only the underscores inside names, leaving the ", " separator
            // between names intact; 0x0100 gives "Motor Open Circuit Warning".
            return flags.ToString().Replace("_", " ");
        }

        // DiagReg
        // Decode the fault diagnostics register.  Indication of  multiple types of faults are occasionally observed 
        // (ie. both over voltage and under voltage) so code is not necessarily appropriate
        private static string DecodeDiagnosticReg(ushort status)
        {
            DiagnosticFlags flags = (DiagnosticFlags)status;

            // Same zero handling as the second diagnostic register, so a clear register shows
            // blank rather than "0".
            if (status == 0)
                return "";

            // 0x0001 gives "EEPROM Invalid Map ID"; several set bits produce comma-separated
            // names.
            return flags.ToString().Replace("_", " ");
        }

        // WarningReg
        // Decode the fault warning register.  Indication of  multiple types of faults are occasionally observed 
        // (ie. both over voltage and under voltage) so code is not necessarily appropriate
        private static string DecodeWarningReg(int status)
        {
            // High-to-low order, as in the other token decoders; 0x0208 gives "HighTM LowVcc".
            StringBuilder tokenList = new StringBuilder();


            // 0x8000 Eeprom Warning
            if ((status & (ushort)Q15_DIVISOR) != 0)
                AppendToken(tokenList, "EEPROM_Warning");

            // 0x4000 PP Reg Active
            if ((status & 0x4000) != 0)
                AppendToken(tokenList, "PPReg");

            // 0x2000 Tw Low Warning
            if ((status & 0x2000) != 0)
                AppendToken(tokenList, "LowTW");

            // 0x1000 Tw High Warning
            if ((status & 0x1000) != 0)
                AppendToken(tokenList, "HighTW");

            // 0x0800 Tc High Warning
            if ((status & 0x0800) != 0)
                AppendToken(tokenList, "HighTC");

            // 0x0400 Ts High Warning
            if ((status & 0x0400) != 0)
                AppendToken(tokenList, "HighTS");

            // 0x0200 Tm High Warning
            if ((status & 0x0200) != 0)
                AppendToken(tokenList, "HighTM");

            // 0x0100 Missing Phase
            if ((status & 0x0100) != 0)
                AppendToken(tokenList, "Missing_Phase");

            // 0x0080 UTC Reg Active
            if ((status & 0x0080) != 0)
                AppendToken(tokenList, "UTCReg");

            // 0x0040 UTS Reg Active
            if ((status & 0x0040) != 0)
                AppendToken(tokenList, "UTSReg");

            // 0x0020 UTM Reg Active
            if ((status & 0x0020) != 0)
                AppendToken(tokenList, "UTMReg");

            // 0x0010 Lower V Reg Active
            if ((status & 0x0010) != 0)
                AppendToken(tokenList, "LVReg");

            // 0x0008 Low Vcc
            if ((status & 0x0008) != 0)
                AppendToken(tokenList, "LowVcc");

            // 0x0004 Tc Low Warning
            if ((status & 0x0004) != 0)
                AppendToken(tokenList, "LowTC");

            // 0x0002 Ts Low Warning
            if ((status & 0x0002) != 0)
                AppendToken(tokenList, "LowTS");

            // 0x0001 Tm Low Warning
            if ((status & 0x0001) != 0)
                AppendToken(tokenList, "LowTM");

            return tokenList.ToString();
        }

        /// <summary>
        /// Append a string onto a tokenList
        /// Precede the token with a space if the token list is already non-empty.
        /// </summary>
        /// <param name="tokenList">The token list.</param>
        /// <param name="token">The token to append.</param>
        private static void AppendToken(StringBuilder tokenList, string token)
        {
            if (tokenList.Length > 0)
                tokenList.Append(' ');

            tokenList.Append(token);
        }

        /// <summary>
        /// Splits a second count into days, hours, minutes and seconds. With addActual it also
        /// appends the same duration added to a fixed base date, formatted by DateTime's default
        /// ToString for the current culture.
        /// </summary>
        private static string DecodeTime(int time, bool addActual = false)
        {
            // Example: 90061 gives sec 1, then 1501 minutes gives min 1, then 25 hours gives hr 1
            // and days 1, printed "1 days 01:01:01". Negative input keeps negative remainders,
            // since C# % takes the sign of the dividend.
            int sec = time % 60;
            time /= 60;
            int min = time % 60;
            time /= 60;
            int hr = time % 24;
            time /= 24;
            int days = time;
            // TimeSpan combines the parts, so the sum equals the base date plus the original
            // second count.
            DateTime actual = new DateTime(2000, 1, 1) + new TimeSpan(days, hr, min, sec);
            string format = "{0:d} days {1:00}:{2:00}:{3:00}";

            if (addActual)
            {
                format = "{0:d} days {1:00}:{2:00}:{3:00} Actual {4}";
            }

            // Arguments 0 to 3 fill both formats; argument 4 appears only in the addActual format.
            return string.Format(format, days, hr, min, sec, actual);
        }

        /// <summary>
        /// A null argument is the normal no-scaling case. Every full-scale value becomes 0, so the
        /// Q15 conversions yield 0 and CreateScaledFaultLogItem leaves scaled values out.
        /// </summary>
        private void SetScalingFactors(InverterFaultLogScalingFactors scalingFactors)
        {
            if (scalingFactors != null)
            {
                scalingFactorsAvailable = true;
                freqFsv = scalingFactors.FrequencyFsv;
                voltageFsv = scalingFactors.VoltageFsv;
                currentFsv = scalingFactors.CurrentFsv;
                tempFsv = scalingFactors.TemperatureFsv;
                analogueFsv = scalingFactors.AnalogueFsv;
            }
            else
            {
                scalingFactorsAvailable = false;
                freqFsv = 0;
                voltageFsv = 0;
                currentFsv = 0;
                tempFsv = 0;
                analogueFsv = 0;
            }

            // Computed after both branches, so it is 0 without factors; it is an int product of
            // the two values.
            powerFsv = voltageFsv * currentFsv;
        }

        /// <summary>
        /// Float Q15 conversion for an int argument. A value below 32768, including any negative
        /// int, is scaled directly, so -16384 with fsv 2 gives -1. Values from 32768 up are read as
        /// 16-bit two's complement.
        /// </summary>
        private static float Q15ToReal(int value, int fsv)
        {
            float returnValue;

            float doubleValue = value;

            if (value < Q15_DIVISOR)
            {
                returnValue = (doubleValue * fsv) / Q15_DIVISOR;
            }
            else
            {
                returnValue = 0 - ((HI_WORD - doubleValue) * fsv) / Q15_DIVISOR;
            }

            return returnValue;
        }

        /// <summary>
        /// Interprets the ushort as signed Q15. The result runs from -fsv at 0x8000 to just under
        /// +fsv at 0x7FFF, and this overload serves every scaled report row.
        /// </summary>
        private static double Q15ToDouble(ushort value, int fsv)
        {
            double returnValue;

            double doubleValue = value;

            // Example with fsv 400: 16384 gives 16384*400/32768 = 200.
            if (value < Q15_DIVISOR)
            {
                returnValue = (doubleValue * fsv) / Q15_DIVISOR;
            }
            else
            {
                // Example with fsv 400: 49152 gives -(65536-49152)*400/32768 = -200, and 0x8000
                // gives -400.
                returnValue = 0 - ((HI_WORD - doubleValue) * fsv) / Q15_DIVISOR;
            }

            return returnValue;
        }

        /// <summary>
        /// Same arithmetic for an int input. Values from 32768 to 65535 are treated as 16-bit
        /// negatives, while a negative int takes the first branch and is scaled as it is.
        /// </summary>
        private static double Q15ToDouble(int value, int fsv)
        {
            double returnValue;

            double doubleValue = value;

            if (value < Q15_DIVISOR)
            {
                returnValue = (doubleValue * fsv) / Q15_DIVISOR;
            }
            else
            {
                returnValue = 0 - ((HI_WORD - doubleValue) * fsv) / Q15_DIVISOR;
            }

            return returnValue;
        }

        /// <summary>
        /// Float counterpart of the ushort double overload, with the same ranges at float
        /// precision.
        /// </summary>
        private static float Q15ToReal(ushort value, int fsv)
        {
            float returnValue;

            float floatValue = value;

            if (value < Q15_DIVISOR)
            {
                returnValue = (floatValue * fsv) / Q15_DIVISOR;
            }
            else
            {
                returnValue = 0 - ((HI_WORD - floatValue) * fsv) / Q15_DIVISOR;
            }

            return returnValue;
        }
    }
}
