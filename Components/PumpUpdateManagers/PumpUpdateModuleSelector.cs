/*
 * Builds a fixed table of update modules when constructed and hands them out by kind. The two
 * scanners are passed in by the caller. The client-interface and drive firmware updaters are each
 * assembled from their own message dispatcher, file downloader and update state, so those two
 * paths share none of these objects. All three updaters share the one progress notifier and
 * response handler factory. Both lookups return null for a kind that has no entry.
 */
using ModbusDeviceInterfaces.ResponseHandler;
using PumpUpdateManagersInterfaces;
using PumpUpdater.ClientInterface;
using PumpUpdater.DownloadFiles;
using PumpUpdater.UpdateState;
using PumpUpdaterInterfaces;
using SystemLogger;
using PumpUpdateScanner;
using System.Collections.Concurrent;
using System.Collections.Generic;
using PumpUpdater;
using ParamSetUpdater;
using Units = PumpUpdateManagersInterfaces.PumpUpdaterModuleType;

namespace PumpUpdateManagers
{
    public class PumpUpdateModuleSelector : IPumpUpdateModuleSelector
    {
        /// <summary>
        /// Filled only in the constructor under the three updater kinds; calling Add through
        /// IDictionary throws on a duplicate key.
        /// </summary>
        private IDictionary<Units, ISoftwareUpdater> _softwareUpdaterLookup;
        /// <summary>
        /// Holds entries only under the two scanner kinds, so asking for an updater kind here
        /// yields null.
        /// </summary>
        private IDictionary<Units, IPumpSoftwareScanner> _softwareScannerLookup;
        
        /// <summary>
        /// Returns null rather than throwing when no scanner is registered for the kind.
        /// </summary>
        public IPumpSoftwareScanner GetSoftwareScanner(Units updaterType)
        {
            IPumpSoftwareScanner scanner = null;
            if (_softwareScannerLookup.ContainsKey(updaterType))
            {
                scanner = _softwareScannerLookup[updaterType];
            }

            return scanner;
        }


        /// <summary>
        /// Returns null for an unregistered kind, including the two scanner kinds.
        /// </summary>
        public ISoftwareUpdater GetSoftwareUpdater(Units updaterType)
        {
            ISoftwareUpdater updater = null;
            if (_softwareUpdaterLookup.ContainsKey(updaterType))
            {
                updater = _softwareUpdaterLookup[updaterType];
            }

            return updater;
        }

        public PumpUpdateModuleSelector(ISoftwareUpdateProgressNotifier updateProgressNotifier, IResponseHandlerFactory responseHandlerFactory, ISystemLogWrapper logger, INextSoftwareScanner nextScanner, INxdsClientInterfaceScanner nxdsClientInterfaceScanner)
        {

            _softwareScannerLookup = new ConcurrentDictionary<Units, IPumpSoftwareScanner>();
            _softwareUpdaterLookup = new ConcurrentDictionary<Units, ISoftwareUpdater>();

            _softwareScannerLookup.Add(Units.ClientInterfaceFirmwareScannerType, nxdsClientInterfaceScanner);
            _softwareScannerLookup.Add(Units.NextDriveFirmwareScannerType, nextScanner);

            // This single dispatcher is passed to both the downloader and the state handler.
            var clientInterfaceMessageDispatcher = new ClientInterfaceMessageDispatcher(1);
            var clientInterfaceFileDownloader = new UpgradeFileDownloader(clientInterfaceMessageDispatcher);
            // The same UpdateState object goes to both the state handler and the state manager, so
            // both work on one shared state.
            var clientInterfaceUpdateState = new UpdateState();

            _softwareUpdaterLookup.Add(Units.ClientInterfaceFirmwareUpdaterType, new NxdsClientInterfaceUpdater(
               new SoftwareUpdateStateManager(
               new SoftwareUpdateStateHandler(clientInterfaceMessageDispatcher,
               clientInterfaceFileDownloader, updateProgressNotifier,
               clientInterfaceUpdateState), updateProgressNotifier, clientInterfaceUpdateState),
               clientInterfaceFileDownloader, responseHandlerFactory));

            var nextDriveMessageDispatcher = new PumpMessageDispatcher(1);
            var nextDriveFileDownloader = new UpgradeFileDownloader(nextDriveMessageDispatcher);
            var nextDriveUpdateState = new UpdateState();

            _softwareUpdaterLookup.Add(Units.NextDriveFirmwareUpdaterType, new NextSoftwareUpdater(
               new SoftwareUpdateStateManager(
               new SoftwareUpdateStateHandler(nextDriveMessageDispatcher,
               nextDriveFileDownloader, updateProgressNotifier,
               nextDriveUpdateState), updateProgressNotifier, nextDriveUpdateState),
               nextDriveFileDownloader, responseHandlerFactory));

            // The parameter updater is built with the logger and without a dispatcher or
            // downloader of its own.
            _softwareUpdaterLookup.Add(Units.EepromParameterUpdaterType, new ParameterSetUpdater(updateProgressNotifier, responseHandlerFactory, logger));
        }
    }
}
