namespace TorbeRo.Box.Engine.MBSEndUser2 {
    using System.Diagnostics;
    using System.Web.Services;
    using System;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlType(Namespace = "http://mbs.vendor.example/v2")]
    public class ReportUsageRequest : UserAuthInfo {
        private System.Guid accountIDField;
        
        private string bucketNameField;
        
        private string computerNameField;
        
        private string hIDField;
        
        private string decryptedHIDField;
        
        private MBSBuildType buildTypeField;
        
        private string buildVersionField;
        
        private string backupPrefixField;
        
        private long usedSpaceField;
        
        private CloudStorageProvider storageProviderField;
        
        public System.Guid AccountID {
            get {
                return this.accountIDField;
            }
            set {
                this.accountIDField = value;
            }
        }
        
        public string BucketName {
            get {
                return this.bucketNameField;
            }
            set {
                this.bucketNameField = value;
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
        
        public string HID {
            get {
                return this.hIDField;
            }
            set {
                this.hIDField = value;
            }
        }
        
        public string DecryptedHID {
            get {
                return this.decryptedHIDField;
            }
            set {
                this.decryptedHIDField = value;
            }
        }
        
        public MBSBuildType BuildType {
            get {
                return this.buildTypeField;
            }
            set {
                this.buildTypeField = value;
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
        
        public string BackupPrefix {
            get {
                return this.backupPrefixField;
            }
            set {
                this.backupPrefixField = value;
            }
        }
        
        public long UsedSpace {
            get {
                return this.usedSpaceField;
            }
            set {
                this.usedSpaceField = value;
            }
        }

        public CloudStorageProvider StorageProvider {
            get {
                return this.storageProviderField;
            }
            set {
                this.storageProviderField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34234")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlType(Namespace = "http://mbs.vendor.example/v2")]
    public class BackupDestinationRequest: UserAuthInfo {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.34209")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CheckUserLicenseCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        internal CheckUserLicenseCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public CheckLicenseResponse Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((CheckLicenseResponse)(this.results[0]));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.34209")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class GetBackupDestinationsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        internal GetBackupDestinationsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public BackupDestinationResponse Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((BackupDestinationResponse)(this.results[0]));
            }
        }
    }
}
