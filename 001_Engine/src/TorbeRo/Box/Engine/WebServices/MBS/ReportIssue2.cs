namespace TorbeRo.Box.Engine.WebServices.MBS {
    using System.Diagnostics;
    using System.Web.Services;
    using System;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ReportIssue2Soap", Namespace="http://mbs.vendor.example/v2")]
    public class ReportIssue2 : System.Web.Services.Protocols.SoapHttpClientProtocol {
        private System.Threading.SendOrPostCallback ReportIssueOperationCompleted;
        
        public ReportIssue2() {
            this.Url = "http://mbs.vendor.example:8087/webservices/reportissue2.asmx";
        }
        
        public event ReportIssueCompletedEventHandler ReportIssueCompleted;
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://mbs.vendor.example/v2/ReportIssue", RequestNamespace="http://mbs.vendor.example/v2", ResponseNamespace="http://mbs.vendor.example/v2", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ReportIssueSubmitResponse ReportIssue(ReportIssueSubmitRequest request) {
            object[] results = this.Invoke("ReportIssue", new object[] {
                        request});
            return ((ReportIssueSubmitResponse)(results[0]));
        }
        
        public System.IAsyncResult BeginReportIssue(ReportIssueSubmitRequest request, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ReportIssue", new object[] {
                        request}, callback, asyncState);
        }
        
        public ReportIssueSubmitResponse EndReportIssue(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((ReportIssueSubmitResponse)(results[0]));
        }
        
        public void ReportIssueAsync(ReportIssueSubmitRequest request) {
            this.ReportIssueAsync(request, null);
        }
        
        public void ReportIssueAsync(ReportIssueSubmitRequest request, object userState) {
            if ((this.ReportIssueOperationCompleted == null)) {
                this.ReportIssueOperationCompleted = new System.Threading.SendOrPostCallback(this.OnReportIssueOperationCompleted);
            }
            this.InvokeAsync("ReportIssue", new object[] {
                        request}, this.ReportIssueOperationCompleted, userState);
        }
        
        private void OnReportIssueOperationCompleted(object arg) {
            if ((this.ReportIssueCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ReportIssueCompleted(this, new ReportIssueCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlType(Namespace="http://mbs.vendor.example/v2")]
    public class ReportIssueSubmitRequest {
        
        private System.Guid ownerIDField;
        
        private string userEmailField;
        
        private string userFirstNameField;
        
        private string userLastNameField;
        
        private string productIDField;
        
        private string messageField;
        
        private string dataField;
        
        private bool backupAutoField;
        
        private string computerNameField;
        
        private TorbeRo.Box.Engine.MBSEndUser2.MBSBuildType buildTypeField;
        
        private string hIDField;
        
        private string buildVersionField;
        
        public System.Guid OwnerID {
            get {
                return this.ownerIDField;
            }
            set {
                this.ownerIDField = value;
            }
        }
        
        public string UserEmail {
            get {
                return this.userEmailField;
            }
            set {
                this.userEmailField = value;
            }
        }
        
        public string UserFirstName {
            get {
                return this.userFirstNameField;
            }
            set {
                this.userFirstNameField = value;
            }
        }
        
        public string UserLastName {
            get {
                return this.userLastNameField;
            }
            set {
                this.userLastNameField = value;
            }
        }
        
        public string ProductID {
            get {
                return this.productIDField;
            }
            set {
                this.productIDField = value;
            }
        }
        
        public string Message {
            get {
                return this.messageField;
            }
            set {
                this.messageField = value;
            }
        }
        
        public string Data {
            get {
                return this.dataField;
            }
            set {
                this.dataField = value;
            }
        }
        
        public bool BackupAuto {
            get {
                return this.backupAutoField;
            }
            set {
                this.backupAutoField = value;
            }
        }
        
        public string ComputerName {
            get {
                return this.computerNameField;
            }
            set {
                this.computerNameField = value;
            }
        }
        
        public TorbeRo.Box.Engine.MBSEndUser2.MBSBuildType BuildType {
            get {
                return this.buildTypeField;
            }
            set {
                this.buildTypeField = value;
            }
        }
        
        public string HID {
            get {
                return this.hIDField;
            }
            set {
                this.hIDField = value;
            }
        }

        public string BuildVersion {
            get {
                return this.buildVersionField;
            }
            set {
                this.buildVersionField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlType(Namespace="http://mbs.vendor.example/v2")]
    public class ReportIssueSubmitResponse {
        
        private bool resultField;
        
        private int supportCaseIDField;
        
        public bool Result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
            }
        }
        
        public int SupportCaseID {
            get {
                return this.supportCaseIDField;
            }
            set {
                this.supportCaseIDField = value;
            }
        }
    }
}
