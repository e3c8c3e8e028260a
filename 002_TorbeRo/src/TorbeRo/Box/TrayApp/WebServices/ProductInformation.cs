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
    [System.Web.Services.WebServiceBindingAttribute(Name="ProductInformationSoap", Namespace="http://tempuri.org/")]
    public partial class ProductInformation : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback GetProductInformationOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetProductInformation2OperationCompleted;
        
        /// <remarks/>
        public ProductInformation() {
            this.Url = TorbeRo.Box.Engine.ProductSettings.ProductInformationUrl;
            this.AllowAutoRedirect = true;
        }
        
        /// <remarks/>
        public event GetProductInformationCompletedEventHandler GetProductInformationCompleted;
        
        /// <remarks/>
        public event GetProductInformation2CompletedEventHandler GetProductInformation2Completed;
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetProductInformation", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PInfo GetProductInformation(string productID) {
            object[] results = this.Invoke("GetProductInformation", new object[] {
                        productID});
            return ((PInfo)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetProductInformation(string productID, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetProductInformation", new object[] {
                        productID}, callback, asyncState);
        }
        
        /// <remarks/>
        public PInfo EndGetProductInformation(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((PInfo)(results[0]));
        }
        
        /// <remarks/>
        public void GetProductInformationAsync(string productID) {
            this.GetProductInformationAsync(productID, null);
        }
        
        /// <remarks/>
        public void GetProductInformationAsync(string productID, object userState) {
            if ((this.GetProductInformationOperationCompleted == null)) {
                this.GetProductInformationOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetProductInformationOperationCompleted);
            }
            this.InvokeAsync("GetProductInformation", new object[] {
                        productID}, this.GetProductInformationOperationCompleted, userState);
        }
        
        private void OnGetProductInformationOperationCompleted(object arg) {
            if ((this.GetProductInformationCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetProductInformationCompleted(this, new GetProductInformationCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetProductInformation2", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PInfo GetProductInformation2(string productID, string alias, string currentVersion, string email, string name, string trialKey, string licenseKey) {
            object[] results = this.Invoke("GetProductInformation2", new object[] {
                        productID,
                        alias,
                        currentVersion,
                        email,
                        name,
                        trialKey,
                        licenseKey});
            return ((PInfo)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetProductInformation2(string productID, string alias, string currentVersion, string email, string name, string trialKey, string licenseKey, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetProductInformation2", new object[] {
                        productID,
                        alias,
                        currentVersion,
                        email,
                        name,
                        trialKey,
                        licenseKey}, callback, asyncState);
        }
        
        /// <remarks/>
        public PInfo EndGetProductInformation2(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((PInfo)(results[0]));
        }
        
        /// <remarks/>
        public void GetProductInformation2Async(string productID, string alias, string currentVersion, string email, string name, string trialKey, string licenseKey) {
            this.GetProductInformation2Async(productID, alias, currentVersion, email, name, trialKey, licenseKey, null);
        }
        
        /// <remarks/>
        public void GetProductInformation2Async(string productID, string alias, string currentVersion, string email, string name, string trialKey, string licenseKey, object userState) {
            if ((this.GetProductInformation2OperationCompleted == null)) {
                this.GetProductInformation2OperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetProductInformation2OperationCompleted);
            }
            this.InvokeAsync("GetProductInformation2", new object[] {
                        productID,
                        alias,
                        currentVersion,
                        email,
                        name,
                        trialKey,
                        licenseKey}, this.GetProductInformation2OperationCompleted, userState);
        }
        
        private void OnGetProductInformation2OperationCompleted(object arg) {
            if ((this.GetProductInformation2Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetProductInformation2Completed(this, new GetProductInformation2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class PInfo {
        
        private string versionField;
        private string changeInfoField;
        private string descriptionsField;
        private string downloadURLField;
        private System.DateTime releaseDateField;
        private bool forceCheckForUpdateField;
        
        /// <remarks/>
        public string Version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
            }
        }
        
        /// <remarks/>
        public string ChangeInfo {
            get {
                return this.changeInfoField;
            }
            set {
                this.changeInfoField = value;
            }
        }
        
        /// <remarks/>
        public string Descriptions {
            get {
                return this.descriptionsField;
            }
            set {
                this.descriptionsField = value;
            }
        }
        
        /// <remarks/>
        public string DownloadURL {
            get {
                return this.downloadURLField;
            }
            set {
                this.downloadURLField = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime ReleaseDate {
            get {
                return this.releaseDateField;
            }
            set {
                this.releaseDateField = value;
            }
        }
        
        /// <remarks/>
        public bool ForceCheckForUpdate {
            get {
                return this.forceCheckForUpdateField;
            }
            set {
                this.forceCheckForUpdateField = value;
            }
        }
    }
}
