/*
 * Wraps the generated SOAP client for the sync service and exposes one method per operation. Each
 * method awaits the async call and returns the string result from the response body, which
 * SyncDataController deserializes as XML.
 */
using ZalneLio;
using System;
using System.Configuration;
using System.Threading.Tasks;

namespace EvvaNor
{
    public class SyncServiceClientWrapper
    {
        /// <summary>
        /// One client is created per wrapper and shared by every call made through it.
        /// </summary>
        private ServiceNewSoapClient _serviceClient;

        public SyncServiceClientWrapper()
        {
            // The binding is the generated one for the named endpoint. The appSettings key
            // SyncServiceAddress, when set, replaces its built-in address.
            string address = ConfigurationManager.AppSettings["SyncServiceAddress"];
            // A whitespace-only setting counts as unset, and surrounding spaces are trimmed before
            // the address is used.
            _serviceClient = string.IsNullOrWhiteSpace(address)
                ? new ServiceNewSoapClient(ServiceNewSoapClient.EndpointConfiguration.ServiceNewSoap)
                : new ServiceNewSoapClient(ServiceNewSoapClient.EndpointConfiguration.ServiceNewSoap, address.Trim());
        }

        public async Task<string> SyncAsnEXTParamaterSetAsString()
        {
            var result = await _serviceClient.SyncAsnEXTParamaterSetAsStringAsync();
            return result.Body.SyncAsnEXTParamaterSetAsStringResult;
        }

        public async Task<string> FileTypeWithDataAsString()
        {
            var result = await _serviceClient.FileTypeWithDataAsStringAsync();
            return result.Body.FileTypeWithDataAsStringResult;
        }

        public async Task<string> FileDataInformationWithOutDataAsString()
        {
            var result = await _serviceClient.FileDataInformationWithOutDataAsStringAsync();
            return result.Body.FileDataInformationWithOutDataAsStringResult;
        }

        /// <summary>
        /// The GUID is sent in its default string form, 32 hex digits with hyphens, because the
        /// operation takes a string.
        /// </summary>
        public async Task<string> FileDataInformationWithDataAsString(Guid fileDataIDGuid)
        {
            var result = await _serviceClient.FileDataInformationWithDataAsStringAsync(fileDataIDGuid.ToString());
            return result.Body.FileDataInformationWithDataAsStringResult;
        }

        public async Task<string> SyncAsnEXTEmbeddedSoftwareAsString()
        {
            var result = await _serviceClient.SyncAsnEXTEmbeddedSoftwareAsStringAsync();
            return result.Body.SyncAsnEXTEmbeddedSoftwareAsStringResult;
        }

    }
}
