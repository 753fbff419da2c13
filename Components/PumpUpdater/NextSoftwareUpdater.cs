/*
 * Adds nothing to SoftwareUpdater. Its constructor forwards the state manager, file downloader and
 * response handler factory unchanged to the base class.
 */
using PumpUpdater;
using ModbusDeviceInterfaces.ResponseHandler;
using PumpUpdater.DownloadFiles;
using PumpUpdaterInterfaces;
using ModbusDeviceInterfaces;
using ModbusDeviceInterfaces.EventArgs;

namespace PumpUpdater
{
    public class NextSoftwareUpdater : SoftwareUpdater
    {
        public NextSoftwareUpdater(ISoftwareUpdateStateManager updateStateManager, IUpgradeFileDownloader fileDownloader, IResponseHandlerFactory responseHandlerFactory) 
            :   base(updateStateManager, fileDownloader, responseHandlerFactory)
        {
        }
    }
}
