/*
 * Holds the drive's register addresses as named int constants, listed mostly in ascending address
 * order. PumpMessageDispatcher passes them to the Modbus driver's read and write calls and exposes
 * several as ushort properties, so every value used that way must fit in 16 bits. The gap to the
 * next declared constant shows how many addresses an entry may span. A few entries sit out of
 * numeric order, and one pair shares an address.
 */
namespace PumpUpdater
{
    /// <summary>
    /// Only constants are declared, so callers use DriveRegisters.Name without an instance; the
    /// class is not static, so an instance can still be created.
    /// </summary>
    public class DriveRegisters
    {
        /// <summary>
        /// Addresses 0x00 to 0xE0 form the lowest block. Gaps such as 0x10 to 0x20 after
        /// ApplicationName leave sixteen undeclared addresses, so check the span an entry occupies
        /// before placing a new constant inside it.
        /// </summary>
        public const int SlaveSignature = 0x00;
        public const int DeviceType = 0x04;
        public const int CommonRegisterMapId = 0x05;
        public const int LocalRegisterMapId = 0x06;
        public const int ApplicationName = 0x10;
        public const int ParameterSetDrawingNum = 0x20;
        public const int ParameterSetProgrammingDate = 0x28;
        public const int ControlSoftwareDrawingNum = 0x30;
        public const int ControlSoftwareProgrammingDate = 0x38;
        public const int FrequencyFsv = 0x40;
        public const int VoltageFsv = 0x41;
        public const int CurrentFsv = 0x42;
        public const int TemperatureFsv = 0x43;
        public const int AnalogueFsv = 0x44;
        public const int SystemCommand = 0x50;
        /// <summary>
        /// PumpMessageDispatcher writes only ConfigCommand, not SystemCommand. It writes 0 to
        /// clear, 1 to store parameter changes, 2 to restore factory defaults and 3 for a general
        /// reset.
        /// </summary>
        public const int ConfigCommand = 0x51;
        /// <summary>
        /// ElapsedSecondsInit, ElapsedSeconds, RunSeconds and PoweredSeconds are each followed by a
        /// two-address gap (0x52→0x54, 0x72→0x74, 0x80→0x82, 0x82→0x84).
        /// </summary>
        public const int ElapsedSecondsInit = 0x52;
        public const int FaultIndex = 0x54;
        /// <summary>
        /// ServiceKeyHigh must stay exactly one below ServiceKeyLow, because SetServiceMode writes
        /// a two-word array starting at ServiceKeyHigh and the second word lands on 0x5F.
        /// </summary>
        public const int ServiceKeyHigh = 0x5E;
        public const int ServiceKeyLow = 0x5F;
        /// <summary>
        /// ReadStatus requests eight registers starting here, which covers 0x60 through 0x67:
        /// Status01, Status02, Warning, LatchedFault, Fault, SerialCommandError, Diagnostic and
        /// FaultCapture.
        /// </summary>
        public const int Status01 = 0x60;
        public const int Status02 = 0x61;
        public const int Warning = 0x62;
        /// <summary>
        /// CheckForLatchedFault reads only this one register.
        /// </summary>
        public const int LatchedFault = 0x63;
        public const int Fault = 0x64;
        public const int SerialCommandError = 0x65;
        public const int Diagnostic = 0x66;
        /// <summary>
        /// Diagnostic2 is declared between Diagnostic and FaultCapture, but at 0x6A it lies outside
        /// the 0x60–0x67 span that ReadStatus fetches.
        /// </summary>
        public const int Diagnostic2 = 0x6A;
        public const int FaultCapture = 0x67;
        public const int SpeedReference = 0x70;
        public const int MotorFrequency = 0x71;
        public const int ElapsedSeconds = 0x72;
        public const int MotorCurrent = 0x74;
        public const int LinkVoltage = 0x75;
        public const int MotorPower = 0x76;
        public const int MotorTemperature = 0x77;
        public const int SinkTemperature = 0x78;
        public const int ControllerTemperature = 0x79;
        public const int VccSupply = 0x7A;
        public const int RotorSpeed = 0x7B;
        public const int LinkCurrent = 0x7C;
        public const int MotorVoltage = 0x7D;
        public const int LinkPower = 0x7E;
        public const int MotorCurrentLimit = 0x7F;
        public const int RunSeconds = 0x80;
        public const int PoweredSeconds = 0x82;
        public const int TotalFaultCount = 0x84;
        public const int FaultCount = 0x85;
        public const int LifeRemaining = 0x86;
        public const int DrivePowerCycleCount = 0x89;
        /// <summary>
        /// From SlaveAddress to RunSpeed, consecutive constants are 0x10 apart. WriteSlaveAddress
        /// writes the new address here while still sending to the drive's current address.
        /// </summary>
        public const int SlaveAddress = 0x90;
        public const int DataRate = 0xA0;
        public const int ParitySetting = 0xB0;
        public const int MessageBreakDetect = 0xC0;
        public const int MessageResponseDelay = 0xD0;
        public const int RunSpeed = 0xE0;
        /// <summary>
        /// The second block starts at 0x0400 and runs up to 0x0520.
        /// </summary>
        public const int ApplicationDesc = 0x0400;
        public const int PumpDrawing = 0x0410;
        public const int PumpSerialNo = 0x0418;
        /// <summary>
        /// SetServiceCommand first writes a zero word here and then writes the command word.
        /// </summary>
        public const int ServiceCommand = 0x0420;
        public const int DevelopmentKeyHigh = 0x042E;
        public const int DevelopmentKeyLow = 0x042F;
        public const int CapturedSpeedReference = 0x0430;
        /// <summary>
        /// From TimingMode at 0x0440 to ValveTurnOffTempSetting at 0x0520, the entries step by
        /// 0x10, fifteen constants in all.
        /// </summary>
        public const int TimingMode = 0x0440;
        public const int StandbySpeed = 0x0450;
        public const int NormalSpeed = 0x0460;
        public const int MotorPowerLimit = 0x0470;
        public const int GeneratorPowerLimit = 0x0480;
        public const int ElectronicBrakingOption = 0x0490;
        public const int ValveOrFanOption = 0x04A0;
        public const int RampTimerPeriod = 0x04B0;
        public const int RampTimerOption = 0x04C0;
        public const int OverloadTimerPeriod = 0x04D0;
        public const int OverloadTimerOption = 0x04E0;
        public const int StartAtPowerUpOption = 0x04F0;
        public const int StandbyAtPowerUpOption = 0x0500;
        public const int ValveTurnOnTempSetting = 0x0510;
        public const int ValveTurnOffTempSetting = 0x0520;
        /// <summary>
        /// The 0x0700 block is sparse: 0x0704 and 0x0705 are not declared before FsvTest at 0x0706.
        /// </summary>
        public const int ProcessDieTemperature = 0x0700;
        public const int PumpTemperature = 0x0701;
        public const int ImpellerTemperature = 0x0702;
        public const int MotorRotorTemperature = 0x0703;
        public const int FsvTest = 0x0706;
        /// <summary>
        /// In the 0x0F00 block, name and description entries are 0x10 apart, while each DNumber
        /// entry has only 8 addresses before its Date entry.
        /// </summary>
        public const int CustomerInterfaceSoftwareName = 0x0F00;
        public const int CustomerInterfaceSoftwareDescription = 0x0F10;
        public const int CustomerInterfaceSoftwareDNumber = 0x0F20;
        public const int CustomerInterfaceSoftwareDate = 0x0F28;
        public const int ArmBootloaderName = 0x0F30;
        public const int ArmBootloaderDescription = 0x0F40;
        public const int ArmBootloaderDNumber = 0x0F50;
        public const int ArmBootloaderDate = 0x0F58;
        public const int ArmStatus = 0x0F70;
        /// <summary>
        /// From 0x1800 up to DesignSpeed, all remaining constants lie above the ranges declared
        /// earlier.
        /// </summary>
        public const int EepromDeviceId = 0x1800;
        public const int MinEepromWriteVoltage = 0x1801;
        public const int RatedPeakLinkVoltage = 0x1802;
        public const int RatedPeakCurrent = 0x1803;
        public const int RatedPeakPower = 0x1804;
        public const int TsLUTIndex = 0x1805;
        public const int InvertOutputEn = 0x1806;
        public const int Deadtime = 0x1807;
        public const int SupplyVoltage = 0x1810;
        public const int SupplyFrequency = 0x1818;
        public const int InputCurrent = 0x1820;
        public const int OutputCurrent = 0x1828;
        public const int MotorName = 0x1830;
        public const int MotorDescription = 0x1840;
        public const int MotorDrawingNo = 0x1850;
        public const int MotorSerialNo = 0x1858;
        public const int PowerPCAName = 0x1860;
        public const int PowerPCADescription = 0x1870;
        public const int PowerPCADrawingNo = 0x1880;
        public const int PowerPCASerialNo = 0x1888;
        public const int ControlPCAName = 0x1890;
        public const int ControlPCADescription = 0x18A0;
        public const int ControlPCADrawingNo = 0x18B0;
        public const int ControlPCASerialNo = 0x18B8;
        public const int ControlSoftwareName = 0x18C0;
        public const int ControlSoftwareDescription = 0x18D0;
        public const int ParameterSetName = 0x18E0;
        public const int ParameterSetDescription = 0x18F0;
        public const int DriveName = 0x1900;
        public const int DriveDescription = 0x1910;
        public const int DriveDrawingNo = 0x1920;
        public const int DriveSerialNo = 0x1928;
        public const int BootLoaderName = 0x1930;
        public const int BootLoaderDescription = 0x1940;
        public const int BootLoaderDrawingNo = 0x1950;
        public const int BootLoaderProgrammingDate = 0x1958;
        public const int UserParameterGroup1 = 0x19C0;
        public const int UserParameterGroup2 = 0x19D0;
        public const int UserParameterGroup3 = 0x19E0;
        public const int UserParameterGroup4 = 0x19F0;
        public const int PowerPCACalibrationData1 = 0x1A00;
        public const int PowerPCACalibrationData2 = 0x1A10;
        public const int PowerPCACalibrationData3 = 0x1A20;
        public const int PowerPCACalibrationData4 = 0x1A30;
        public const int PowerPCACalibrationData5 = 0x1A40;
        public const int ControlPCACalibrationData1 = 0x1A50;
        public const int ControlPCACalibrationData2 = 0x1A60;
        public const int ControlPCACalibrationData3 = 0x1A70;
        public const int ControlPCACalibrationData4 = 0x1A80;
        public const int CombinedPCACalibrationData1 = 0x1A90;
        public const int CombinedPCACalibrationData2 = 0x1AA0;
        public const int CombinedPCACalibrationData3 = 0x1AB0;
        /// <summary>
        /// These five entries step by 2 (0x1AC0, 0x1AC2, … 0x1AC8), leaving one undeclared address
        /// after each.
        /// </summary>
        public const int FloatingPointVfsv = 0x1AC0;
        public const int FloatingPointIfsv = 0x1AC2;
        public const int FloatingPointAfsv = 0x1AC4;
        public const int FloatingPointTfsv = 0x1AC6;
        public const int FloatingPointPSIfsv = 0x1AC8;
        /// <summary>
        /// SoftwareCalculatedParameters and SoftwareCalculatedValue1 both equal 0x1AD0. The sixteen
        /// values then run one apart up to 0x1ADF; for example, SoftwareCalculatedValue11 is 0x1AD0
        /// + 10 = 0x1ADA.
        /// </summary>
        public const int SoftwareCalculatedParameters = 0x1AD0;
        public const int SoftwareCalculatedValue1 = 0x1AD0;
        public const int SoftwareCalculatedValue2 = 0x1AD1;
        public const int SoftwareCalculatedValue3 = 0x1AD2;
        public const int SoftwareCalculatedValue4 = 0x1AD3;
        public const int SoftwareCalculatedValue5 = 0x1AD4;
        public const int SoftwareCalculatedValue6 = 0x1AD5;
        public const int SoftwareCalculatedValue7 = 0x1AD6;
        public const int SoftwareCalculatedValue8 = 0x1AD7;
        public const int SoftwareCalculatedValue9 = 0x1AD8;
        public const int SoftwareCalculatedValue10 = 0x1AD9;
        public const int SoftwareCalculatedValue11 = 0x1ADA;
        public const int SoftwareCalculatedValue12 = 0x1ADB;
        public const int SoftwareCalculatedValue13 = 0x1ADC;
        public const int SoftwareCalculatedValue14 = 0x1ADD;
        public const int SoftwareCalculatedValue15 = 0x1ADE;
        public const int SoftwareCalculatedValue16 = 0x1ADF;
        public const int EepromMapId = 0x1AE0;
        public const int TcLUTIndex = 0x1AF0;
        public const int PowerExp = 0x1B00;
        public const int ResistanceExp = 0x1B01;
        public const int InductanceExp = 0x1B02;
        public const int FluxExp = 0x1B03;
        public const int TimerRate = 0x1B04;
        public const int HighRate = 0x1B05;
        public const int MediumRate = 0x1B06;
        public const int LowRate = 0x1B07;
        public const int Rs_ph = 0x1B10;
        public const int Lq_ph = 0x1B11;
        public const int Ld_ph = 0x1B12;
        public const int kBpk_ph = 0x1B13;
        public const int NumberofPolePairs = 0x1B14;
        public const int HallAngularOffset = 0x1B15;
        public const int TmLUTIndex = 0x1B16;
        public const int RatedSlip = 0x1B17;
        public const int SlipGain = 0x1B18;
        public const int Rr_ph = 0x1B19;
        public const int Lsl_ph = 0x1B1A;
        public const int Lrl_ph = 0x1B1B;
        public const int Lm_ph = 0x1B1C;
        public const int MotorControlMethod = 0x1B1E;
        public const int CurrentLoopGain = 0x1B20;
        public const int CurrentCompensatorB0 = 0x1B22;
        public const int CurrentCompensatorB1 = 0x1B23;
        public const int CurrentCompensatorA1 = 0x1B24;
        public const int CurrentLoopExecutionInterval = 0x1B25;
        public const int CurrentLimit = 0x1B26;
        public const int LastErrorFeedForwardGain = 0x1B27;
        public const int CurrentRateLimit = 0x1B28;
        public const int Vf_Scale = 0x1B29;
        public const int StartingCurrentLimit = 0x1B2A;
        public const int StartingFreqThreshold = 0x1B2B;
        public const int CurrentLimitMethod = 0x1B2C;
        public const int CurrentLimitTuningRate = 0x1B2D;
        public const int DqCurrentFilterAlpha = 0x1B2E;
        public const int DqCurrentFilterOneMinusAlpha = 0x1B2F;
        public const int I2tMethod = 0x1BD0;
        public const int I2tExecutionInterval = 0x1BD1;
        /// <summary>
        /// DifferentialI2tMaxOverLoadEnergyLimit is followed by a two-address gap to 0x1BD4. The
        /// remaining I2t entries are one apart.
        /// </summary>
        public const int DifferentialI2tMaxOverLoadEnergyLimit = 0x1BD2;
        public const int DifferentialI2tContinuousCurrentLimit = 0x1BD4;
        public const int DifferentialI2tContinuousCurrentLimitSquared = 0x1BD5;
        public const int DifferentialI2tDeltaTime = 0x1BD6;
        public const int DifferentialI2tLeakFactor = 0x1BD7;
        public const int RelativeI2tContinuousCurrentLimit = 0x1BD8;
        public const int RelativeI2tAlpha_Mth = 0x1BD9;
        public const int RelativeI2tBeta_Mth = 0x1BDA;
        public const int RelativeI2tMthGain = 0x1BDB;
        public const int DevelopmentCommand = 0x1C60;
        public const int DSP_SIM_RSTSTS = 0x1C70;
        public const int DSP_OMR = 0x1C71;
        public const int InvalidCRCGroupID = 0x1C72;
        public const int ModbusErrorCountCRC = 0x1C73;
        public const int ModbusErrorCountLength = 0x1C74;
        public const int ModbusErrorCountRxMsg = 0x1C75;
        public const int ModbusErrorCountSCI = 0x1C76;
        public const int SampledRotorSpeed = 0x1C80;
        public const int RotorAngle = 0x1C81;
        public const int Flux = 0x1C82;
        public const int PhaseACurrent = 0x1C83;
        public const int PhaseBCurrent = 0x1C84;
        public const int PhaseCCurrent = 0x1C85;
        public const int dAxisCurrent = 0x1C86;
        public const int qAxisCurrent = 0x1C87;
        public const int dAxisCurrentReference = 0x1C88;
        public const int qAxisCurrentReference = 0x1C89;
        public const int dAxisVoltageDemand = 0x1C8A;
        public const int qAxisVoltageDemand = 0x1C8B;
        public const int UpperPowerLoopReference = 0x1C8C;
        public const int LowerPowerLoopReference = 0x1C8D;
        public const int Mth = 0x1C8E;
        /// <summary>
        /// ADC channel n sits at 0x1C90 + n, so ADCCh10Result is 0x1C9A and ADCCh15Result is
        /// 0x1C9F.
        /// </summary>
        public const int ADCCh0Result = 0x1C90;
        public const int ADCCh1Result = 0x1C91;
        public const int ADCCh2Result = 0x1C92;
        public const int ADCCh3Result = 0x1C93;
        public const int ADCCh4Result = 0x1C94;
        public const int ADCCh5Result = 0x1C95;
        public const int ADCCh6Result = 0x1C96;
        public const int ADCCh7Result = 0x1C97;
        public const int ADCCh8Result = 0x1C98;
        public const int ADCCh9Result = 0x1C99;
        public const int ADCCh10Result = 0x1C9A;
        public const int ADCCh11Result = 0x1C9B;
        public const int ADCCh12Result = 0x1C9C;
        public const int ADCCh13Result = 0x1C9D;
        public const int ADCCh14Result = 0x1C9E;
        public const int ADCCh15Result = 0x1C9F;
        public const int DigitalInput01 = 0x1CA0;
        /// <summary>
        /// FMVn sits at 0x1CB0 + (n − 1); for example, FMV12 is 0x1CB0 + 11 = 0x1CBB.
        /// </summary>
        public const int FMV1 = 0x1CB0;
        public const int FMV2 = 0x1CB1;
        public const int FMV3 = 0x1CB2;
        public const int FMV4 = 0x1CB3;
        public const int FMV5 = 0x1CB4;
        public const int FMV6 = 0x1CB5;
        public const int FMV7 = 0x1CB6;
        public const int FMV8 = 0x1CB7;
        public const int FMV9 = 0x1CB8;
        public const int FMV10 = 0x1CB9;
        public const int FMV11 = 0x1CBA;
        public const int FMV12 = 0x1CBB;
        public const int FMV13 = 0x1CBC;
        public const int FMV14 = 0x1CBD;
        public const int FMV15 = 0x1CBE;
        public const int FMV16 = 0x1CBF;
        public const int PumpRunSeconds = 0x1CC0;
        public const int PumpStartStopCycleCount = 0x1CC2;
        public const int PumpStartStopCyclesRemaining = 0x1CC3;
        public const int PumpRunSecondsRemaining = 0x1CC4;
        public const int PumpRunSecondsSinceLastMajorService = 0x1CC6;
        public const int PumpRunSecondsToNextMajorService = 0x1CC8;
        public const int PumpRunSecondsSinceLastMinorService = 0x1CCA;
        /// <summary>
        /// The two speed-band entries (0x1CD0, 0x1CE0) are declared before
        /// PumpRunSecondsToNextMinorService (0x1CCC), so this stretch is not in ascending order
        /// when searching for a free address.
        /// </summary>
        public const int RunTimeInSpeedBand0To7 = 0x1CD0;
        public const int RunTimeInSpeedBand8To15 = 0x1CE0;
        public const int PumpRunSecondsToNextMinorService = 0x1CCC;
        public const int VacuumProcessCylcleCount2 = 0x1CF0;
        public const int VacuumProcessCylcleCount3 = 0x1CF2;
        public const int VacuumProcessCylcleCountReserved = 0x1CF4;
        /// <summary>
        /// The Frozen block spans 0x1E00 to 0x1E1F, with FaultLogPage2CRC at its last address. Some
        /// entries, such as FrozenRunSeconds at 0x1E01, have the next constant two addresses later.
        /// </summary>
        public const int FrozenFaultCount = 0x1E00;
        public const int FrozenRunSeconds = 0x1E01;
        public const int FrozenPoweredSeconds = 0x1E03;
        public const int FrozenStartStopCount = 0x1E05;
        public const int FrozenSystemStatus01 = 0x1E06;
        public const int FrozenSystemStatus02 = 0x1E07;
        public const int FrozenWarning01 = 0x1E08;
        public const int FrozenLatchedFault01 = 0x1E09;
        public const int FrozenFault01 = 0x1E0A;
        public const int FrozenFaultTotalCount = 0x1E0B;
        public const int FrozenElapsedSeconds = 0x1E0C;
        public const int FrozenDiagnosticRegister = 0x1E0E;
        public const int FrozenReserved01 = 0x1E0F;
        public const int FrozenSpeedReference = 0x1E10;
        public const int FrozenRotorSpeed = 0x1E11;
        public const int FrozenLinkCurrent = 0x1E12;
        public const int FrozenLinkVoltage = 0x1E13;
        public const int FrozenLinkPower = 0x1E14;
        public const int FrozenMotorTemperature = 0x1E15;
        public const int FrozenSinkTemperature = 0x1E16;
        public const int FrozenControllerTemperature = 0x1E17;
        public const int FrozenVccSupply = 0x1E18;
        public const int FrozenSampledRotorSpeed = 0x1E19;
        public const int FrozenRotorAngle = 0x1E1A;
        public const int FrozenFlux = 0x1E1B;
        public const int FrozenPhaseACurrent = 0x1E1C;
        public const int FrozenPhaseBCurrent = 0x1E1D;
        public const int FrozenReserved02 = 0x1E1E;
        public const int FaultLogPage2CRC = 0x1E1F;
        /// <summary>
        /// Like the speed-band pair, each temperature-band and power-band pair is 0x10 apart.
        /// </summary>
        public const int RunTimeInTempBand0To7 = 0x1EC0;
        public const int RunTimeInTempBand8To15 = 0x1ED0;
        public const int RunTimeInPowerBand0To7 = 0x1EE0;
        public const int RunTimeInPowerBand8To15 = 0x1EF0;
        public const int AnalogueOutputOption = 0x1F40;
        public const int FailTimeoutPeriod = 0x1F60;
        public const int TimerEnabledOption = 0x1F70;
        public const int ServiceIntervalIndicator = 0x1F80;
        /// <summary>
        /// DesignSpeed is the highest address declared and still fits in 16 bits.
        /// </summary>
        public const int DesignSpeed = 0x2028;
    }
}
