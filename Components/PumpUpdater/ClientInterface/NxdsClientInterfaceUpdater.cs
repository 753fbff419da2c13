/*
 * Binds the client interface to the shared SoftwareUpdater base, passing the state manager, file
 * downloader and response handler factory straight through without adding behaviour.
 */
using PumpUpdater.DownloadFiles;
using PumpUpdaterInterfaces;
using ModbusDeviceInterfaces.ResponseHandler;

namespace PumpUpdater.ClientInterface
{
    public class NxdsClientInterfaceUpdater : SoftwareUpdater
    {
        public NxdsClientInterfaceUpdater(
            ISoftwareUpdateStateManager updateStateManager, 
            IUpgradeFileDownloader fileDownloader, 
            IResponseHandlerFactory responseHandlerFactory) : 
                base(updateStateManager, fileDownloader, responseHandlerFactory)
        {
        }
    }
}
