using PumpUpdaterInterfaces;

namespace PumpUpdateManagersInterfaces
{
    /// <summary>
    /// Hands out the one scanner or updater kept for each module type, or null for a type that has
    /// none.
    /// </summary>
    public interface IPumpUpdateModuleSelector
    {
        IPumpSoftwareScanner GetSoftwareScanner(PumpUpdaterModuleType updaterType);
        ISoftwareUpdater GetSoftwareUpdater(PumpUpdaterModuleType updaterType);
    }
}
