namespace PumpUpdateManagersInterfaces
{
    /// <summary>
    /// The updaters and scanners that IPumpUpdateModuleSelector hands out.
    /// </summary>
    public enum PumpUpdaterModuleType
    {
        ClientInterfaceFirmwareUpdaterType,
        NextDriveFirmwareUpdaterType,
        EepromParameterUpdaterType,
        ClientInterfaceFirmwareScannerType,
        NextDriveFirmwareScannerType,
        // The search controller's names for the two scanners.
        ClientInterface = ClientInterfaceFirmwareScannerType,
        PumpManagementController = NextDriveFirmwareScannerType
    }
}
