/*
 * Shows the pump's installed versions beside the current release versions so an update type can be
 * chosen, with flags for up-to-date state and for hiding proposed versions.
 */
namespace InterfaceAdapters.Presenters
{
    public interface ISelectPumpUpdateTypePresenter
    {
        bool IsClientInterfaceModuleSupported { get; set; }

        string PumpModel { get; set; }

        string ParameterSetNumber { get; set; }

        string SoftwareNumber { get; set; }

        string BootLoaderNumber { get; set; }

        string ModuleNumber { get; set; }

        string PcaNumber { get; set; }

        string ModbusAddress { get; set; }

        string ClientInterfaceSoftwareNumber { get; set; }

        string ClientInterfaceBootloaderNumber { get; set; }

        string CurrentReleaseClientInterfaceSoftwareNumber { get; set; }

        string CurrentReleaseSoftwareNumber { get; set; }

        string CurrentReleaseParamSetNumber { get; set; }

        bool IsClientInterfaceSoftwareUpToDate { get; set; }

        /// <summary>
        /// These flags are write-only: an implementation can be set through them but never read
        /// back through this interface, unlike IsClientInterfaceSoftwareUpToDate, which has a
        /// getter.
        /// </summary>
        bool IsParamSetUpToDate { set; }

        bool IsFirmwareUpToDate { set; }

        bool HideProposedFirmware { set; }

        bool HideProposedParamSet { set; }

        bool HideProposedClientInterfaceFirmware { set; }

        bool IsSelectUpgradeTypeEnabled { set; }

        void SelectedClientInterfaceSoftwareLoaded();

        void SelectedSoftwareLoaded();

        void SelectedParameterSetLoaded();

        void InhibitLoadedSoftwareDisplay();
    }
}
