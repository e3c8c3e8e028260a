namespace TorbeRo.Box.Engine.MBSEndUser2 {
    using System.Diagnostics;
    using System.Web.Services;
    using System;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.34209")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="EndUser2Soap", Namespace="http://mbs.vendor.example/v2")]
    public class EndUser2 : System.Web.Services.Protocols.SoapHttpClientProtocol {
        public EndUser2() {
            this.Url = ProductSettings.WebServiceUrlEndUser;
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://mbs.vendor.example/v2/GetBackupDestinations", RequestNamespace="http://mbs.vendor.example/v2", ResponseNamespace="http://mbs.vendor.example/v2", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public BackupDestinationResponse GetBackupDestinations(BackupDestinationRequest request) {
            object[] results = this.Invoke("GetBackupDestinations", new object[] {
                        request});
            return ((BackupDestinationResponse)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://mbs.vendor.example/v2/ReportUsageStat", RequestNamespace="http://mbs.vendor.example/v2", ResponseNamespace="http://mbs.vendor.example/v2", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void ReportUsageStat(ReportUsageRequest request) {
            this.Invoke("ReportUsageStat", new object[] {
                        request});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://mbs.vendor.example/v2/CheckUserLicense", RequestNamespace="http://mbs.vendor.example/v2", ResponseNamespace="http://mbs.vendor.example/v2", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CheckLicenseResponse CheckUserLicense(CheckLicenseRequest request) {
            object[] results = this.Invoke("CheckUserLicense", new object[] {
                        request});
            return ((CheckLicenseResponse)(results[0]));
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ReportUsageRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BackupDestinationRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CheckLicenseRequest))]
    [System.Xml.Serialization.XmlType(Namespace = "http://mbs.vendor.example/v2")]
    public class UserAuthInfo {
        public System.Guid OwnerID { get; set; }

        public string UserEmail { get; set; }

        public string Password { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlType(Namespace = "http://mbs.vendor.example/v2")]
    public class CheckLicenseRequest : UserAuthInfo {
        public string LicenseKey { get; set; }

        public string DecryptedHID { get; set; }

        public MBSBuildType BuildType { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlType(Namespace = "http://mbs.vendor.example/v2")]
    public class CheckLicenseResponse {
        public bool Result { get; set; }

        public MBSBuildType BuildType { get; set; }

        public string Message { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlType(Namespace = "http://mbs.vendor.example/v2")]
    public class BackupDestinationResponse {
        public BackupDestination[] BackupDestinationList { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlType(Namespace = "http://mbs.vendor.example/v2")]
    public class BackupDestination {
        public System.Guid DestinationID { get; set; }

        public string DestinationName { get; set; }

        public EnumStorageType StorageType { get; set; }

        public System.Guid AccountID { get; set; }

        public string BucketName { get; set; }

        public string FolderPath { get; set; }

        public string EndPointHTTP { get; set; }

        public string EndPointHTTPS { get; set; }

        public long SpaceLimit { get; set; }

        public long UsedSpace { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlType(Namespace = "http://mbs.vendor.example/v2")]
    public enum EnumStorageType {
        AmazonS3,
        AmazonS3Chinese,
        Azure,
        GoogleOAuth,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlType(Namespace = "http://mbs.vendor.example/v2")]
    public enum MBSBuildType {
        Free,
        Trial,
        Pro,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlType(Namespace = "http://mbs.vendor.example/v2")]
    public enum CloudStorageProvider {
        SkyBack,
    }
}
