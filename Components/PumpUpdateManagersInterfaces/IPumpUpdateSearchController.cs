/*
 * Declares a search that reports only through events. Search takes a byte device address, and
 * results arrive as identity, error, firmware proposal and parameter set events for both the
 * client interface and the pump. Search returns nothing, so subscribers attach before calling it.
 */
using System;
using FeuuDataInterfaces;
using ZalneVan;

namespace PumpUpdateManagersInterfaces
{
    /// <summary>
    /// Identifies the client interface and the pump controller at an address and proposes the
    /// stored firmware and parameter sets for them, through the events.
    /// </summary>
    public interface IPumpUpdateSearchController
    {
        event Action<IPumpIdentity> OnClientInterfaceIdentified;
        event Action<IPumpIdentity> OnPumpIdentified;

        event Action OnClientInterfaceSearchError;
        event Action OnMcaError;

        event Action DidNotFindAnyClientInterfaceFirmware;
        event Action ClientInterfaceIsRunningBootloaderSoftware;
        event Action DidNotFindCompatibleClientFirmware;
        event Action DidNotFindAnyCompatibleClientInterfaceFirmware;
        event Action DidNotFindMatchingClientInterfaceFirmware;
        /// <summary>
        /// The client interface firmware events mirror the pump firmware events below, each side
        /// with its own not-found, bootloader and proposal events.
        /// </summary>
        event Action<InEXTEmbeddedSoftware> ProposedClientInterfaceFirmwareFound;
        event Action<string> ProposedClientInterfaceFirmwareCurrentName;
        event Action<bool> IsProposedClientInterfaceFirmwareUpToDate;

        event Action DidNotFindAnyFirmware;
        event Action DidNotFindAnyCompatibleFirmware;
        event Action PumpIsRunningBootloaderSoftware;
        event Action<InEXTEmbeddedSoftware> ProposedFirmwareFound;
        event Action<string> ProposedFirmwareCurrentName;
        event Action<bool> IsProposedFirmwareUpToDate;
        event Action NoProposedFirmware;

        /// <summary>
        /// Parameter sets report only a proposed name and whether it is up to date.
        /// </summary>
        event Action<string> ProposedParamSetName;
        event Action<bool> IsProposedParamSetUpToDate;

        void Search(byte deviceAddress);
        void Close();
    }
}
