/*
 * Lazily builds one shared ReportIssue2 client with redirects allowed, returning that instance on
 * later calls.
 */
namespace TorbeRo.Box.Engine.WebServices {
    using TorbeRo.Box.Engine.WebServices.Registration;
    using TorbeRo.Box.Engine.WebServices.MBS;

    public class WebServiceFactory {
        private static ReportIssue2 m_reportIssue;

        public static ReportIssue2 GetMBSReportIssue() {
            if (m_reportIssue == null)
            {
                m_reportIssue = new ReportIssue2();
                // Trimming trailing slashes leaves exactly one slash before the path.
                m_reportIssue.Url = ProductSettings.MBSServicesEndpoint.TrimEnd(new char[]{'/'}) + "/webservices/reportissue2.asmx";
                m_reportIssue.AllowAutoRedirect = true;
            }
            return m_reportIssue;
        }
    }
}
