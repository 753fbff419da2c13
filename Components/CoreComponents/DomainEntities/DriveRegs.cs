/*
 * Defines named addresses for the drive's registers as integer constants. Other code subtracts the
 * start address of a block it has read to find a value inside that block; FullScaleValues does
 * this for the full-scale entries. The comment headings sort the names into identity, commands,
 * process data, system settings, timing, information, calibration, motor variables, ADC readings,
 * operational history, fault freeze frame and running-time bands. The class holds no state.
 */
namespace CoreComponents.DomainEntities
{
    /// <summary>
    /// Every member is a const, so its value is copied into each calling assembly at compile time.
    /// After an address changes, every project that uses it must be rebuilt, or it keeps the old
    /// number.
    /// </summary>
    public class DriveRegs
    {
        /// <summary>
        /// The identity block runs from 0 to 56. Neighbouring names are spaced unevenly: 4, 5, 6,
        /// then 16, 32, 40, 48 and 56. Addresses between two names have no constant of their own.
        /// </summary>
        public const int SlaveSignature = 0;
        public const int DeviceType = 4;
        public const int CommonRegisterMapId = 5;
        public const int LocalRegisterMapId = 6;
        public const int ApplicationName = 16;
        public const int ParameterSetDrawingNum = 32;
        public const int ParameterSetProgrammingDate = 40;
        public const int ControlSoftwareDrawingNum = 48;
        public const int ControlSoftwareProgrammingDate = 56;
        // Full Scale Values
        public const int FrequencyFsv = 64;
        /// <summary>
        /// FullScaleValues reads FrequencyFsv through AnalogueFsv (64 to 68) as index minus block
        /// start. With a block starting at 64, VoltageFsv is element 1, so these five names must
        /// stay contiguous inside a single block read.
        /// </summary>
        public const int VoltageFsv = 65;
        public const int CurrentFsv = 66;
        public const int TemperatureFsv = 67;
        public const int AnalogueFsv = 68;
        // Command Registers
        public const int SystemCommand = 80;
        /// <summary>
        /// These command addresses are consecutive: SystemCommand 80, ConfigCommand 81 and
        /// ElapsedSecondsInit 82.
        /// </summary>
        public const int ConfigCommand = 81;
        public const int ElapsedSecondsInit = 82;
        // Fault Log Index (2nd page)
        public const int ServiceKeyHigh = 94;
        /// <summary>
        /// The key pair sits at consecutive addresses with the high part first (94, 95).
        /// DevelopmentKeyHigh and DevelopmentKeyLow at 1070 and 1071 follow the same order.
        /// </summary>
        public const int ServiceKeyLow = 95;
        // FaultLog Read only data 
        public const int FaultIndex = 84;
        /// <summary>
        /// FaultIndex (84) is declared under the read-only heading, but its value lies between
        /// ElapsedSecondsInit (82) and ServiceKeyHigh (94). The headings group names; they do not
        /// follow address order.
        /// </summary>
        public const int Status01 = 96;
        public const int Status02 = 97;
        public const int Warning = 98;
        public const int LatchedFault = 99;
        public const int Fault = 100;
        public const int SerialCommandError = 101;
        public const int Diagnostic = 102;
        /// <summary>
        /// Diagnostic2 is declared after Diagnostic (102), but its value of 106 is above
        /// FaultCapture (103), leaving 104 and 105 unnamed.
        /// </summary>
        public const int Diagnostic2 = 106;
        public const int FaultCapture = 103;
        // Process Data
        public const int SpeedReference = 112;
        /// <summary>
        /// Process data runs from SpeedReference (112) to DrivePowerCycleCount (137). Steps of two,
        /// such as ElapsedSeconds 114 to MotorCurrent 116, leave the address in between without a
        /// name.
        /// </summary>
        public const int MotorFrequency = 113;
        public const int ElapsedSeconds = 114;
        public const int MotorCurrent = 116;
        public const int LinkVoltage = 117;
        public const int MotorPower = 118;
        public const int MotorTemperature = 119;
        public const int SinkTemperature = 120;
        public const int ControllerTemperature = 121;
        public const int VccSupply = 122;
        public const int RotorSpeed = 123;
        public const int LinkCurrent = 124;
        public const int MotorVoltage = 125;
        public const int LinkPower = 126;
        public const int MotorCurrentLimit = 127;
        /// <summary>
        /// RunSeconds (128), PoweredSeconds (130) and TotalFaultCount (132) are two apart.
        /// LifeRemaining (134) is three below DrivePowerCycleCount (137).
        /// </summary>
        public const int RunSeconds = 128;
        public const int PoweredSeconds = 130;
        public const int TotalFaultCount = 132;
        public const int FaultCount = 133;
        public const int LifeRemaining = 134;
        public const int DrivePowerCycleCount = 137;
        /// <summary>
        /// RunSpeed is listed with process data, but at 224 it lies above the whole system settings
        /// block that follows (144 to 208).
        /// </summary>
        public const int RunSpeed = 224;
        // M2W System Registers
        public const int SlaveAddress = 144;
        /// <summary>
        /// System settings step by 16: SlaveAddress 144, DataRate 160, ParitySetting 176,
        /// MessageBreakDetect 192 and MessageResponseDelay 208.
        /// </summary>
        public const int DataRate = 160;
        public const int ParitySetting = 176;
        public const int MessageBreakDetect = 192;
        public const int MessageResponseDelay = 208;
        // Identifier Registers
        public const int ApplicationDesc = 1024;
        /// <summary>
        /// Identifier addresses begin at ApplicationDesc 1024. PumpDrawing sits 16 above it at
        /// 1040, and PumpSerialNo 8 above that at 1048.
        /// </summary>
        public const int PumpDrawing = 1040;
        public const int PumpSerialNo = 1048;
        // Service Command
        public const int ServiceCommand = 1056;
        /// <summary>
        /// ServiceCommand is at 1056, and CapturedSpeedReference follows the development key pair
        /// at 1072.
        /// </summary>
        public const int DevelopmentKeyHigh = 1070;
        public const int DevelopmentKeyLow = 1071;
        public const int CapturedSpeedReference = 1072;
        // Timing Registers
        public const int TimingMode = 1088;
        /// <summary>
        /// Timing settings step by 16 from TimingMode (1088) to ValveTurnOffTempSetting (1312),
        /// which gives fifteen names.
        /// </summary>
        public const int StandbySpeed = 1104;
        public const int NormalSpeed = 1120;
        public const int MotorPowerLimit = 1136;
        public const int GeneratorPowerLimit = 1152;
        public const int ElectronicBrakingOption = 1168;
        public const int ValveOrFanOption = 1184;
        public const int RampTimerPeriod = 1200;
        public const int RampTimerOption = 1216;
        public const int OverloadTimerPeriod = 1232;
        public const int OverloadTimerOption = 1248;
        public const int StartAtPowerUpOption = 1264;
        public const int StandbyAtPowerUpOption = 1280;
        public const int ValveTurnOnTempSetting = 1296;
        public const int ValveTurnOffTempSetting = 1312;
        // Process Data 2
        public const int ProcessDieTemperature = 1792;
        /// <summary>
        /// The second process data block is contiguous from 1792 to 1795, then skips to FsvTest at
        /// 1798.
        /// </summary>
        public const int PumpTemperature = 1793;
        public const int ImpellerTemperature = 1794;
        public const int MotorRotorTemperature = 1795;
        public const int FsvTest = 1798;
        // More Identifiers
        public const int CustomerInterfaceSoftwareName = 3840;
        /// <summary>
        /// Customer interface software and the ARM bootloader each have name, description, drawing
        /// number and date at offsets 0, 16, 32 and 40 from the name. These are the four fields of
        /// SoftwareIdentifier; for example the ARM bootloader uses 3888, 3904, 3920 and 3928.
        /// </summary>
        public const int CustomerInterfaceSoftwareDescription = 3856;
        public const int CustomerInterfaceSoftwareDNumber = 3872;
        public const int CustomerInterfaceSoftwareDate = 3880;
        public const int ArmBootloaderName = 3888;
        public const int ArmBootloaderDescription = 3904;
        public const int ArmBootloaderDNumber = 3920;
        public const int ArmBootloaderDate = 3928;
        public const int ArmStatus = 3952;
        // Information Registers
        public const int EepromDeviceId = 6144;
        /// <summary>
        /// Information addresses from EepromDeviceId (6144) to Deadtime (6151) are consecutive.
        /// Supply voltage, supply frequency, input current and output current then step by 8, from
        /// 6160 to 6176.
        /// </summary>
        public const int MinEepromWriteVoltage = 6145;
        public const int RatedPeakLinkVoltage = 6146;
        public const int RatedPeakCurrent = 6147;
        public const int RatedPeakPower = 6148;
        public const int TsLUTIndex = 6149;
        public const int InvertOutputEn = 6150;
        public const int Deadtime = 6151;
        public const int SupplyVoltage = 6160;
        public const int SupplyFrequency = 6168;
        public const int InputCurrent = 6176;
        public const int OutputCurrent = 6184;
        /// <summary>
        /// Motor, PowerPCA, ControlPCA and Drive each place name, description, drawing number and
        /// serial number at offsets 0, 16, 32 and 40, matching HardwareIdentifier's fields. For
        /// Motor these are 6192, 6208, 6224 and 6232.
        /// </summary>
        public const int MotorName = 6192;
        public const int MotorDescription = 6208;
        public const int MotorDrawingNo = 6224;
        public const int MotorSerialNo = 6232;
        public const int PowerPCAName = 6240;
        public const int PowerPCADescription = 6256;
        public const int PowerPCADrawingNo = 6272;
        public const int PowerPCASerialNo = 6280;
        public const int ControlPCAName = 6288;
        public const int ControlPCADescription = 6304;
        public const int ControlPCADrawingNo = 6320;
        public const int ControlPCASerialNo = 6328;
        /// <summary>
        /// Control software and parameter set have only a name and a description here. Their
        /// drawing number and programming date are at 48 and 56, and at 32 and 40.
        /// </summary>
        public const int ControlSoftwareName = 6336;
        public const int ControlSoftwareDescription = 6352;
        public const int ParameterSetName = 6368;
        public const int ParameterSetDescription = 6384;
        public const int DriveName = 6400;
        public const int DriveDescription = 6416;
        public const int DriveDrawingNo = 6432;
        public const int DriveSerialNo = 6440;
        /// <summary>
        /// The boot loader uses the software layout: name 6448, description 6464, drawing 6480 and
        /// date 6488.
        /// </summary>
        public const int BootLoaderName = 6448;
        public const int BootLoaderDescription = 6464;
        public const int BootLoaderDrawingNo = 6480;
        public const int BootLoaderProgrammingDate = 6488;
        // User Parameters and Calibration Constants
        public const int UserParameterGroup1 = 6592;
        /// <summary>
        /// The four user parameter groups and all the calibration data blocks step by 16, from 6592
        /// up to CombinedPCACalibrationData3 at 6832.
        /// </summary>
        public const int UserParameterGroup2 = 6608;
        public const int UserParameterGroup3 = 6624;
        public const int UserParameterGroup4 = 6640;
        public const int PowerPCACalibrationData1 = 6656;
        public const int PowerPCACalibrationData2 = 6672;
        public const int PowerPCACalibrationData3 = 6688;
        public const int PowerPCACalibrationData4 = 6704;
        public const int PowerPCACalibrationData5 = 6720;
        public const int ControlPCACalibrationData1 = 6736;
        public const int ControlPCACalibrationData2 = 6752;
        public const int ControlPCACalibrationData3 = 6768;
        public const int ControlPCACalibrationData4 = 6784;
        public const int CombinedPCACalibrationData1 = 6800;
        public const int CombinedPCACalibrationData2 = 6816;
        public const int CombinedPCACalibrationData3 = 6832;
        /// <summary>
        /// These floating-point full-scale values are two apart, from 6848 to 6856. The integer
        /// full-scale values at 64 to 68 are one apart.
        /// </summary>
        public const int FloatingPointVfsv = 6848;
        public const int FloatingPointIfsv = 6850;
        public const int FloatingPointAfsv = 6852;
        public const int FloatingPointTfsv = 6854;
        public const int FloatingPointPSIfsv = 6856;
        /// <summary>
        /// The block name and its first value share the address 6864, so a switch cannot use both
        /// as case labels. The sixteen values run contiguously to 6879.
        /// </summary>
        public const int SoftwareCalculatedParameters = 6864;
        public const int SoftwareCalculatedValue1 = 6864;
        public const int SoftwareCalculatedValue2 = 6865;
        public const int SoftwareCalculatedValue3 = 6866;
        public const int SoftwareCalculatedValue4 = 6867;
        public const int SoftwareCalculatedValue5 = 6868;
        public const int SoftwareCalculatedValue6 = 6869;
        public const int SoftwareCalculatedValue7 = 6870;
        public const int SoftwareCalculatedValue8 = 6871;
        public const int SoftwareCalculatedValue9 = 6872;
        public const int SoftwareCalculatedValue10 = 6873;
        public const int SoftwareCalculatedValue11 = 6874;
        public const int SoftwareCalculatedValue12 = 6875;
        public const int SoftwareCalculatedValue13 = 6876;
        public const int SoftwareCalculatedValue14 = 6877;
        public const int SoftwareCalculatedValue15 = 6878;
        public const int SoftwareCalculatedValue16 = 6879;
        /// <summary>
        /// EepromMapId is at 6880 and TcLUTIndex at 6896. The exponent and rate addresses run
        /// consecutively from 6912 to 6919.
        /// </summary>
        public const int EepromMapId = 6880;
        public const int TcLUTIndex = 6896;
        public const int PowerExp = 6912;
        public const int ResistanceExp = 6913;
        public const int InductanceExp = 6914;
        public const int FluxExp = 6915;
        public const int TimerRate = 6916;
        public const int HighRate = 6917;
        public const int MediumRate = 6918;
        public const int LowRate = 6919;
        public const int Rs_ph = 6928;
        public const int Lq_ph = 6929;
        public const int Ld_ph = 6930;
        public const int kBpk_ph = 6931;
        public const int NumberofPolePairs = 6932;
        public const int HallAngularOffset = 6933;
        public const int TmLUTIndex = 6934;
        public const int RatedSlip = 6935;
        public const int SlipGain = 6936;
        public const int Rr_ph = 6937;
        public const int Lsl_ph = 6938;
        public const int Lrl_ph = 6939;
        public const int Lm_ph = 6940;
        public const int MotorControlMethod = 6942;
        public const int CurrentLoopGain = 6944;
        public const int CurrentCompensatorB0 = 6946;
        public const int CurrentCompensatorB1 = 6947;
        public const int CurrentCompensatorA1 = 6948;
        public const int CurrentLoopExecutionInterval = 6949;
        public const int CurrentLimit = 6950;
        public const int LastErrorFeedForwardGain = 6951;
        public const int CurrentRateLimit = 6952;
        public const int Vf_Scale = 6953;
        public const int StartingCurrentLimit = 6954;
        public const int StartingFreqThreshold = 6955;
        public const int CurrentLimitMethod = 6956;
        public const int CurrentLimitTuningRate = 6957;
        public const int DqCurrentFilterAlpha = 6958;
        public const int DqCurrentFilterOneMinusAlpha = 6959;
        /// <summary>
        /// I2tMethod starts a separate block at 7120, above the current-loop names, which end at
        /// 6959.
        /// </summary>
        public const int I2tMethod = 7120;
        public const int I2tExecutionInterval = 7121;
        /// <summary>
        /// The next name is at 7124, leaving 7123 unnamed. The remaining names in this group are
        /// consecutive up to 7131.
        /// </summary>
        public const int DifferentialI2tMaxOverLoadEnergyLimit = 7122;
        public const int DifferentialI2tContinuousCurrentLimit = 7124;
        public const int DifferentialI2tContinuousCurrentLimitSquared = 7125;
        public const int DifferentialI2tDeltaTime = 7126;
        public const int DifferentialI2tLeakFactor = 7127;
        public const int RelativeI2tContinuousCurrentLimit = 7128;
        public const int RelativeI2tAlpha_Mth = 7129;
        public const int RelativeI2tBeta_Mth = 7130;
        public const int RelativeI2tMthGain = 7131;
        // Development Commands
        public const int DevelopmentCommand = 7264;
        // DSP Error Registers
        public const int DSP_SIM_RSTSTS = 7280;
        /// <summary>
        /// The DSP and Modbus error counters are consecutive from 7280 to 7286.
        /// </summary>
        public const int DSP_OMR = 7281;
        public const int InvalidCRCGroupID = 7282;
        public const int ModbusErrorCountCRC = 7283;
        public const int ModbusErrorCountLength = 7284;
        public const int ModbusErrorCountRxMsg = 7285;
        public const int ModbusErrorCountSCI = 7286;
        // Motor Variables
        public const int SampledRotorSpeed = 7296;
        /// <summary>
        /// Motor variables are consecutive from SampledRotorSpeed (7296) to Mth (7310).
        /// </summary>
        public const int RotorAngle = 7297;
        public const int Flux = 7298;
        public const int PhaseACurrent = 7299;
        public const int PhaseBCurrent = 7300;
        public const int PhaseCCurrent = 7301;
        public const int dAxisCurrent = 7302;
        public const int qAxisCurrent = 7303;
        public const int dAxisCurrentReference = 7304;
        public const int qAxisCurrentReference = 7305;
        public const int dAxisVoltageDemand = 7306;
        public const int qAxisVoltageDemand = 7307;
        public const int UpperPowerLoopReference = 7308;
        public const int LowerPowerLoopReference = 7309;
        public const int Mth = 7310;
        // ADC Readings
        public const int ADCCh0Result = 7312;
        /// <summary>
        /// The sixteen ADC channels are contiguous, so channel n is at ADCCh0Result + n. For
        /// example, channel 10 is 7312 + 10 = 7322.
        /// </summary>
        public const int ADCCh1Result = 7313;
        public const int ADCCh2Result = 7314;
        public const int ADCCh3Result = 7315;
        public const int ADCCh4Result = 7316;
        public const int ADCCh5Result = 7317;
        public const int ADCCh6Result = 7318;
        public const int ADCCh7Result = 7319;
        public const int ADCCh8Result = 7320;
        public const int ADCCh9Result = 7321;
        public const int ADCCh10Result = 7322;
        public const int ADCCh11Result = 7323;
        public const int ADCCh12Result = 7324;
        public const int ADCCh13Result = 7325;
        public const int ADCCh14Result = 7326;
        public const int ADCCh15Result = 7327;
        // Digital Input Readings
        public const int DigitalInput01 = 7328;
        // FMV Registers
        public const int FMV1 = 7344;
        /// <summary>
        /// FMV1 to FMV16 are contiguous, so FMVn is at 7343 + n. For example, FMV16 is 7359.
        /// </summary>
        public const int FMV2 = 7345;
        public const int FMV3 = 7346;
        public const int FMV4 = 7347;
        public const int FMV5 = 7348;
        public const int FMV6 = 7349;
        public const int FMV7 = 7350;
        public const int FMV8 = 7351;
        public const int FMV9 = 7352;
        public const int FMV10 = 7353;
        public const int FMV11 = 7354;
        public const int FMV12 = 7355;
        public const int FMV13 = 7356;
        public const int FMV14 = 7357;
        public const int FMV15 = 7358;
        public const int FMV16 = 7359;
        // Operational History
        public const int PumpRunSeconds = 7360;
        /// <summary>
        /// The seconds values step by two (7360, 7364, 7366, 7368, 7370, 7372). The two cycle
        /// counts take single steps, at 7362 and 7363.
        /// </summary>
        public const int PumpStartStopCycleCount = 7362;
        public const int PumpStartStopCyclesRemaining = 7363;
        public const int PumpRunSecondsRemaining = 7364;
        public const int PumpRunSecondsSinceLastMajorService = 7366;
        public const int PumpRunSecondsToNextMajorService = 7368;
        public const int PumpRunSecondsSinceLastMinorService = 7370;
        public const int PumpRunSecondsToNextMinorService = 7372;
        public const int RunTimeInSpeedBand0To7 = 7376;
        /// <summary>
        /// Each speed-band name is 16 above the previous one, at 7376 and 7392. The three vacuum
        /// process cycle counts then step by two up to 7412.
        /// </summary>
        public const int RunTimeInSpeedBand8To15 = 7392;
        public const int VacuumProcessCylcleCount2 = 7408;
        public const int VacuumProcessCylcleCount3 = 7410;
        public const int VacuumProcessCylcleCountReserved = 7412;
        // Fault Freeze Frame
        public const int FrozenFaultCount = 7680;
        /// <summary>
        /// The freeze frame spans 7680 to 7711. FrozenRunSeconds, FrozenPoweredSeconds and
        /// FrozenElapsedSeconds are each two below the next name. These are the same three values
        /// that FaultLogEntry holds as uint; its other fields are ushort.
        /// </summary>
        public const int FrozenRunSeconds = 7681;
        public const int FrozenPoweredSeconds = 7683;
        public const int FrozenStartStopCount = 7685;
        public const int FrozenSystemStatus01 = 7686;
        public const int FrozenSystemStatus02 = 7687;
        public const int FrozenWarning01 = 7688;
        public const int FrozenLatchedFault01 = 7689;
        public const int FrozenFault01 = 7690;
        public const int FrozenFaultTotalCount = 7691;
        public const int FrozenElapsedSeconds = 7692;
        public const int FrozenDiagnosticRegister = 7694;
        public const int FrozenReserved01 = 7695;
        public const int FrozenSpeedReference = 7696;
        public const int FrozenRotorSpeed = 7697;
        public const int FrozenLinkCurrent = 7698;
        public const int FrozenLinkVoltage = 7699;
        public const int FrozenLinkPower = 7700;
        public const int FrozenMotorTemperature = 7701;
        public const int FrozenSinkTemperature = 7702;
        public const int FrozenControllerTemperature = 7703;
        public const int FrozenVccSupply = 7704;
        public const int FrozenSampledRotorSpeed = 7705;
        public const int FrozenRotorAngle = 7706;
        public const int FrozenFlux = 7707;
        public const int FrozenPhaseACurrent = 7708;
        public const int FrozenPhaseBCurrent = 7709;
        public const int FrozenReserved02 = 7710;
        /// <summary>
        /// This is the last address of the freeze frame, which gives 32 addresses counted from
        /// FrozenFaultCount.
        /// </summary>
        public const int FaultLogPage2CRC = 7711;
        // Summed Running Seconds
        public const int RunTimeInTempBand0To7 = 7872;
        /// <summary>
        /// The running-time bands for temperature and power step by 16, from 7872 to 7920.
        /// </summary>
        public const int RunTimeInTempBand8To15 = 7888;
        public const int RunTimeInPowerBand0To7 = 7904;
        public const int RunTimeInPowerBand8To15 = 7920;
        // Thermal Model and Regeneration Management
        public const int AnalogueOutputOption = 8000;
        /// <summary>
        /// These settings sit at 8000, 8032, 8048 and 8064. DesignSpeed, at 8232, is the highest
        /// address in the table.
        /// </summary>
        public const int FailTimeoutPeriod = 8032;
        public const int TimerEnabledOption = 8048;
        public const int ServiceIntervalIndicator = 8064;
        public const int DesignSpeed = 8232;
    }
}
