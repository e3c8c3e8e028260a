namespace TorbeRo.Box.Engine.WebServices.MBS {
    using System.Diagnostics;
    using System;
    using System.ComponentModel;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    public delegate void ReportIssueCompletedEventHandler(object sender, ReportIssueCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class ReportIssueCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal ReportIssueCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public ReportIssueSubmitResponse Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((ReportIssueSubmitResponse)(this.results[0]));
            }
        }
    }
}
