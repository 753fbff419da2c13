namespace ZalneLio {
    
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    internal class SyncXMLFileAsStringRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SyncXMLFileAsString", Namespace="http://syncservice.example/", Order=0)]
        public SyncXMLFileAsStringRequestBody Body;
        
        /// <remarks/>
        public SyncXMLFileAsStringRequest() {
        }
        
        /// <remarks/>
        public SyncXMLFileAsStringRequest(SyncXMLFileAsStringRequestBody Body) {
            this.Body = Body;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    internal class SyncXMLFileAsStringResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SyncXMLFileAsStringResponse", Namespace="http://syncservice.example/", Order=0)]
        public SyncXMLFileAsStringResponseBody Body;
        
        /// <remarks/>
        public SyncXMLFileAsStringResponse() {
        }
        
        /// <remarks/>
        public SyncXMLFileAsStringResponse(SyncXMLFileAsStringResponseBody Body) {
            this.Body = Body;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    internal class SyncEXMLFileAsStringRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SyncEXMLFileAsString", Namespace="http://syncservice.example/", Order=0)]
        public SyncEXMLFileAsStringRequestBody Body;
        
        /// <remarks/>
        public SyncEXMLFileAsStringRequest() {
        }
        
        /// <remarks/>
        public SyncEXMLFileAsStringRequest(SyncEXMLFileAsStringRequestBody Body) {
            this.Body = Body;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    internal class SyncEXMLFileAsStringResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SyncEXMLFileAsStringResponse", Namespace="http://syncservice.example/", Order=0)]
        public SyncEXMLFileAsStringResponseBody Body;
        
        /// <remarks/>
        public SyncEXMLFileAsStringResponse() {
        }
        
        /// <remarks/>
        public SyncEXMLFileAsStringResponse(SyncEXMLFileAsStringResponseBody Body) {
            this.Body = Body;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    internal class SyncXMLFileRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SyncXMLFile", Namespace="http://syncservice.example/", Order=0)]
        public SyncXMLFileRequestBody Body;
        
        /// <remarks/>
        public SyncXMLFileRequest() {
        }
        
        /// <remarks/>
        public SyncXMLFileRequest(SyncXMLFileRequestBody Body) {
            this.Body = Body;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    internal class SyncXMLFileResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SyncXMLFileResponse", Namespace="http://syncservice.example/", Order=0)]
        public SyncXMLFileResponseBody Body;
        
        /// <remarks/>
        public SyncXMLFileResponse() {
        }
        
        /// <remarks/>
        public SyncXMLFileResponse(SyncXMLFileResponseBody Body) {
            this.Body = Body;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    internal class SyncEXMLFileRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SyncEXMLFile", Namespace="http://syncservice.example/", Order=0)]
        public SyncEXMLFileRequestBody Body;
        
        /// <remarks/>
        public SyncEXMLFileRequest() {
        }
        
        /// <remarks/>
        public SyncEXMLFileRequest(SyncEXMLFileRequestBody Body) {
            this.Body = Body;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    internal class SyncEXMLFileResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SyncEXMLFileResponse", Namespace="http://syncservice.example/", Order=0)]
        public SyncEXMLFileResponseBody Body;
        
        /// <remarks/>
        public SyncEXMLFileResponse() {
        }
        
        /// <remarks/>
        public SyncEXMLFileResponse(SyncEXMLFileResponseBody Body) {
            this.Body = Body;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    internal class SyncDNumberInformationAsStringRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SyncDNumberInformationAsString", Namespace="http://syncservice.example/", Order=0)]
        public SyncDNumberInformationAsStringRequestBody Body;
        
        /// <remarks/>
        public SyncDNumberInformationAsStringRequest() {
        }
        
        /// <remarks/>
        public SyncDNumberInformationAsStringRequest(SyncDNumberInformationAsStringRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute()]
    internal class SyncDNumberInformationAsStringRequestBody {
        
        public SyncDNumberInformationAsStringRequestBody() {
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    internal class SyncDNumberInformationAsStringResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SyncDNumberInformationAsStringResponse", Namespace="http://syncservice.example/", Order=0)]
        public SyncDNumberInformationAsStringResponseBody Body;
        
        /// <remarks/>
        public SyncDNumberInformationAsStringResponse() {
        }
        
        /// <remarks/>
        public SyncDNumberInformationAsStringResponse(SyncDNumberInformationAsStringResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://syncservice.example/")]
    internal class SyncDNumberInformationAsStringResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string SyncDNumberInformationAsStringResult;
        
        public SyncDNumberInformationAsStringResponseBody() {
        }
        
        public SyncDNumberInformationAsStringResponseBody(string SyncDNumberInformationAsStringResult) {
            this.SyncDNumberInformationAsStringResult = SyncDNumberInformationAsStringResult;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    internal class SyncGenerationInformationAsStringRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SyncGenerationInformationAsString", Namespace="http://syncservice.example/", Order=0)]
        public SyncGenerationInformationAsStringRequestBody Body;
        
        /// <remarks/>
        public SyncGenerationInformationAsStringRequest() {
        }
        
        /// <remarks/>
        public SyncGenerationInformationAsStringRequest(SyncGenerationInformationAsStringRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute()]
    internal class SyncGenerationInformationAsStringRequestBody {
        
        public SyncGenerationInformationAsStringRequestBody() {
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    internal class SyncGenerationInformationAsStringResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SyncGenerationInformationAsStringResponse", Namespace="http://syncservice.example/", Order=0)]
        public SyncGenerationInformationAsStringResponseBody Body;
        
        /// <remarks/>
        public SyncGenerationInformationAsStringResponse() {
        }
        
        /// <remarks/>
        public SyncGenerationInformationAsStringResponse(SyncGenerationInformationAsStringResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://syncservice.example/")]
    internal class SyncGenerationInformationAsStringResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string SyncGenerationInformationAsStringResult;
        
        public SyncGenerationInformationAsStringResponseBody() {
        }
        
        public SyncGenerationInformationAsStringResponseBody(string SyncGenerationInformationAsStringResult) {
            this.SyncGenerationInformationAsStringResult = SyncGenerationInformationAsStringResult;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    internal class SyncEquipmentTypeInformationAsStringRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SyncEquipmentTypeInformationAsString", Namespace="http://syncservice.example/", Order=0)]
        public SyncEquipmentTypeInformationAsStringRequestBody Body;
        
        /// <remarks/>
        public SyncEquipmentTypeInformationAsStringRequest() {
        }
        
        /// <remarks/>
        public SyncEquipmentTypeInformationAsStringRequest(SyncEquipmentTypeInformationAsStringRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute()]
    internal class SyncEquipmentTypeInformationAsStringRequestBody {
        
        public SyncEquipmentTypeInformationAsStringRequestBody() {
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    internal class SyncEquipmentTypeInformationAsStringResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SyncEquipmentTypeInformationAsStringResponse", Namespace="http://syncservice.example/", Order=0)]
        public SyncEquipmentTypeInformationAsStringResponseBody Body;
        
        /// <remarks/>
        public SyncEquipmentTypeInformationAsStringResponse() {
        }
        
        /// <remarks/>
        public SyncEquipmentTypeInformationAsStringResponse(SyncEquipmentTypeInformationAsStringResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://syncservice.example/")]
    internal class SyncEquipmentTypeInformationAsStringResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string SyncEquipmentTypeInformationAsStringResult;
        
        public SyncEquipmentTypeInformationAsStringResponseBody() {
        }
        
        public SyncEquipmentTypeInformationAsStringResponseBody(string SyncEquipmentTypeInformationAsStringResult) {
            this.SyncEquipmentTypeInformationAsStringResult = SyncEquipmentTypeInformationAsStringResult;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    internal class SyncAsExecutiveEmbeddedSoftwareStringRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SyncAsExecutiveEmbeddedSoftwareString", Namespace="http://syncservice.example/", Order=0)]
        public SyncAsExecutiveEmbeddedSoftwareStringRequestBody Body;
        
        /// <remarks/>
        public SyncAsExecutiveEmbeddedSoftwareStringRequest() {
        }
        
        /// <remarks/>
        public SyncAsExecutiveEmbeddedSoftwareStringRequest(SyncAsExecutiveEmbeddedSoftwareStringRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute()]
    internal class SyncAsExecutiveEmbeddedSoftwareStringRequestBody {
        
        public SyncAsExecutiveEmbeddedSoftwareStringRequestBody() {
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    internal class SyncAsExecutiveEmbeddedSoftwareStringResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SyncAsExecutiveEmbeddedSoftwareStringResponse", Namespace="http://syncservice.example/", Order=0)]
        public SyncAsExecutiveEmbeddedSoftwareStringResponseBody Body;
        
        /// <remarks/>
        public SyncAsExecutiveEmbeddedSoftwareStringResponse() {
        }
        
        /// <remarks/>
        public SyncAsExecutiveEmbeddedSoftwareStringResponse(SyncAsExecutiveEmbeddedSoftwareStringResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://syncservice.example/")]
    internal class SyncAsExecutiveEmbeddedSoftwareStringResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string SyncAsExecutiveEmbeddedSoftwareStringResult;
        
        public SyncAsExecutiveEmbeddedSoftwareStringResponseBody() {
        }
        
        public SyncAsExecutiveEmbeddedSoftwareStringResponseBody(string SyncAsExecutiveEmbeddedSoftwareStringResult) {
            this.SyncAsExecutiveEmbeddedSoftwareStringResult = SyncAsExecutiveEmbeddedSoftwareStringResult;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    internal class SyncAsSupportEmbeddedSoftwareStringRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SyncAsSupportEmbeddedSoftwareString", Namespace="http://syncservice.example/", Order=0)]
        public SyncAsSupportEmbeddedSoftwareStringRequestBody Body;
        
        /// <remarks/>
        public SyncAsSupportEmbeddedSoftwareStringRequest() {
        }
        
        /// <remarks/>
        public SyncAsSupportEmbeddedSoftwareStringRequest(SyncAsSupportEmbeddedSoftwareStringRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute()]
    internal class SyncAsSupportEmbeddedSoftwareStringRequestBody {
        
        public SyncAsSupportEmbeddedSoftwareStringRequestBody() {
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    internal class SyncAsSupportEmbeddedSoftwareStringResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SyncAsSupportEmbeddedSoftwareStringResponse", Namespace="http://syncservice.example/", Order=0)]
        public SyncAsSupportEmbeddedSoftwareStringResponseBody Body;
        
        /// <remarks/>
        public SyncAsSupportEmbeddedSoftwareStringResponse() {
        }
        
        /// <remarks/>
        public SyncAsSupportEmbeddedSoftwareStringResponse(SyncAsSupportEmbeddedSoftwareStringResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://syncservice.example/")]
    internal class SyncAsSupportEmbeddedSoftwareStringResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string SyncAsSupportEmbeddedSoftwareStringResult;
        
        public SyncAsSupportEmbeddedSoftwareStringResponseBody() {
        }
        
        public SyncAsSupportEmbeddedSoftwareStringResponseBody(string SyncAsSupportEmbeddedSoftwareStringResult) {
            this.SyncAsSupportEmbeddedSoftwareStringResult = SyncAsSupportEmbeddedSoftwareStringResult;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    internal class SyncAsInverterEmbeddedSoftwareStringRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SyncAsInverterEmbeddedSoftwareString", Namespace="http://syncservice.example/", Order=0)]
        public SyncAsInverterEmbeddedSoftwareStringRequestBody Body;
        
        /// <remarks/>
        public SyncAsInverterEmbeddedSoftwareStringRequest() {
        }
        
        /// <remarks/>
        public SyncAsInverterEmbeddedSoftwareStringRequest(SyncAsInverterEmbeddedSoftwareStringRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute()]
    internal class SyncAsInverterEmbeddedSoftwareStringRequestBody {
        
        public SyncAsInverterEmbeddedSoftwareStringRequestBody() {
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    internal class SyncAsInverterEmbeddedSoftwareStringResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SyncAsInverterEmbeddedSoftwareStringResponse", Namespace="http://syncservice.example/", Order=0)]
        public SyncAsInverterEmbeddedSoftwareStringResponseBody Body;
        
        /// <remarks/>
        public SyncAsInverterEmbeddedSoftwareStringResponse() {
        }
        
        /// <remarks/>
        public SyncAsInverterEmbeddedSoftwareStringResponse(SyncAsInverterEmbeddedSoftwareStringResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://syncservice.example/")]
    internal class SyncAsInverterEmbeddedSoftwareStringResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string SyncAsInverterEmbeddedSoftwareStringResult;
        
        public SyncAsInverterEmbeddedSoftwareStringResponseBody() {
        }
        
        public SyncAsInverterEmbeddedSoftwareStringResponseBody(string SyncAsInverterEmbeddedSoftwareStringResult) {
            this.SyncAsInverterEmbeddedSoftwareStringResult = SyncAsInverterEmbeddedSoftwareStringResult;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    internal class SyncAsInverterParameterInformationStringRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SyncAsInverterParameterInformationString", Namespace="http://syncservice.example/", Order=0)]
        public SyncAsInverterParameterInformationStringRequestBody Body;
        
        /// <remarks/>
        public SyncAsInverterParameterInformationStringRequest() {
        }
        
        /// <remarks/>
        public SyncAsInverterParameterInformationStringRequest(SyncAsInverterParameterInformationStringRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute()]
    internal class SyncAsInverterParameterInformationStringRequestBody {
        
        public SyncAsInverterParameterInformationStringRequestBody() {
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    internal class SyncAsInverterParameterInformationStringResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SyncAsInverterParameterInformationStringResponse", Namespace="http://syncservice.example/", Order=0)]
        public SyncAsInverterParameterInformationStringResponseBody Body;
        
        /// <remarks/>
        public SyncAsInverterParameterInformationStringResponse() {
        }
        
        /// <remarks/>
        public SyncAsInverterParameterInformationStringResponse(SyncAsInverterParameterInformationStringResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://syncservice.example/")]
    internal class SyncAsInverterParameterInformationStringResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string SyncAsInverterParameterInformationStringResult;
        
        public SyncAsInverterParameterInformationStringResponseBody() {
        }
        
        public SyncAsInverterParameterInformationStringResponseBody(string SyncAsInverterParameterInformationStringResult) {
            this.SyncAsInverterParameterInformationStringResult = SyncAsInverterParameterInformationStringResult;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    internal class SyncAsnEXTEmbeddedSoftwareAsStringRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SyncAsnEXTEmbeddedSoftwareAsString", Namespace="http://syncservice.example/", Order=0)]
        public SyncAsnEXTEmbeddedSoftwareAsStringRequestBody Body;
        
        /// <remarks/>
        public SyncAsnEXTEmbeddedSoftwareAsStringRequest() {
        }
        
        /// <remarks/>
        public SyncAsnEXTEmbeddedSoftwareAsStringRequest(SyncAsnEXTEmbeddedSoftwareAsStringRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute()]
    internal class SyncAsnEXTEmbeddedSoftwareAsStringRequestBody {
        
        public SyncAsnEXTEmbeddedSoftwareAsStringRequestBody() {
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    internal class SyncAsnEXTEmbeddedSoftwareAsStringResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SyncAsnEXTEmbeddedSoftwareAsStringResponse", Namespace="http://syncservice.example/", Order=0)]
        public SyncAsnEXTEmbeddedSoftwareAsStringResponseBody Body;
        
        /// <remarks/>
        public SyncAsnEXTEmbeddedSoftwareAsStringResponse() {
        }
        
        /// <remarks/>
        public SyncAsnEXTEmbeddedSoftwareAsStringResponse(SyncAsnEXTEmbeddedSoftwareAsStringResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://syncservice.example/")]
    internal class SyncAsnEXTEmbeddedSoftwareAsStringResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string SyncAsnEXTEmbeddedSoftwareAsStringResult;
        
        public SyncAsnEXTEmbeddedSoftwareAsStringResponseBody() {
        }
        
        public SyncAsnEXTEmbeddedSoftwareAsStringResponseBody(string SyncAsnEXTEmbeddedSoftwareAsStringResult) {
            this.SyncAsnEXTEmbeddedSoftwareAsStringResult = SyncAsnEXTEmbeddedSoftwareAsStringResult;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    internal class SyncAsnEXTParamaterSetAsStringRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SyncAsnEXTParamaterSetAsString", Namespace="http://syncservice.example/", Order=0)]
        public SyncAsnEXTParamaterSetAsStringRequestBody Body;
        
        /// <remarks/>
        public SyncAsnEXTParamaterSetAsStringRequest() {
        }
        
        /// <remarks/>
        public SyncAsnEXTParamaterSetAsStringRequest(SyncAsnEXTParamaterSetAsStringRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute()]
    internal class SyncAsnEXTParamaterSetAsStringRequestBody {
        
        public SyncAsnEXTParamaterSetAsStringRequestBody() {
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    internal class SyncAsnEXTParamaterSetAsStringResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Name="SyncAsnEXTParamaterSetAsStringResponse", Namespace="http://syncservice.example/", Order=0)]
        public SyncAsnEXTParamaterSetAsStringResponseBody Body;
        
        /// <remarks/>
        public SyncAsnEXTParamaterSetAsStringResponse() {
        }
        
        /// <remarks/>
        public SyncAsnEXTParamaterSetAsStringResponse(SyncAsnEXTParamaterSetAsStringResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://syncservice.example/")]
    internal class SyncAsnEXTParamaterSetAsStringResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string SyncAsnEXTParamaterSetAsStringResult;
        
        public SyncAsnEXTParamaterSetAsStringResponseBody() {
        }
        
        public SyncAsnEXTParamaterSetAsStringResponseBody(string SyncAsnEXTParamaterSetAsStringResult) {
            this.SyncAsnEXTParamaterSetAsStringResult = SyncAsnEXTParamaterSetAsStringResult;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    internal class FileDataInformationWithOutDataAsStringRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Name="FileDataInformationWithOutDataAsString", Namespace="http://syncservice.example/", Order=0)]
        public FileDataInformationWithOutDataAsStringRequestBody Body;
        
        /// <remarks/>
        public FileDataInformationWithOutDataAsStringRequest() {
        }
        
        /// <remarks/>
        public FileDataInformationWithOutDataAsStringRequest(FileDataInformationWithOutDataAsStringRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute()]
    internal class FileDataInformationWithOutDataAsStringRequestBody {
        
        public FileDataInformationWithOutDataAsStringRequestBody() {
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("dotnet-svcutil", "1.0.0.1")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    internal class FileDataInformationWithOutDataAsStringResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Name="FileDataInformationWithOutDataAsStringResponse", Namespace="http://syncservice.example/", Order=0)]
        public FileDataInformationWithOutDataAsStringResponseBody Body;
        
        /// <remarks/>
        public FileDataInformationWithOutDataAsStringResponse() {
        }
        
        /// <remarks/>
        public FileDataInformationWithOutDataAsStringResponse(FileDataInformationWithOutDataAsStringResponseBody Body) {
            this.Body = Body;
        }
    }
}