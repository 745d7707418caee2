namespace IntegrationAPI.CyveTro {

    /// <summary>
    /// Service contract of the CyveTro secure parameter service (the generated client in Reference.cs implements it).
    /// </summary>
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://online.syrolio.com", ConfigurationName="CyveTro.CyveTroSoap")]
    public interface CyveTroSoap {

        /// <summary>
        /// Both operations use the same SOAP action, so the sync and async forms make the same call
        /// on the wire; ReplyAction "*" accepts any reply action.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://online.syrolio.com/GetParams", ReplyAction="*")]
        IntegrationAPI.CyveTro.GetParamsResponse GetParams(IntegrationAPI.CyveTro.GetParamsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://online.syrolio.com/GetParams", ReplyAction="*")]
        System.Threading.Tasks.Task<IntegrationAPI.CyveTro.GetParamsResponse> GetParamsAsync(IntegrationAPI.CyveTro.GetParamsRequest request);
    }
}
