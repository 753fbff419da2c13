/*
 * Gives names to the drive's register addresses as int constants, so other code can pass a name
 * instead of a bare number to a Modbus read or write. The class only holds numbers and does no I/O
 * itself. FullScaleValuesReader.Init uses FrequencyFsv as its default start address.
 * FullScaleValues finds each full-scale word by subtracting the start address of a received block
 * from FrequencyFsv through AnalogueFsv. Those five constants must therefore stay consecutive and
 * inside the block the reader requests.
 */
namespace SolmeTor
{
    /// <summary>
    /// Every member is a const, so C# copies each value into the code that uses it at build time;
    /// changing an address means rebuilding every assembly that refers to it.
    /// </summary>
    public class DriveRegs
    {
        /// <summary>
        /// The next named address after 0 is 4, so 1 to 3 have no name here; an address between two
        /// constants has no meaning defined by this class.
        /// </summary>
        public const int SlaveSignature = 0;
        public const int DeviceType = 4;
        public const int CommonRegisterMapId = 5;
        public const int LocalRegisterMapId = 6;
        /// <summary>
        /// The gaps give each field's room: 16 addresses from 16 to 32, then steps of 8 (32, 40,
        /// 48, 56), so each of these spans at most that many addresses before the next named one.
        /// </summary>
        public const int ApplicationName = 16;
        public const int ParameterSetDrawingNum = 32;
        public const int ParameterSetProgrammingDate = 40;
        public const int ControlSoftwareDrawingNum = 48;
        public const int ControlSoftwareProgrammingDate = 56;
        /// <summary>
        /// These five are consecutive, 64 to 68. A default read of 5 registers from 64 returns them
        /// in order, and FullScaleValues indexes the block as address minus 64: Frequency is word
        /// 0, Voltage word 1 and Analogue word 4.
        /// </summary>
        public const int FrequencyFsv = 64;
        public const int VoltageFsv = 65;
        public const int CurrentFsv = 66;
        public const int TemperatureFsv = 67;
        public const int AnalogueFsv = 68;
        public const int SystemCommand = 80;
        public const int ConfigCommand = 81;
        /// <summary>
        /// The next name is at 84, so ElapsedSecondsInit has two addresses, 82 and 83, before
        /// FaultIndex.
        /// </summary>
        public const int ElapsedSecondsInit = 82;
        public const int FaultIndex = 84;
        /// <summary>
        /// The High half sits at the lower address, 94, and the Low half at 95.
        /// </summary>
        public const int ServiceKeyHigh = 94;
        public const int ServiceKeyLow = 95;
        /// <summary>
        /// Status01 through Diagnostic run without gaps from 96 to 102.
        /// </summary>
        public const int Status01 = 96;
        public const int Status02 = 97;
        public const int Warning = 98;
        public const int LatchedFault = 99;
        public const int Fault = 100;
        public const int SerialCommandError = 101;
        public const int Diagnostic = 102;
        /// <summary>
        /// Diagnostic2 is 106 but is declared between 102 and 103, so the order of declarations
        /// does not follow the order of addresses; compare values, not positions, when checking
        /// whether an address is free.
        /// </summary>
        public const int Diagnostic2 = 106;
        public const int FaultCapture = 103;
        /// <summary>
        /// These run from 112 to 127 with one gap: ElapsedSeconds at 114 has two addresses, because
        /// MotorCurrent comes next at 116.
        /// </summary>
        public const int SpeedReference = 112;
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
        /// RunSeconds and PoweredSeconds each have two addresses (128 and 129, 130 and 131) before
        /// TotalFaultCount at 132.
        /// </summary>
        public const int RunSeconds = 128;
        public const int PoweredSeconds = 130;
        public const int TotalFaultCount = 132;
        public const int FaultCount = 133;
        /// <summary>
        /// LifeRemaining at 134 has three addresses, 134 to 136, before DrivePowerCycleCount at
        /// 137.
        /// </summary>
        public const int LifeRemaining = 134;
        public const int DrivePowerCycleCount = 137;
        /// <summary>
        /// From SlaveAddress to RunSpeed the addresses go up in steps of 16: 144, 160, 176, 192,
        /// 208, 224.
        /// </summary>
        public const int SlaveAddress = 144;
        public const int DataRate = 160;
        public const int ParitySetting = 176;
        public const int MessageBreakDetect = 192;
        public const int MessageResponseDelay = 208;
        public const int RunSpeed = 224;
        /// <summary>
        /// A second range starts at 1024. The next step is 16, then two steps of 8 up to
        /// ServiceCommand at 1056.
        /// </summary>
        public const int ApplicationDesc = 1024;
        public const int PumpDrawing = 1040;
        public const int PumpSerialNo = 1048;
        public const int ServiceCommand = 1056;
        /// <summary>
        /// DevelopmentKeyHigh and DevelopmentKeyLow follow the same high-then-low order as
        /// ServiceKeyHigh and ServiceKeyLow.
        /// </summary>
        public const int DevelopmentKeyHigh = 1070;
        public const int DevelopmentKeyLow = 1071;
        public const int CapturedSpeedReference = 1072;
        /// <summary>
        /// From TimingMode at 1088 to ValveTurnOffTempSetting at 1312 each constant is 16 above the
        /// previous one.
        /// </summary>
        public const int TimingMode = 1088;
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
        /// <summary>
        /// 1792 to 1795 are consecutive; FsvTest follows at 1798, leaving 1796 and 1797 unnamed.
        /// </summary>
        public const int ProcessDieTemperature = 1792;
        public const int PumpTemperature = 1793;
        public const int ImpellerTemperature = 1794;
        public const int MotorRotorTemperature = 1795;
        public const int FsvTest = 1798;
        /// <summary>
        /// Each software item has a name and a description 16 apart, then a number and a date 8
        /// apart; the bootloader set repeats the pattern from 3888.
        /// </summary>
        public const int CustomerInterfaceSoftwareName = 3840;
        public const int CustomerInterfaceSoftwareDescription = 3856;
        public const int CustomerInterfaceSoftwareDNumber = 3872;
        public const int CustomerInterfaceSoftwareDate = 3880;
        public const int ArmBootloaderName = 3888;
        public const int ArmBootloaderDescription = 3904;
        public const int ArmBootloaderDNumber = 3920;
        public const int ArmBootloaderDate = 3928;
        public const int ArmStatus = 3952;
        /// <summary>
        /// 6144 to 6151 are consecutive, one address each.
        /// </summary>
        public const int EepromDeviceId = 6144;
        public const int MinEepromWriteVoltage = 6145;
        public const int RatedPeakLinkVoltage = 6146;
        public const int RatedPeakCurrent = 6147;
        public const int RatedPeakPower = 6148;
        public const int TsLUTIndex = 6149;
        public const int InvertOutputEn = 6150;
        public const int Deadtime = 6151;
        /// <summary>
        /// SupplyVoltage to OutputCurrent step by 8, from 6160 to 6184.
        /// </summary>
        public const int SupplyVoltage = 6160;
        public const int SupplyFrequency = 6168;
        public const int InputCurrent = 6176;
        public const int OutputCurrent = 6184;
        /// <summary>
        /// Each part has name, description, drawing number and serial number at offsets 0, 16, 32
        /// and 40, so each group spans 48 addresses: MotorName 6192 plus 48 gives PowerPCAName
        /// 6240, and ControlPCAName follows at 6288.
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
        /// ControlSoftware and ParameterSet have only a name and a description, 16 apart; DriveName
        /// at 6400 and BootLoaderName at 6448 go back to the 48-address layout.
        /// </summary>
        public const int ControlSoftwareName = 6336;
        public const int ControlSoftwareDescription = 6352;
        public const int ParameterSetName = 6368;
        public const int ParameterSetDescription = 6384;
        public const int DriveName = 6400;
        public const int DriveDescription = 6416;
        public const int DriveDrawingNo = 6432;
        public const int DriveSerialNo = 6440;
        public const int BootLoaderName = 6448;
        public const int BootLoaderDescription = 6464;
        public const int BootLoaderDrawingNo = 6480;
        public const int BootLoaderProgrammingDate = 6488;
        /// <summary>
        /// The user groups and the calibration blocks all step by 16, from 6592 up to
        /// CombinedPCACalibrationData3 at 6832.
        /// </summary>
        public const int UserParameterGroup1 = 6592;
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
        /// The floating-point full-scale entries are 2 apart, from 6848 to 6856, so each has two
        /// addresses.
        /// </summary>
        public const int FloatingPointVfsv = 6848;
        public const int FloatingPointIfsv = 6850;
        public const int FloatingPointAfsv = 6852;
        public const int FloatingPointTfsv = 6854;
        public const int FloatingPointPSIfsv = 6856;
        /// <summary>
        /// SoftwareCalculatedParameters and SoftwareCalculatedValue1 share 6864. Value n is 6863 +
        /// n, so Value16 is 6879 and the 16 values fill the block that starts at the group address.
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
        public const int EepromMapId = 6880;
        public const int TcLUTIndex = 6896;
        /// <summary>
        /// 6912 to 6919 are consecutive.
        /// </summary>
        public const int PowerExp = 6912;
        public const int ResistanceExp = 6913;
        public const int InductanceExp = 6914;
        public const int FluxExp = 6915;
        public const int TimerRate = 6916;
        public const int HighRate = 6917;
        public const int MediumRate = 6918;
        public const int LowRate = 6919;
        /// <summary>
        /// 6928 to 6940 are consecutive; MotorControlMethod is at 6942, so 6941 has no name.
        /// </summary>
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
        /// <summary>
        /// CurrentLoopGain at 6944 has two addresses, since B0 is at 6946; from there to 6959 the
        /// addresses are consecutive.
        /// </summary>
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
        /// DifferentialI2tMaxOverLoadEnergyLimit at 7122 has two addresses because the next
        /// constant is at 7124; the rest run one apart up to 7131.
        /// </summary>
        public const int I2tMethod = 7120;
        public const int I2tExecutionInterval = 7121;
        public const int DifferentialI2tMaxOverLoadEnergyLimit = 7122;
        public const int DifferentialI2tContinuousCurrentLimit = 7124;
        public const int DifferentialI2tContinuousCurrentLimitSquared = 7125;
        public const int DifferentialI2tDeltaTime = 7126;
        public const int DifferentialI2tLeakFactor = 7127;
        public const int RelativeI2tContinuousCurrentLimit = 7128;
        public const int RelativeI2tAlpha_Mth = 7129;
        public const int RelativeI2tBeta_Mth = 7130;
        public const int RelativeI2tMthGain = 7131;
        public const int DevelopmentCommand = 7264;
        /// <summary>
        /// 7280 to 7286 are consecutive.
        /// </summary>
        public const int DSP_SIM_RSTSTS = 7280;
        public const int DSP_OMR = 7281;
        public const int InvalidCRCGroupID = 7282;
        public const int ModbusErrorCountCRC = 7283;
        public const int ModbusErrorCountLength = 7284;
        public const int ModbusErrorCountRxMsg = 7285;
        public const int ModbusErrorCountSCI = 7286;
        /// <summary>
        /// 7296 to 7310 are consecutive, one address each.
        /// </summary>
        public const int SampledRotorSpeed = 7296;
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
        /// <summary>
        /// Channel n is at 7312 + n; for example, ADCCh10Result is 7312 + 10 = 7322.
        /// </summary>
        public const int ADCCh0Result = 7312;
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
        public const int DigitalInput01 = 7328;
        /// <summary>
        /// FMVn is at 7343 + n, so FMV1 is 7344 and FMV16 is 7359.
        /// </summary>
        public const int FMV1 = 7344;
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
        /// <summary>
        /// PumpRunSeconds and the run-second counters below each have two addresses, stepping 7364,
        /// 7366, 7368, 7370, 7372.
        /// </summary>
        public const int PumpRunSeconds = 7360;
        public const int PumpStartStopCycleCount = 7362;
        public const int PumpStartStopCyclesRemaining = 7363;
        public const int PumpRunSecondsRemaining = 7364;
        public const int PumpRunSecondsSinceLastMajorService = 7366;
        public const int PumpRunSecondsToNextMajorService = 7368;
        public const int PumpRunSecondsSinceLastMinorService = 7370;
        /// <summary>
        /// The two band blocks are 16 apart, at 7376 and 7392. PumpRunSecondsToNextMinorService
        /// (7372) is declared after them, though its address is lower.
        /// </summary>
        public const int RunTimeInSpeedBand0To7 = 7376;
        public const int RunTimeInSpeedBand8To15 = 7392;
        public const int PumpRunSecondsToNextMinorService = 7372;
        /// <summary>
        /// These step by 2, from 7408 to 7412.
        /// </summary>
        public const int VacuumProcessCylcleCount2 = 7408;
        public const int VacuumProcessCylcleCount3 = 7410;
        public const int VacuumProcessCylcleCountReserved = 7412;
        /// <summary>
        /// The frozen block spans 7680 to 7711, 32 addresses. FrozenRunSeconds,
        /// FrozenPoweredSeconds and FrozenElapsedSeconds each have two addresses (7681, 7683,
        /// 7692).
        /// </summary>
        public const int FrozenFaultCount = 7680;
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
        public const int FaultLogPage2CRC = 7711;
        /// <summary>
        /// The temperature and power band blocks step by 16, from 7872 to 7920.
        /// </summary>
        public const int RunTimeInTempBand0To7 = 7872;
        public const int RunTimeInTempBand8To15 = 7888;
        public const int RunTimeInPowerBand0To7 = 7904;
        public const int RunTimeInPowerBand8To15 = 7920;
        public const int AnalogueOutputOption = 8000;
        public const int FailTimeoutPeriod = 8032;
        public const int TimerEnabledOption = 8048;
        public const int ServiceIntervalIndicator = 8064;
        /// <summary>
        /// DesignSpeed, 8232, is the largest value here. Every constant fits in a ushort, which
        /// lets FullScaleValuesReader.Init use DriveRegs.FrequencyFsv as a ushort default argument.
        /// </summary>
        public const int DesignSpeed = 8232;
    }
}
