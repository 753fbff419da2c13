/*
 * Names the register addresses of the drive's map as compile-time constants, grouped by banner
 * comments into system, identity, monitoring, OEM, motor-parameter, development, service, frozen
 * and configuration areas. Other code uses them as offsets. For example, FullScaleValues subtracts
 * a base address from FrequencyFsv through AnalogueFsv to index a block of register data it is
 * given. Where one constant sits several addresses below the next, that gap limits how many
 * registers the item can span. Constants are declared roughly, not strictly, in address order.
 */
using System;

namespace DeviceDataModel
{
    /// <summary>
    /// Each value is const, so it is copied into any assembly that references it when that assembly
    /// is built, and a changed address reaches other assemblies only after they are rebuilt. The
    /// type is Int32 although addresses elsewhere are ushort; mixing the two widens to int.
    /// </summary>
    public class DriveRegs
    {
        /******************************************
          System Registers 0x0000 - 0x000F
        ******************************************/
        public const Int32 SlaveSignature = 0x0000;
        /// <summary>
        /// DeviceType at 0x0004 leaves the four addresses from 0x0000 to SlaveSignature.
        /// </summary>
        public const Int32 DeviceType = 0x0004;
        /// <summary>
        /// The common and local register map ids follow the device type at consecutive addresses.
        /// </summary>
        public const Int32 CommonRegisterMapId = 0x0005;
        public const Int32 LocalRegisterMapId = 0x0006;

        /******************************************
          Identity Registers 0x0010 - 0x008F
        ******************************************/
        public const Int32 ApplicationName = 0x0010;
        /// <summary>
        /// ApplicationName has sixteen addresses before this one, and this drawing number has eight
        /// before the programming date, so these identity fields span several registers.
        /// </summary>
        public const Int32 ParameterSetDrawingNum = 0x0020;
        public const Int32 ParameterSetProgrammingDate = 0x0028;
        /// <summary>
        /// The control software drawing number and date repeat the parameter-set layout, eight
        /// addresses each, and end just before the full-scale values at 0x0040.
        /// </summary>
        public const Int32 ControlSoftwareDrawingNum = 0x0030;
        public const Int32 ControlSoftwareProgrammingDate = 0x0038;
        /// <summary>
        /// The five full-scale values are consecutive, 0x0040 to 0x0044. FullScaleValues turns them
        /// into list indexes by subtracting a base address: with base 0x0040, frequency is element
        /// 0 and analogue is element 4.
        /// </summary>
        public const Int32 FrequencyFsv = 0x0040;
        public const Int32 VoltageFsv = 0x0041;
        public const Int32 CurrentFsv = 0x0042;
        public const Int32 TemperatureFsv = 0x0043;
        public const Int32 AnalogueFsv = 0x0044;

        /******************************************
          Common Monitoring Registers
        ******************************************/
        public const Int32 SystemCommand = 0x0050;
        /// <summary>
        /// ConfigCommand directly follows SystemCommand.
        /// </summary>
        public const Int32 ConfigCommand = 0x0051;
        /// <summary>
        /// ElapsedSecondsInit spans 0x0052 and 0x0053, because FaultIndex starts at 0x0054.
        /// </summary>
        public const Int32 ElapsedSecondsInit = 0x0052;
        public const Int32 FaultIndex = 0x0054;
        /// <summary>
        /// The service key is held as a high and a low register at adjacent addresses, high first.
        /// </summary>
        public const Int32 ServiceKeyHigh = 0x005E;
        public const Int32 ServiceKeyLow = 0x005F;
        /// <summary>
        /// The two status registers are adjacent, ahead of the warning and fault registers.
        /// </summary>
        public const Int32 Status01 = 0x0060;
        public const Int32 Status02 = 0x0061;
        public const Int32 Warning = 0x0062;
        public const Int32 LatchedFault = 0x0063;
        public const Int32 Fault = 0x0064;
        public const Int32 SerialCommandError = 0x0065;
        public const Int32 Diagnostic = 0x0066;
        /// <summary>
        /// Diagnostic2 at 0x006A is declared ahead of FaultCapture at 0x0067, and no constant here
        /// names 0x0068 or 0x0069.
        /// </summary>
        public const Int32 Diagnostic2 = 0x006A;
        public const Int32 FaultCapture = 0x0067;
        public const Int32 SpeedReference = 0x0070;
        public const Int32 MotorFrequency = 0x0071;
        /// <summary>
        /// ElapsedSeconds takes 0x0072 and 0x0073, before MotorCurrent at 0x0074.
        /// </summary>
        public const Int32 ElapsedSeconds = 0x0072;
        /// <summary>
        /// From MotorCurrent to MotorCurrentLimit, each monitored value takes one address, 0x0074
        /// to 0x007F.
        /// </summary>
        public const Int32 MotorCurrent = 0x0074;
        public const Int32 LinkVoltage = 0x0075;
        public const Int32 MotorPower = 0x0076;
        public const Int32 MotorTemperature = 0x0077;
        public const Int32 SinkTemperature = 0x0078;
        public const Int32 ControllerTemperature = 0x0079;
        public const Int32 VccSupply = 0x007A;
        public const Int32 RotorSpeed = 0x007B;
        public const Int32 LinkCurrent = 0x007C;
        public const Int32 MotorVoltage = 0x007D;
        public const Int32 LinkPower = 0x007E;
        public const Int32 MotorCurrentLimit = 0x007F;
        /// <summary>
        /// RunSeconds and PoweredSeconds each take two addresses, since the constants after them
        /// are two apart.
        /// </summary>
        public const Int32 RunSeconds = 0x0080;
        public const Int32 PoweredSeconds = 0x0082;
        /// <summary>
        /// TotalFaultCount and FaultCount are adjacent single registers.
        /// </summary>
        public const Int32 TotalFaultCount = 0x0084;
        public const Int32 FaultCount = 0x0085;
        /// <summary>
        /// LifeRemaining at 0x0086 is followed by DrivePowerCycleCount at 0x0089, which leaves
        /// 0x0087 and 0x0088 unnamed.
        /// </summary>
        public const Int32 LifeRemaining = 0x0086;
        public const Int32 DrivePowerCycleCount = 0x0089;

        /******************************************
          Host Monitoring Registers
        ******************************************/
        public const Int32 SlaveAddress = 0x0090;
        /// <summary>
        /// The host communication settings are sixteen addresses apart, from SlaveAddress at 0x0090
        /// to MessageResponseDelay at 0x00D0.
        /// </summary>
        public const Int32 DataRate = 0x00A0;
        public const Int32 ParitySetting = 0x00B0;
        public const Int32 MessageBreakDetect = 0x00C0;
        public const Int32 MessageResponseDelay = 0x00D0;

        /******************************************
          Host Control Registers
        ******************************************/
        public const Int32 RunSpeed = 0x00E0;

        /******************************************
          OEM Identity
        ******************************************/
        public const Int32 ApplicationDesc = 0x0400;
        /// <summary>
        /// PumpDrawing is sixteen addresses after ApplicationDesc and eight before PumpSerialNo,
        /// and the serial number leaves eight more before ServiceCommand.
        /// </summary>
        public const Int32 PumpDrawing = 0x0410;
        public const Int32 PumpSerialNo = 0x0418;

        /******************************************
          OEM Control Registers
        ******************************************/
        public const Int32 ServiceCommand = 0x0420;
        /// <summary>
        /// The development key is split across 0x042E (high) and 0x042F (low), like the service
        /// key.
        /// </summary>
        public const Int32 DevelopmentKeyHigh = 0x042E;
        public const Int32 DevelopmentKeyLow = 0x042F;
        /// <summary>
        /// From CapturedSpeedReference on, each OEM control setting sits sixteen addresses after
        /// the previous one, up to ValveTurnOffTempSetting at 0x0520.
        /// </summary>
        public const Int32 CapturedSpeedReference = 0x0430;
        public const Int32 TimingMode = 0x0440;
        public const Int32 StandbySpeed = 0x0450;
        public const Int32 NormalSpeed = 0x0460;
        public const Int32 MotorPowerLimit = 0x0470;
        public const Int32 GeneratorPowerLimit = 0x0480;
        public const Int32 ElectronicBrakingOption = 0x0490;
        public const Int32 ValveOrFanOption = 0x04A0;
        public const Int32 RampTimerPeriod = 0x04B0;
        public const Int32 RampTimerOption = 0x04C0;
        public const Int32 OverloadTimerPeriod = 0x04D0;
        public const Int32 OverloadTimerOption = 0x04E0;
        public const Int32 StartAtPowerUpOption = 0x04F0;
        public const Int32 StandbyAtPowerUpOption = 0x0500;
        /// <summary>
        /// The valve turn-on and turn-off temperatures are separate settings, sixteen addresses
        /// apart.
        /// </summary>
        public const Int32 ValveTurnOnTempSetting = 0x0510;
        public const Int32 ValveTurnOffTempSetting = 0x0520;

        /******************************************
          Temperature Monitoring Registers 0x0700 - 0x070F
        ******************************************/
        public const Int32 ProcessDieTemperature = 0x0700;
        /// <summary>
        /// The temperature monitoring values are consecutive from 0x0700. FsvTest at 0x0706 leaves
        /// 0x0704 and 0x0705 unnamed.
        /// </summary>
        public const Int32 PumpTemperature = 0x0701;
        public const Int32 ImpellerTemperature = 0x0702;
        public const Int32 MotorRotorTemperature = 0x0703;
        public const Int32 FsvTest = 0x0706;

        /******************************************
          Custmore Interface Software Identification 0x0F00 - 0x0F7F
        ******************************************/                                                        
        public const Int32 CustomerInterfaceSoftwareName = 0x0F00;
        /// <summary>
        /// The customer interface name and description take sixteen addresses each, the DNumber
        /// takes eight, and the date comes after it.
        /// </summary>
        public const Int32 CustomerInterfaceSoftwareDescription = 0x0F10;
        public const Int32 CustomerInterfaceSoftwareDNumber = 0x0F20;
        public const Int32 CustomerInterfaceSoftwareDate = 0x0F28;

        /// <summary>
        /// The Arm bootloader identity repeats the customer interface layout 0x30 addresses higher:
        /// name, description, DNumber, date.
        /// </summary>
        public const Int32 ArmBootloaderName = 0x0F30;
        public const Int32 ArmBootloaderDescription = 0x0F40;
        public const Int32 ArmBootloaderDNumber = 0x0F50;
        public const Int32 ArmBootloaderDate = 0x0F58;

        /// <summary>
        /// ArmStatus stands alone at 0x0F70, after the bootloader date block.
        /// </summary>
        public const Int32 ArmStatus = 0x0F70;

        /****************************************
        *              MPD Map I
        ****************************************/
        public const Int32 EepromDeviceId = 0x1800;
        /// <summary>
        /// EepromDeviceId through Deadtime fill 0x1800 to 0x1807, one address each.
        /// </summary>
        public const Int32 MinEepromWriteVoltage = 0x1801;
        public const Int32 RatedPeakLinkVoltage = 0x1802;
        public const Int32 RatedPeakCurrent = 0x1803;
        public const Int32 RatedPeakPower = 0x1804;
        public const Int32 TsLUTIndex = 0x1805;
        public const Int32 InvertOutputEn = 0x1806;
        public const Int32 Deadtime = 0x1807;
        /// <summary>
        /// Supply voltage, supply frequency, input current and output current are each eight
        /// addresses apart.
        /// </summary>
        public const Int32 SupplyVoltage = 0x1810;
        public const Int32 SupplyFrequency = 0x1818;
        public const Int32 InputCurrent = 0x1820;
        public const Int32 OutputCurrent = 0x1828;
        /// <summary>
        /// The motor, power PCA, control PCA, drive and bootloader identities share one layout.
        /// Name and description take sixteen addresses each, and the drawing number and last field
        /// take eight each, so each group spans 0x30. For example, PowerPCAName at 0x1860 is
        /// MotorName 0x1830 plus 0x30.
        /// </summary>
        public const Int32 MotorName = 0x1830;
        public const Int32 MotorDescription = 0x1840;
        public const Int32 MotorDrawingNo = 0x1850;
        public const Int32 MotorSerialNo = 0x1858;
        public const Int32 PowerPCAName = 0x1860;
        public const Int32 PowerPCADescription = 0x1870;
        public const Int32 PowerPCADrawingNo = 0x1880;
        public const Int32 PowerPCASerialNo = 0x1888;
        public const Int32 ControlPCAName = 0x1890;
        public const Int32 ControlPCADescription = 0x18A0;
        public const Int32 ControlPCADrawingNo = 0x18B0;
        public const Int32 ControlPCASerialNo = 0x18B8;
        /// <summary>
        /// Control software and parameter set have only a name and a description, sixteen addresses
        /// each, filling 0x18C0 up to DriveName at 0x1900.
        /// </summary>
        public const Int32 ControlSoftwareName = 0x18C0;
        public const Int32 ControlSoftwareDescription = 0x18D0;
        public const Int32 ParameterSetName = 0x18E0;
        public const Int32 ParameterSetDescription = 0x18F0;
        public const Int32 DriveName = 0x1900;
        public const Int32 DriveDescription = 0x1910;
        public const Int32 DriveDrawingNo = 0x1920;
        public const Int32 DriveSerialNo = 0x1928;
        public const Int32 BootLoaderName = 0x1930;
        public const Int32 BootLoaderDescription = 0x1940;
        public const Int32 BootLoaderDrawingNo = 0x1950;
        /// <summary>
        /// In the bootloader group, the programming date takes the slot where the other groups keep
        /// a serial number.
        /// </summary>
        public const Int32 BootLoaderProgrammingDate = 0x1958;

        /// <summary>
        /// Four user parameter groups of sixteen addresses each run from 0x19C0 to 0x19FF.
        /// </summary>
        public const Int32 UserParameterGroup1 = 0x19C0;
        public const Int32 UserParameterGroup2 = 0x19D0;
        public const Int32 UserParameterGroup3 = 0x19E0;
        public const Int32 UserParameterGroup4 = 0x19F0;
        /// <summary>
        /// The calibration blocks are sixteen addresses apart: five power PCA, four control PCA and
        /// three combined, from 0x1A00 up to 0x1AC0.
        /// </summary>
        public const Int32 PowerPCACalibrationData1 = 0x1A00;
        public const Int32 PowerPCACalibrationData2 = 0x1A10;
        public const Int32 PowerPCACalibrationData3 = 0x1A20;
        public const Int32 PowerPCACalibrationData4 = 0x1A30;
        public const Int32 PowerPCACalibrationData5 = 0x1A40;
        public const Int32 ControlPCACalibrationData1 = 0x1A50;
        public const Int32 ControlPCACalibrationData2 = 0x1A60;
        public const Int32 ControlPCACalibrationData3 = 0x1A70;
        public const Int32 ControlPCACalibrationData4 = 0x1A80;
        public const Int32 CombinedPCACalibrationData1 = 0x1A90;
        public const Int32 CombinedPCACalibrationData2 = 0x1AA0;
        public const Int32 CombinedPCACalibrationData3 = 0x1AB0;

        /// <summary>
        /// These full-scale values are two addresses apart, so each spans a pair of registers,
        /// unlike the single-register ones at 0x0040.
        /// </summary>
        public const Int32 FloatingPointVfsv = 0x1AC0;
        public const Int32 FloatingPointIfsv = 0x1AC2;
        public const Int32 FloatingPointAfsv = 0x1AC4;
        public const Int32 FloatingPointTfsv = 0x1AC6;
        public const Int32 FloatingPointPSIfsv = 0x1AC8;

        /// <summary>
        /// SoftwareCalculatedParameters and SoftwareCalculatedValue1 both equal 0x1AD0: one names
        /// where the block starts, the other its first entry.
        /// </summary>
        public const Int32 SoftwareCalculatedParameters = 0x1AD0;
        /// <summary>
        /// Value n sits at 0x1AD0 + n - 1, so Value16 is 0x1ADF, just before EepromMapId at 0x1AE0.
        /// </summary>
        public const Int32 SoftwareCalculatedValue1 = 0x1AD0;
        public const Int32 SoftwareCalculatedValue2 = 0x1AD1;
        public const Int32 SoftwareCalculatedValue3 = 0x1AD2;
        public const Int32 SoftwareCalculatedValue4 = 0x1AD3;
        public const Int32 SoftwareCalculatedValue5 = 0x1AD4;
        public const Int32 SoftwareCalculatedValue6 = 0x1AD5;
        public const Int32 SoftwareCalculatedValue7 = 0x1AD6;
        public const Int32 SoftwareCalculatedValue8 = 0x1AD7;
        public const Int32 SoftwareCalculatedValue9 = 0x1AD8;
        public const Int32 SoftwareCalculatedValue10 = 0x1AD9;
        public const Int32 SoftwareCalculatedValue11 = 0x1ADA;
        public const Int32 SoftwareCalculatedValue12 = 0x1ADB;
        public const Int32 SoftwareCalculatedValue13 = 0x1ADC;
        public const Int32 SoftwareCalculatedValue14 = 0x1ADD;
        public const Int32 SoftwareCalculatedValue15 = 0x1ADE;
        public const Int32 SoftwareCalculatedValue16 = 0x1ADF;

        public const Int32 EepromMapId = 0x1AE0;

        /****************************************
        *              MPD Map II
        ****************************************/
        public const Int32 TcLUTIndex = 0x1AF0;
        /// <summary>
        /// The exponent and rate settings are consecutive from 0x1B00 to 0x1B07.
        /// </summary>
        public const Int32 PowerExp = 0x1B00;
        public const Int32 ResistanceExp = 0x1B01;
        public const Int32 InductanceExp = 0x1B02;
        public const Int32 FluxExp = 0x1B03;
        public const Int32 TimerRate = 0x1B04;
        public const Int32 HighRate = 0x1B05;
        public const Int32 MediumRate = 0x1B06;
        public const Int32 LowRate = 0x1B07;

        /****************************************
        *              MPD Map IV
        ****************************************/
        public const Int32 Rs_ph = 0x1B10;
        /// <summary>
        /// Map IV runs from 0x1B10 to 0x1B16, and Map V continues straight on from 0x1B17 to 0x1B1C
        /// with no gap between the two banners.
        /// </summary>
        public const Int32 Lq_ph = 0x1B11;
        public const Int32 Ld_ph = 0x1B12;
        public const Int32 kBpk_ph = 0x1B13;
        public const Int32 NumberofPolePairs = 0x1B14;
        public const Int32 HallAngularOffset = 0x1B15;
        public const Int32 TmLUTIndex = 0x1B16;

        /****************************************
        *              MPD Map V
        ****************************************/
        public const Int32 RatedSlip = 0x1B17;
        public const Int32 SlipGain = 0x1B18;
        public const Int32 Rr_ph = 0x1B19;
        public const Int32 Lsl_ph = 0x1B1A;
        public const Int32 Lrl_ph = 0x1B1B;
        public const Int32 Lm_ph = 0x1B1C;

        /****************************************
        *              MPD Map VI
        ****************************************/
        public const Int32 MotorControlMethod = 0x1B1E;
        /// <summary>
        /// CurrentLoopGain at 0x1B20 spans two addresses, since the compensator coefficients start
        /// at 0x1B22. 0x1B1F, after MotorControlMethod, is unnamed.
        /// </summary>
        public const Int32 CurrentLoopGain = 0x1B20;
        public const Int32 CurrentCompensatorB0 = 0x1B22;
        public const Int32 CurrentCompensatorB1 = 0x1B23;
        public const Int32 CurrentCompensatorA1 = 0x1B24;
        public const Int32 CurrentLoopExecutionInterval = 0x1B25;
        public const Int32 CurrentLimit = 0x1B26;
        public const Int32 LastErrorFeedForwardGain = 0x1B27;
        public const Int32 CurrentRateLimit = 0x1B28;
        public const Int32 Vf_Scale = 0x1B29;
        public const Int32 StartingCurrentLimit = 0x1B2A;
        public const Int32 StartingFreqThreshold = 0x1B2B;
        public const Int32 CurrentLimitMethod = 0x1B2C;
        public const Int32 CurrentLimitTuningRate = 0x1B2D;
        /// <summary>
        /// The filter's alpha and one-minus-alpha are separate adjacent registers, ending Map VI at
        /// 0x1B2F.
        /// </summary>
        public const Int32 DqCurrentFilterAlpha = 0x1B2E;
        public const Int32 DqCurrentFilterOneMinusAlpha = 0x1B2F;

        /****************************************
        *              MPD Map VII
        ****************************************/
        public const Int32 I2tMethod = 0x1BD0;
        public const Int32 I2tExecutionInterval = 0x1BD1;
        /// <summary>
        /// DifferentialI2tMaxOverLoadEnergyLimit spans 0x1BD2 and 0x1BD3. The other I2t entries
        /// take one address each, up to 0x1BDB.
        /// </summary>
        public const Int32 DifferentialI2tMaxOverLoadEnergyLimit = 0x1BD2;
        public const Int32 DifferentialI2tContinuousCurrentLimit = 0x1BD4;
        public const Int32 DifferentialI2tContinuousCurrentLimitSquared = 0x1BD5;
        public const Int32 DifferentialI2tDeltaTime = 0x1BD6;
        public const Int32 DifferentialI2tLeakFactor = 0x1BD7;
        public const Int32 RelativeI2tContinuousCurrentLimit = 0x1BD8;
        public const Int32 RelativeI2tAlpha_Mth = 0x1BD9;
        public const Int32 RelativeI2tBeta_Mth = 0x1BDA;
        public const Int32 RelativeI2tMthGain = 0x1BDB;

        /****************************************
        *              MPD Map VIII
        ****************************************/
        public const Int32 DevelopmentCommand = 0x1C60;

        /****************************************
        *              DEV IV
        ****************************************/
        public const Int32 DSP_SIM_RSTSTS = 0x1C70;
        /// <summary>
        /// DEV IV entries are consecutive, 0x1C70 to 0x1C76, and end with four Modbus error
        /// counters.
        /// </summary>
        public const Int32 DSP_OMR = 0x1C71;
        public const Int32 InvalidCRCGroupID = 0x1C72;
        public const Int32 ModbusErrorCountCRC = 0x1C73;
        public const Int32 ModbusErrorCountLength = 0x1C74;
        public const Int32 ModbusErrorCountRxMsg = 0x1C75;
        public const Int32 ModbusErrorCountSCI = 0x1C76;

        /****************************************
        *              MPD Map IX
        ****************************************/
        public const Int32 SampledRotorSpeed = 0x1C80;
        /// <summary>
        /// Map IX values are consecutive from 0x1C80 to 0x1C8E, one address each.
        /// </summary>
        public const Int32 RotorAngle = 0x1C81;
        public const Int32 Flux = 0x1C82;
        public const Int32 PhaseACurrent = 0x1C83;
        public const Int32 PhaseBCurrent = 0x1C84;
        public const Int32 PhaseCCurrent = 0x1C85;
        public const Int32 dAxisCurrent = 0x1C86;
        public const Int32 qAxisCurrent = 0x1C87;
        public const Int32 dAxisCurrentReference = 0x1C88;
        public const Int32 qAxisCurrentReference = 0x1C89;
        public const Int32 dAxisVoltageDemand = 0x1C8A;
        public const Int32 qAxisVoltageDemand = 0x1C8B;
        public const Int32 UpperPowerLoopReference = 0x1C8C;
        public const Int32 LowerPowerLoopReference = 0x1C8D;
        public const Int32 Mth = 0x1C8E;

        /****************************************
        *              DEV V
        ****************************************/
        public const Int32 ADCCh0Result = 0x1C90;
        /// <summary>
        /// The result for ADC channel n is at 0x1C90 + n, so channel 10 is at 0x1C9A.
        /// DigitalInput01 follows the last channel at 0x1CA0.
        /// </summary>
        public const Int32 ADCCh1Result = 0x1C91;
        public const Int32 ADCCh2Result = 0x1C92;
        public const Int32 ADCCh3Result = 0x1C93;
        public const Int32 ADCCh4Result = 0x1C94;
        public const Int32 ADCCh5Result = 0x1C95;
        public const Int32 ADCCh6Result = 0x1C96;
        public const Int32 ADCCh7Result = 0x1C97;
        public const Int32 ADCCh8Result = 0x1C98;
        public const Int32 ADCCh9Result = 0x1C99;
        public const Int32 ADCCh10Result = 0x1C9A;
        public const Int32 ADCCh11Result = 0x1C9B;
        public const Int32 ADCCh12Result = 0x1C9C;
        public const Int32 ADCCh13Result = 0x1C9D;
        public const Int32 ADCCh14Result = 0x1C9E;
        public const Int32 ADCCh15Result = 0x1C9F;
        public const Int32 DigitalInput01 = 0x1CA0;

        /******************************************
          Service Monitoring Registers 0x1CB0 - 0x1CBF
        ******************************************/
        public const Int32 FMV1 = 0x1CB0;
        /// <summary>
        /// FMVn is at 0x1CB0 + n - 1, so the sixteen entries fill the whole 0x1CB0 to 0x1CBF range
        /// named in the banner.
        /// </summary>
        public const Int32 FMV2 = 0x1CB1;
        public const Int32 FMV3 = 0x1CB2;
        public const Int32 FMV4 = 0x1CB3;
        public const Int32 FMV5 = 0x1CB4;
        public const Int32 FMV6 = 0x1CB5;
        public const Int32 FMV7 = 0x1CB6;
        public const Int32 FMV8 = 0x1CB7;
        public const Int32 FMV9 = 0x1CB8;
        public const Int32 FMV10 = 0x1CB9;
        public const Int32 FMV11 = 0x1CBA;
        public const Int32 FMV12 = 0x1CBB;
        public const Int32 FMV13 = 0x1CBC;
        public const Int32 FMV14 = 0x1CBD;
        public const Int32 FMV15 = 0x1CBE;
        public const Int32 FMV16 = 0x1CBF;

        /******************************************
          Service Monitoring Registers 0x1CC0 - 0x1CFF
        ******************************************/
        public const Int32 PumpRunSeconds = 0x1CC0;
        /// <summary>
        /// PumpRunSeconds takes 0x1CC0 and 0x1CC1. The start-stop cycle count and cycles remaining
        /// are single registers, and the run-seconds counters from 0x1CC4 to 0x1CCC step by two.
        /// </summary>
        public const Int32 PumpStartStopCycleCount = 0x1CC2;
        public const Int32 PumpStartStopCyclesRemaining = 0x1CC3;
        public const Int32 PumpRunSecondsRemaining = 0x1CC4;
        public const Int32 PumpRunSecondsSinceLastMajorService = 0x1CC6;
        public const Int32 PumpRunSecondsToNextMajorService = 0x1CC8;
        public const Int32 PumpRunSecondsSinceLastMinorService = 0x1CCA;
        /// <summary>
        /// The speed band run times are declared before PumpRunSecondsToNextMinorService at 0x1CCC
        /// but sit higher, at 0x1CD0 and 0x1CE0, sixteen addresses each.
        /// </summary>
        public const Int32 RunTimeInSpeedBand0To7 = 0x1CD0;
        public const Int32 RunTimeInSpeedBand8To15 = 0x1CE0;
        public const Int32 PumpRunSecondsToNextMinorService = 0x1CCC;
        /// <summary>
        /// The vacuum process cycle counts step by two from 0x1CF0.
        /// </summary>
        public const Int32 VacuumProcessCylcleCount2 = 0x1CF0;
        public const Int32 VacuumProcessCylcleCount3 = 0x1CF2;
        public const Int32 VacuumProcessCylcleCountReserved = 0x1CF4;
        
        /******************************************
          Frozen Data Registers 0x1E00 - 0x1E3F
        ******************************************/
        public const Int32 FrozenFaultCount = 0x1E00;
        /// <summary>
        /// The frozen entries reuse names of live registers. FrozenRunSeconds and
        /// FrozenPoweredSeconds each take two addresses, as RunSeconds and PoweredSeconds do.
        /// </summary>
        public const Int32 FrozenRunSeconds = 0x1E01;
        public const Int32 FrozenPoweredSeconds = 0x1E03;
        public const Int32 FrozenStartStopCount = 0x1E05;
        public const Int32 FrozenSystemStatus01 = 0x1E06;
        public const Int32 FrozenSystemStatus02 = 0x1E07;
        public const Int32 FrozenWarning01 = 0x1E08; 
        public const Int32 FrozenLatchedFault01 = 0x1E09; 
        public const Int32 FrozenFault01 = 0x1E0A; 
        public const Int32 FrozenFaultTotalCount = 0x1E0B;
        /// <summary>
        /// FrozenElapsedSeconds takes 0x1E0C and 0x1E0D, before FrozenDiagnosticRegister at 0x1E0E.
        /// </summary>
        public const Int32 FrozenElapsedSeconds = 0x1E0C;
        public const Int32 FrozenDiagnosticRegister = 0x1E0E;
        public const Int32 FrozenReserved01 = 0x1E0F;
        public const Int32 FrozenSpeedReference = 0x1E10;
        public const Int32 FrozenRotorSpeed = 0x1E11;
        public const Int32 FrozenLinkCurrent = 0x1E12;
        public const Int32 FrozenLinkVoltage = 0x1E13;
        public const Int32 FrozenLinkPower = 0x1E14;
        public const Int32 FrozenMotorTemperature = 0x1E15;
        public const Int32 FrozenSinkTemperature = 0x1E16;
        public const Int32 FrozenControllerTemperature = 0x1E17;
        public const Int32 FrozenVccSupply = 0x1E18;
        public const Int32 FrozenSampledRotorSpeed = 0x1E19;
        public const Int32 FrozenRotorAngle = 0x1E1A;
        public const Int32 FrozenFlux = 0x1E1B;
        public const Int32 FrozenPhaseACurrent = 0x1E1C;
        public const Int32 FrozenPhaseBCurrent = 0x1E1D;
        public const Int32 FrozenReserved02 = 0x1E1E;
        /// <summary>
        /// FaultLogPage2CRC at 0x1E1F is the last frozen entry, and it follows the reserved slot at
        /// 0x1E1E.
        /// </summary>
        public const Int32 FaultLogPage2CRC = 0x1E1F;

        /******************************************
          Alert Registers
        ******************************************/
        public const Int32 RunTimeInTempBand0To7 = 0x1EC0;
        /// <summary>
        /// The temperature and power band run times use the same sixteen-address pairs as the speed
        /// bands at 0x1CD0.
        /// </summary>
        public const Int32 RunTimeInTempBand8To15 = 0x1ED0;
        public const Int32 RunTimeInPowerBand0To7 = 0x1EE0;
        public const Int32 RunTimeInPowerBand8To15 = 0x1EF0;

        /******************************************
          Configuration Registers
        ******************************************/
        public const Int32 AnalogueOutputOption = 0x1F40;
        /// <summary>
        /// The configuration registers step by sixteen or thirty-two addresses, from 0x1F40 to
        /// 0x1F80.
        /// </summary>
        public const Int32 FailTimeoutPeriod = 0x1F60;
        public const Int32 TimerEnabledOption = 0x1F70;
        public const Int32 ServiceIntervalIndicator = 0x1F80;
        /// <summary>
        /// DesignSpeed at 0x2028 lies well past the other configuration registers, which end at
        /// 0x1F80.
        /// </summary>
        public const Int32 DesignSpeed = 0x2028;
    }
}
