namespace TorbeRo.Box.TrayApp.WebServices {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ReportIssueSoap", Namespace="http://tempuri.org/")]
    public partial class ReportIssue : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public ReportIssue() {
            this.Url = TorbeRo.Box.Engine.ProductSettings.ReportIssueServiceUrl;
            this.AllowAutoRedirect = true;
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/SubmitNotRegistered4", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool SubmitNotRegistered4(string productId, string version, string contactEmail, string contactName, string description, bool includeLogs, string base64Log, string machineId, string activateKey, out int pCode) {
            object[] results = this.Invoke("SubmitNotRegistered4", new object[] {
                        productId,
                        version,
                        contactEmail,
                        contactName,
                        description,
                        includeLogs,
                        base64Log,
                        machineId,
                        activateKey});
            pCode = ((int)(results[1]));
            return ((bool)(results[0]));
        }
    }
}
