namespace TorbeRo.Box.Engine.WebServices.MBS {
    using System.Web.Services;
    using TorbeRo.Client.SG;

    public class ReportIssue2Proxy: MBSWebProxyBase {
        /// <summary>
        /// Submits the issue synchronously
        /// </summary>
        /// <param name="request">The wrapped request object</param>
        /// <param name="cancel">The cancel object</param>
        public static ReportIssueSubmitResponse ReportIssue(ReportIssueSubmitRequest request, CancelToken cancel = null) {
            // The call is wrapped in a delegate so RunAction decides how it executes under the
            // cancel token; the shared client comes from the factory.
            return RunAction(() => WebServiceFactory.GetMBSReportIssue().ReportIssue(request), cancel);
        }
    }
}
