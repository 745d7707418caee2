namespace IntegrationAPI.CyveTro {

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetParamsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetParams", Namespace="http://online.syrolio.com", Order=0)]
        public IntegrationAPI.CyveTro.GetParamsRequestBody Body;
        
        public GetParamsRequest() {
        }
        
        public GetParamsRequest(IntegrationAPI.CyveTro.GetParamsRequestBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://online.syrolio.com")]
    public class GetParamsRequestBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string Params;
        
        public GetParamsRequestBody() {
        }
        
        public GetParamsRequestBody(string Params) {
            this.Params = Params;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetParamsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="GetParamsResponse", Namespace="http://online.syrolio.com", Order=0)]
        public IntegrationAPI.CyveTro.GetParamsResponseBody Body;
        
        public GetParamsResponse() {
        }
        
        public GetParamsResponse(IntegrationAPI.CyveTro.GetParamsResponseBody Body) {
            this.Body = Body;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://online.syrolio.com")]
    public class GetParamsResponseBody {
        
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string GetParamsResult;
        
        public GetParamsResponseBody() {
        }
        
        public GetParamsResponseBody(string GetParamsResult) {
            this.GetParamsResult = GetParamsResult;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class CyveTroSoapClient : System.ServiceModel.ClientBase<IntegrationAPI.CyveTro.CyveTroSoap>, IntegrationAPI.CyveTro.CyveTroSoap {
        
        public CyveTroSoapClient() {
        }
        
#if NETFRAMEWORK // endpoint configuration names need app.config, which .NET (Core) WCF clients do not read
        public CyveTroSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public CyveTroSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public CyveTroSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
#endif
        public CyveTroSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        IntegrationAPI.CyveTro.GetParamsResponse IntegrationAPI.CyveTro.CyveTroSoap.GetParams(IntegrationAPI.CyveTro.GetParamsRequest request) {
            return base.Channel.GetParams(request);
        }
        
        public string GetParams(string Params) {
            IntegrationAPI.CyveTro.GetParamsRequest inValue = new IntegrationAPI.CyveTro.GetParamsRequest();
            inValue.Body = new IntegrationAPI.CyveTro.GetParamsRequestBody();
            inValue.Body.Params = Params;
            IntegrationAPI.CyveTro.GetParamsResponse retVal = ((IntegrationAPI.CyveTro.CyveTroSoap)(this)).GetParams(inValue);
            return retVal.Body.GetParamsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<IntegrationAPI.CyveTro.GetParamsResponse> IntegrationAPI.CyveTro.CyveTroSoap.GetParamsAsync(IntegrationAPI.CyveTro.GetParamsRequest request) {
            return base.Channel.GetParamsAsync(request);
        }
        
        public System.Threading.Tasks.Task<IntegrationAPI.CyveTro.GetParamsResponse> GetParamsAsync(string Params) {
            IntegrationAPI.CyveTro.GetParamsRequest inValue = new IntegrationAPI.CyveTro.GetParamsRequest();
            inValue.Body = new IntegrationAPI.CyveTro.GetParamsRequestBody();
            inValue.Body.Params = Params;
            return ((IntegrationAPI.CyveTro.CyveTroSoap)(this)).GetParamsAsync(inValue);
        }
    }
}
