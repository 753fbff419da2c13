using ZalneVan;

namespace FeuuDataInterfaces
{
    /// <summary>
    /// Loads firmware and parameter sets chosen by hand, and checks them against a pump.
    /// </summary>
    public interface ILoadUpdateItemController
    {
        InEXTEmbeddedSoftware LoadSoftwareFile(string fileName);
        InEXTParameterInformation LoadParameterSetFile(string fileName);
        bool IsFirmwareCompatibilityCheckOk(IPumpIdentity id, InEXTEmbeddedSoftware firmware, bool checkModule);
        bool IsParamSetCompatibilityCheckOk(IPumpIdentity id, InEXTParameterInformation parameterInfo);
        bool ValidateFirmwareChecksums(string firmwareHeaderFileName, InEXTEmbeddedSoftware firmware, out string validationMessage);
    }
}
