namespace ZalneLio {
    
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    internal class FileDataInformationWithDataAsStringRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Name="FileDataInformationWithDataAsString", Namespace="http://syncservice.example/", Order=0)]
        public FileDataInformationWithDataAsStringRequestBody Body;
        
        /// <remarks/>
        public FileDataInformationWithDataAsStringRequest() {
        }
        
        /// <remarks/>
        public FileDataInformationWithDataAsStringRequest(FileDataInformationWithDataAsStringRequestBody Body) {
            this.Body = Body;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    internal class FileDataInformationWithDataAsStringResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Name="FileDataInformationWithDataAsStringResponse", Namespace="http://syncservice.example/", Order=0)]
        public FileDataInformationWithDataAsStringResponseBody Body;
        
        /// <remarks/>
        public FileDataInformationWithDataAsStringResponse() {
        }
        
        /// <remarks/>
        public FileDataInformationWithDataAsStringResponse(FileDataInformationWithDataAsStringResponseBody Body) {
            this.Body = Body;
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    internal class FileTypeWithDataAsStringRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Name="FileTypeWithDataAsString", Namespace="http://syncservice.example/", Order=0)]
        public FileTypeWithDataAsStringRequestBody Body;
        
        /// <remarks/>
        public FileTypeWithDataAsStringRequest() {
        }
        
        /// <remarks/>
        public FileTypeWithDataAsStringRequest(FileTypeWithDataAsStringRequestBody Body) {
            this.Body = Body;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    internal class FileTypeWithDataAsStringResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Name="FileTypeWithDataAsStringResponse", Namespace="http://syncservice.example/", Order=0)]
        public FileTypeWithDataAsStringResponseBody Body;
        
        /// <remarks/>
        public FileTypeWithDataAsStringResponse() {
        }
        
        /// <remarks/>
        public FileTypeWithDataAsStringResponse(FileTypeWithDataAsStringResponseBody Body) {
            this.Body = Body;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    internal class ServiceNewSoapClient : System.ServiceModel.ClientBase<ServiceNewSoap>, ServiceNewSoap {
        
        /// <remarks/>
        public ServiceNewSoapClient(EndpointConfiguration endpointConfiguration) : 
                base(ServiceNewSoapClient.GetBindingForEndpoint(endpointConfiguration), ServiceNewSoapClient.GetEndpointAddress(endpointConfiguration)) {
            Endpoint.Name = endpointConfiguration.ToString();
        }
        
        /// <remarks/>
        public ServiceNewSoapClient(EndpointConfiguration endpointConfiguration, string remoteAddress) : 
                base(ServiceNewSoapClient.GetBindingForEndpoint(endpointConfiguration), new System.ServiceModel.EndpointAddress(remoteAddress)) {
            Endpoint.Name = endpointConfiguration.ToString();
        }
        
        /// <remarks/>
        public ServiceNewSoapClient(EndpointConfiguration endpointConfiguration, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(ServiceNewSoapClient.GetBindingForEndpoint(endpointConfiguration), remoteAddress) {
            Endpoint.Name = endpointConfiguration.ToString();
        }
        
        /// <remarks/>
        public ServiceNewSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SyncXMLFileAsStringResponse> ServiceNewSoap.SyncXMLFileAsStringAsync(SyncXMLFileAsStringRequest request) {
            return base.Channel.SyncXMLFileAsStringAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<SyncXMLFileAsStringResponse> SyncXMLFileAsStringAsync() {
            SyncXMLFileAsStringRequest inValue = new SyncXMLFileAsStringRequest();
            inValue.Body = new SyncXMLFileAsStringRequestBody();
            return ((ServiceNewSoap)(this)).SyncXMLFileAsStringAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SyncEXMLFileAsStringResponse> ServiceNewSoap.SyncEXMLFileAsStringAsync(SyncEXMLFileAsStringRequest request) {
            return base.Channel.SyncEXMLFileAsStringAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<SyncEXMLFileAsStringResponse> SyncEXMLFileAsStringAsync() {
            SyncEXMLFileAsStringRequest inValue = new SyncEXMLFileAsStringRequest();
            inValue.Body = new SyncEXMLFileAsStringRequestBody();
            return ((ServiceNewSoap)(this)).SyncEXMLFileAsStringAsync(inValue);
        }



        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SyncXMLFileResponse> ServiceNewSoap.SyncXMLFileAsync(SyncXMLFileRequest request) {
            return base.Channel.SyncXMLFileAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<SyncXMLFileResponse> SyncXMLFileAsync(string DirectoryName, string FileName) {
            SyncXMLFileRequest inValue = new SyncXMLFileRequest();
            inValue.Body = new SyncXMLFileRequestBody();
            inValue.Body.DirectoryName = DirectoryName;
            inValue.Body.FileName = FileName;
            return ((ServiceNewSoap)(this)).SyncXMLFileAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SyncEXMLFileResponse> ServiceNewSoap.SyncEXMLFileAsync(SyncEXMLFileRequest request) {
            return base.Channel.SyncEXMLFileAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<SyncEXMLFileResponse> SyncEXMLFileAsync(string DirectoryName, string FileName) {
            SyncEXMLFileRequest inValue = new SyncEXMLFileRequest();
            inValue.Body = new SyncEXMLFileRequestBody();
            inValue.Body.DirectoryName = DirectoryName;
            inValue.Body.FileName = FileName;
            return ((ServiceNewSoap)(this)).SyncEXMLFileAsync(inValue);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<bool> CheckConnectionAsync() {
            return base.Channel.CheckConnectionAsync();
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SyncDNumberInformationAsStringResponse> ServiceNewSoap.SyncDNumberInformationAsStringAsync(SyncDNumberInformationAsStringRequest request) {
            return base.Channel.SyncDNumberInformationAsStringAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<SyncDNumberInformationAsStringResponse> SyncDNumberInformationAsStringAsync() {
            SyncDNumberInformationAsStringRequest inValue = new SyncDNumberInformationAsStringRequest();
            inValue.Body = new SyncDNumberInformationAsStringRequestBody();
            return ((ServiceNewSoap)(this)).SyncDNumberInformationAsStringAsync(inValue);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SyncGenerationInformationAsStringResponse> ServiceNewSoap.SyncGenerationInformationAsStringAsync(SyncGenerationInformationAsStringRequest request) {
            return base.Channel.SyncGenerationInformationAsStringAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<SyncGenerationInformationAsStringResponse> SyncGenerationInformationAsStringAsync() {
            SyncGenerationInformationAsStringRequest inValue = new SyncGenerationInformationAsStringRequest();
            inValue.Body = new SyncGenerationInformationAsStringRequestBody();
            return ((ServiceNewSoap)(this)).SyncGenerationInformationAsStringAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SyncEquipmentTypeInformationAsStringResponse> ServiceNewSoap.SyncEquipmentTypeInformationAsStringAsync(SyncEquipmentTypeInformationAsStringRequest request) {
            return base.Channel.SyncEquipmentTypeInformationAsStringAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<SyncEquipmentTypeInformationAsStringResponse> SyncEquipmentTypeInformationAsStringAsync() {
            SyncEquipmentTypeInformationAsStringRequest inValue = new SyncEquipmentTypeInformationAsStringRequest();
            inValue.Body = new SyncEquipmentTypeInformationAsStringRequestBody();
            return ((ServiceNewSoap)(this)).SyncEquipmentTypeInformationAsStringAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SyncAsExecutiveEmbeddedSoftwareStringResponse> ServiceNewSoap.SyncAsExecutiveEmbeddedSoftwareStringAsync(SyncAsExecutiveEmbeddedSoftwareStringRequest request) {
            return base.Channel.SyncAsExecutiveEmbeddedSoftwareStringAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<SyncAsExecutiveEmbeddedSoftwareStringResponse> SyncAsExecutiveEmbeddedSoftwareStringAsync() {
            SyncAsExecutiveEmbeddedSoftwareStringRequest inValue = new SyncAsExecutiveEmbeddedSoftwareStringRequest();
            inValue.Body = new SyncAsExecutiveEmbeddedSoftwareStringRequestBody();
            return ((ServiceNewSoap)(this)).SyncAsExecutiveEmbeddedSoftwareStringAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SyncAsSupportEmbeddedSoftwareStringResponse> ServiceNewSoap.SyncAsSupportEmbeddedSoftwareStringAsync(SyncAsSupportEmbeddedSoftwareStringRequest request) {
            return base.Channel.SyncAsSupportEmbeddedSoftwareStringAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<SyncAsSupportEmbeddedSoftwareStringResponse> SyncAsSupportEmbeddedSoftwareStringAsync() {
            SyncAsSupportEmbeddedSoftwareStringRequest inValue = new SyncAsSupportEmbeddedSoftwareStringRequest();
            inValue.Body = new SyncAsSupportEmbeddedSoftwareStringRequestBody();
            return ((ServiceNewSoap)(this)).SyncAsSupportEmbeddedSoftwareStringAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SyncAsInverterEmbeddedSoftwareStringResponse> ServiceNewSoap.SyncAsInverterEmbeddedSoftwareStringAsync(SyncAsInverterEmbeddedSoftwareStringRequest request) {
            return base.Channel.SyncAsInverterEmbeddedSoftwareStringAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<SyncAsInverterEmbeddedSoftwareStringResponse> SyncAsInverterEmbeddedSoftwareStringAsync() {
            SyncAsInverterEmbeddedSoftwareStringRequest inValue = new SyncAsInverterEmbeddedSoftwareStringRequest();
            inValue.Body = new SyncAsInverterEmbeddedSoftwareStringRequestBody();
            return ((ServiceNewSoap)(this)).SyncAsInverterEmbeddedSoftwareStringAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SyncAsInverterParameterInformationStringResponse> ServiceNewSoap.SyncAsInverterParameterInformationStringAsync(SyncAsInverterParameterInformationStringRequest request) {
            return base.Channel.SyncAsInverterParameterInformationStringAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<SyncAsInverterParameterInformationStringResponse> SyncAsInverterParameterInformationStringAsync() {
            SyncAsInverterParameterInformationStringRequest inValue = new SyncAsInverterParameterInformationStringRequest();
            inValue.Body = new SyncAsInverterParameterInformationStringRequestBody();
            return ((ServiceNewSoap)(this)).SyncAsInverterParameterInformationStringAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SyncAsnEXTEmbeddedSoftwareAsStringResponse> ServiceNewSoap.SyncAsnEXTEmbeddedSoftwareAsStringAsync(SyncAsnEXTEmbeddedSoftwareAsStringRequest request) {
            return base.Channel.SyncAsnEXTEmbeddedSoftwareAsStringAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<SyncAsnEXTEmbeddedSoftwareAsStringResponse> SyncAsnEXTEmbeddedSoftwareAsStringAsync() {
            SyncAsnEXTEmbeddedSoftwareAsStringRequest inValue = new SyncAsnEXTEmbeddedSoftwareAsStringRequest();
            inValue.Body = new SyncAsnEXTEmbeddedSoftwareAsStringRequestBody();
            return ((ServiceNewSoap)(this)).SyncAsnEXTEmbeddedSoftwareAsStringAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SyncAsnEXTParamaterSetAsStringResponse> ServiceNewSoap.SyncAsnEXTParamaterSetAsStringAsync(SyncAsnEXTParamaterSetAsStringRequest request) {
            return base.Channel.SyncAsnEXTParamaterSetAsStringAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<SyncAsnEXTParamaterSetAsStringResponse> SyncAsnEXTParamaterSetAsStringAsync() {
            SyncAsnEXTParamaterSetAsStringRequest inValue = new SyncAsnEXTParamaterSetAsStringRequest();
            inValue.Body = new SyncAsnEXTParamaterSetAsStringRequestBody();
            return ((ServiceNewSoap)(this)).SyncAsnEXTParamaterSetAsStringAsync(inValue);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<FileDataInformationWithOutDataAsStringResponse> ServiceNewSoap.FileDataInformationWithOutDataAsStringAsync(FileDataInformationWithOutDataAsStringRequest request) {
            return base.Channel.FileDataInformationWithOutDataAsStringAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<FileDataInformationWithOutDataAsStringResponse> FileDataInformationWithOutDataAsStringAsync() {
            FileDataInformationWithOutDataAsStringRequest inValue = new FileDataInformationWithOutDataAsStringRequest();
            inValue.Body = new FileDataInformationWithOutDataAsStringRequestBody();
            return ((ServiceNewSoap)(this)).FileDataInformationWithOutDataAsStringAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<FileDataInformationWithDataAsStringResponse> ServiceNewSoap.FileDataInformationWithDataAsStringAsync(FileDataInformationWithDataAsStringRequest request) {
            return base.Channel.FileDataInformationWithDataAsStringAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<FileDataInformationWithDataAsStringResponse> FileDataInformationWithDataAsStringAsync(string FileDataID) {
            FileDataInformationWithDataAsStringRequest inValue = new FileDataInformationWithDataAsStringRequest();
            inValue.Body = new FileDataInformationWithDataAsStringRequestBody();
            inValue.Body.FileDataID = FileDataID;
            return ((ServiceNewSoap)(this)).FileDataInformationWithDataAsStringAsync(inValue);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<FileTypeWithDataAsStringResponse> ServiceNewSoap.FileTypeWithDataAsStringAsync(FileTypeWithDataAsStringRequest request) {
            return base.Channel.FileTypeWithDataAsStringAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<FileTypeWithDataAsStringResponse> FileTypeWithDataAsStringAsync() {
            FileTypeWithDataAsStringRequest inValue = new FileTypeWithDataAsStringRequest();
            inValue.Body = new FileTypeWithDataAsStringRequestBody();
            return ((ServiceNewSoap)(this)).FileTypeWithDataAsStringAsync(inValue);
        }
        
        /// <remarks/>
        public virtual System.Threading.Tasks.Task OpenAsync() {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndOpen));
        }
        
        /// <remarks/>
        public virtual System.Threading.Tasks.Task CloseAsync() {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginClose(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndClose));
        }
        
        private static System.ServiceModel.Channels.Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.ServiceNewSoap)) {
                System.ServiceModel.BasicHttpsBinding result = new System.ServiceModel.BasicHttpsBinding();
                result.MaxBufferSize = int.MaxValue;
                result.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
                result.MaxReceivedMessageSize = 2147483647;
                result.AllowCookies = true;
                return result;
            }
            if ((endpointConfiguration == EndpointConfiguration.ServiceNewSoap12)) {
                System.ServiceModel.Channels.CustomBinding result = new System.ServiceModel.Channels.CustomBinding();
                System.ServiceModel.Channels.TextMessageEncodingBindingElement textBindingElement = new System.ServiceModel.Channels.TextMessageEncodingBindingElement();
                textBindingElement.MessageVersion = System.ServiceModel.Channels.MessageVersion.CreateVersion(System.ServiceModel.EnvelopeVersion.Soap12, System.ServiceModel.Channels.AddressingVersion.None);
                result.Elements.Add(textBindingElement);
                System.ServiceModel.Channels.HttpsTransportBindingElement httpsBindingElement = new System.ServiceModel.Channels.HttpsTransportBindingElement();
                httpsBindingElement.AllowCookies = true;
                httpsBindingElement.MaxBufferSize = int.MaxValue;
                httpsBindingElement.MaxReceivedMessageSize = 2147483647;
                result.Elements.Add(httpsBindingElement);
                return result;
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        private static System.ServiceModel.EndpointAddress GetEndpointAddress(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.ServiceNewSoap)) {
                return new System.ServiceModel.EndpointAddress("https://sync.vendor.example/nST2Sync/service.asmx");
            }
            if ((endpointConfiguration == EndpointConfiguration.ServiceNewSoap12)) {
                return new System.ServiceModel.EndpointAddress("https://sync.vendor.example/nST2Sync/service.asmx");
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        /// <remarks/>
        public enum EndpointConfiguration {
            
            /// <remarks/>
            ServiceNewSoap,
            
            /// <remarks/>
            ServiceNewSoap12,
        }
    }
}
