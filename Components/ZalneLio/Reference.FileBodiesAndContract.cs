namespace ZalneLio {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://syncservice.example/")]
    internal class FileDataInformationWithOutDataAsStringResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string FileDataInformationWithOutDataAsStringResult;
        
        public FileDataInformationWithOutDataAsStringResponseBody() {
        }
        
        public FileDataInformationWithOutDataAsStringResponseBody(string FileDataInformationWithOutDataAsStringResult) {
            this.FileDataInformationWithOutDataAsStringResult = FileDataInformationWithOutDataAsStringResult;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://syncservice.example/")]
    internal class FileDataInformationWithDataAsStringRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string FileDataID;
        
        public FileDataInformationWithDataAsStringRequestBody() {
        }
        
        public FileDataInformationWithDataAsStringRequestBody(string FileDataID) {
            this.FileDataID = FileDataID;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://syncservice.example/")]
    internal class FileDataInformationWithDataAsStringResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string FileDataInformationWithDataAsStringResult;
        
        public FileDataInformationWithDataAsStringResponseBody() {
        }
        
        public FileDataInformationWithDataAsStringResponseBody(string FileDataInformationWithDataAsStringResult) {
            this.FileDataInformationWithDataAsStringResult = FileDataInformationWithDataAsStringResult;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute()]
    internal class FileTypeWithDataAsStringRequestBody {
        
        public FileTypeWithDataAsStringRequestBody() {
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://syncservice.example/")]
    internal class FileTypeWithDataAsStringResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string FileTypeWithDataAsStringResult;
        
        public FileTypeWithDataAsStringResponseBody() {
        }
        
        public FileTypeWithDataAsStringResponseBody(string FileTypeWithDataAsStringResult) {
            this.FileTypeWithDataAsStringResult = FileTypeWithDataAsStringResult;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://syncservice.example/", ConfigurationName="ZalneLio.ServiceNewSoap")]
    internal interface ServiceNewSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://syncservice.example/SyncXMLFileAsString", ReplyAction="*")]
        System.Threading.Tasks.Task<SyncXMLFileAsStringResponse> SyncXMLFileAsStringAsync(SyncXMLFileAsStringRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://syncservice.example/SyncEXMLFileAsString", ReplyAction="*")]
        System.Threading.Tasks.Task<SyncEXMLFileAsStringResponse> SyncEXMLFileAsStringAsync(SyncEXMLFileAsStringRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://syncservice.example/SyncXMLFile", ReplyAction="*")]
        System.Threading.Tasks.Task<SyncXMLFileResponse> SyncXMLFileAsync(SyncXMLFileRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://syncservice.example/SyncEXMLFile", ReplyAction="*")]
        System.Threading.Tasks.Task<SyncEXMLFileResponse> SyncEXMLFileAsync(SyncEXMLFileRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://syncservice.example/CheckConnection", ReplyAction="*")]
        System.Threading.Tasks.Task<bool> CheckConnectionAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://syncservice.example/SyncDNumberInformationAsString", ReplyAction="*")]
        System.Threading.Tasks.Task<SyncDNumberInformationAsStringResponse> SyncDNumberInformationAsStringAsync(SyncDNumberInformationAsStringRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://syncservice.example/SyncGenerationInformationAsString", ReplyAction="*")]
        System.Threading.Tasks.Task<SyncGenerationInformationAsStringResponse> SyncGenerationInformationAsStringAsync(SyncGenerationInformationAsStringRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://syncservice.example/SyncEquipmentTypeInformationAsString", ReplyAction="*")]
        System.Threading.Tasks.Task<SyncEquipmentTypeInformationAsStringResponse> SyncEquipmentTypeInformationAsStringAsync(SyncEquipmentTypeInformationAsStringRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://syncservice.example/SyncAsExecutiveEmbeddedSoftwareString", ReplyAction="*")]
        System.Threading.Tasks.Task<SyncAsExecutiveEmbeddedSoftwareStringResponse> SyncAsExecutiveEmbeddedSoftwareStringAsync(SyncAsExecutiveEmbeddedSoftwareStringRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://syncservice.example/SyncAsSupportEmbeddedSoftwareString", ReplyAction="*")]
        System.Threading.Tasks.Task<SyncAsSupportEmbeddedSoftwareStringResponse> SyncAsSupportEmbeddedSoftwareStringAsync(SyncAsSupportEmbeddedSoftwareStringRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://syncservice.example/SyncAsInverterEmbeddedSoftwareString", ReplyAction="*")]
        System.Threading.Tasks.Task<SyncAsInverterEmbeddedSoftwareStringResponse> SyncAsInverterEmbeddedSoftwareStringAsync(SyncAsInverterEmbeddedSoftwareStringRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://syncservice.example/SyncAsInverterParameterInformationString", ReplyAction="*")]
        System.Threading.Tasks.Task<SyncAsInverterParameterInformationStringResponse> SyncAsInverterParameterInformationStringAsync(SyncAsInverterParameterInformationStringRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://syncservice.example/SyncAsnEXTEmbeddedSoftwareAsString", ReplyAction="*")]
        System.Threading.Tasks.Task<SyncAsnEXTEmbeddedSoftwareAsStringResponse> SyncAsnEXTEmbeddedSoftwareAsStringAsync(SyncAsnEXTEmbeddedSoftwareAsStringRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://syncservice.example/SyncAsnEXTParamaterSetAsString", ReplyAction="*")]
        System.Threading.Tasks.Task<SyncAsnEXTParamaterSetAsStringResponse> SyncAsnEXTParamaterSetAsStringAsync(SyncAsnEXTParamaterSetAsStringRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://syncservice.example/FileDataInformationWithOutDataAsString", ReplyAction="*")]
        System.Threading.Tasks.Task<FileDataInformationWithOutDataAsStringResponse> FileDataInformationWithOutDataAsStringAsync(FileDataInformationWithOutDataAsStringRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://syncservice.example/FileDataInformationWithDataAsString", ReplyAction="*")]
        System.Threading.Tasks.Task<FileDataInformationWithDataAsStringResponse> FileDataInformationWithDataAsStringAsync(FileDataInformationWithDataAsStringRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://syncservice.example/FileTypeWithDataAsString", ReplyAction="*")]
        System.Threading.Tasks.Task<FileTypeWithDataAsStringResponse> FileTypeWithDataAsStringAsync(FileTypeWithDataAsStringRequest request);
    }
}
