/*
 * Two enumerations label firmware, one by file kind and one by firmware kind; nEXT and
 * nEXTParameterSet are aliases equal to DriveBinary and DriveParameterSet, so they compare equal
 * to them.
 */
namespace FeuuData
{
    public enum FirmwareFileType
    {
        Unknown = 0,
        Document = 1,
        SupportProcessor = 2,
        ExecutiveProcessor = 3,
        DriveBinary = 4,
        DriveHeader = 5,
        DriveParameterSet = 6,
        NeuronNetworkBinary = 7,
        NeuronApplicationImage = 8,
        nEXT = DriveBinary,
        nEXTParameterSet = DriveParameterSet
    }

    public enum FirmwareTypes
    {
        DriveFirmware = 0,
        ClientInterfaceFirmware = 1,
        MotorControlFirmware = 2,
    }
}
