namespace TorbeRo.Box.Engine.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("TorbeRo.Box.Engine.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string errorEndUserMessage3001 {
            get {
                return ResourceManager.GetString("errorEndUserMessage3001", resourceCulture);
            }
        }
        
        internal static string errorEndUserMessage3002 {
            get {
                return ResourceManager.GetString("errorEndUserMessage3002", resourceCulture);
            }
        }
        
        internal static string errorEndUserMessage3003 {
            get {
                return ResourceManager.GetString("errorEndUserMessage3003", resourceCulture);
            }
        }
        
        internal static string errorEndUserMessage3004 {
            get {
                return ResourceManager.GetString("errorEndUserMessage3004", resourceCulture);
            }
        }
        
        internal static string errorEndUserMessage3005 {
            get {
                return ResourceManager.GetString("errorEndUserMessage3005", resourceCulture);
            }
        }
        
        internal static string errorEndUserMessage3006 {
            get {
                return ResourceManager.GetString("errorEndUserMessage3006", resourceCulture);
            }
        }
        
        internal static string errorEndUserMessage3007 {
            get {
                return ResourceManager.GetString("errorEndUserMessage3007", resourceCulture);
            }
        }
        
        internal static string errorEndUserMessage3008 {
            get {
                return ResourceManager.GetString("errorEndUserMessage3008", resourceCulture);
            }
        }
        
        internal static string errorEndUserMessageUnknown {
            get {
                return ResourceManager.GetString("errorEndUserMessageUnknown", resourceCulture);
            }
        }
        
        internal static string strLocalSyncFolderDescription {
            get {
                return ResourceManager.GetString("strLocalSyncFolderDescription", resourceCulture);
            }
        }
    }
}
