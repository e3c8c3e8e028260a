using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using ICSharpCode.SharpZipLib.Zip;
using TorbeRo.Box.Engine;
using TorbeRo.Box.Engine.MBSEndUser2;
using TorbeRo.Box.Engine.WebServices;
using TorbeRo.Client.Options;
using Xunit;

namespace TorbeRo.Tests
{
    /// <summary>
    /// Starts the stand-in SOAP server (SoapServer.exe, copied beside the tests) on a free port with
    /// its sample accounts and destinations, and stops it after the test class.
    /// </summary>
    public sealed class SoapServerFixture : IDisposable
    {
        /// <summary>
        /// Base address the tests put into TORBERO_SERVICES_URL.
        /// </summary>
        public readonly string Url;
        /// <summary>
        /// Folder the server reads destinations.xml from and writes reports into.
        /// </summary>
        public readonly string DataFolder;
        private readonly Process m_process;

        public SoapServerFixture()
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            DataFolder = TestEnv.NewFolder("soapserver");
            // The sample destinations beside the tests are copied, so each run's server works on
            // its own copy.
            File.Copy(Path.Combine(bin, "data", "destinations.xml"), Path.Combine(DataFolder, "destinations.xml"));
            int port = TestEnv.FreePort();
            Url = "http://127.0.0.1:" + port;
            // Arguments are the server path, the port and the data folder, with the paths quoted;
            // output is redirected so readiness can be read from it.
            m_process = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" {1} \"{2}\"", Path.Combine(bin, "SoapServer.exe"), port, DataFolder))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            string line;
            // Reads lines until the server announces it is listening; a null line means its output
            // ended before that.
            while ((line = m_process.StandardOutput.ReadLine()) != null && !line.StartsWith("SoapServer listening on"))
            {
            }
            if (line == null)
                throw new InvalidOperationException("The stand-in SOAP server did not start");
            // Drain its request log so the pipe never fills.
            new Thread(() => m_process.StandardOutput.ReadToEnd()) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            // Kill ends the server process once the test class is done.
            m_process.Kill();
            m_process.Dispose();
        }
    }

    public class WebServicesTests : IClassFixture<SoapServerFixture>, IDisposable
    {
        private const string Email = "user@example.com";
        private const string Password = "secret";
        private readonly SoapServerFixture m_server;
        private readonly string m_servicesUrl;

        public WebServicesTests(SoapServerFixture server)
        {
            TestEnv.Init();
            m_server = server;
            // Kept so Dispose can restore it; TestEnv set it to a port where nothing listens.
            m_servicesUrl = Environment.GetEnvironmentVariable("TORBERO_SERVICES_URL");
            Environment.SetEnvironmentVariable("TORBERO_SERVICES_URL", server.Url);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("TORBERO_SERVICES_URL", m_servicesUrl);
        }

        [Fact]
        public void DiagnosticSendsTheReportWithLogsAndSettings()
        {
            // Settings exist, as after any change in Options.
            ProductSettings.Save();
            // Counted before sending so exactly one new report folder can be checked.
            int before = ReportFolders().Length;

            Color color;
            string status = SendFromDiagnostic("jane@example.com", "Sync stops after an hour.", out color);

            Assert.Equal(TorbeRo.Box.TrayApp.Properties.Resources.strThankYouForFeedback, status);
            string[] folders = ReportFolders();
            Assert.Equal(before + 1, folders.Length);
            // Report folders are named by number, and the highest is taken as the report just
            // sent.
            string folder = folders.OrderBy(f => int.Parse(Path.GetFileName(f))).Last();
            XElement report = XElement.Load(Path.Combine(folder, "report.xml"));
            Assert.Equal("jane@example.com", (string)report.Element("contactEmail"));
            Assert.Equal("Sync stops after an hour.", (string)report.Element("description"));
            using (var zip = new ZipFile(Path.Combine(folder, "attachment.zip")))
            {
                var names = zip.Cast<ZipEntry>().Select(e => e.Name).ToList();
                // The attachment holds the log file and the settings file, matched by file name
                // only.
                Assert.Contains(Path.GetFileName(AppLogger.GetLogFilePath()), names);
                Assert.Contains(Path.GetFileName(ProductSettings.ProductSettingsFullPath), names);
            }
            // The archive made for the upload does not stay in the log folder.
            Assert.Empty(Directory.GetFiles(TorbeRo.Base.LoggingHelpers.LogDirectory, "*.zip"));
        }

        [Fact]
        public void AReportThatLeavesOutTheLogsIsSentWithoutAttachment()
        {
            int before = ReportFolders().Length;
            // Uses IssueReporter directly, without the dialog, so log inclusion can be turned off.
            var reporter = new IssueReporter();
            IssueReporter.ReportSubmittedEventArgs result = null;
            reporter.AddCompleted((s, e) => result = e);
            reporter.SetIsEnabled(true);
            reporter.SetContactEmail("jane@example.com");
            reporter.SetIssueDescription("No logs, please.");
            reporter.SetIncludeLogs(false);
            reporter.SubmitAsync();
            // Waits up to 600 × 50 ms, 30 seconds, for the completed callback; result stays null
            // if it never comes.
            for (int i = 0; i < 600 && result == null; i++)
                Thread.Sleep(50);

            Assert.True(result.GetSucceeded());
            string folder = ReportFolders().OrderBy(f => int.Parse(Path.GetFileName(f))).Last();
            Assert.Equal(before + 1, ReportFolders().Length);
            Assert.Equal("No logs, please.", (string)XElement.Load(Path.Combine(folder, "report.xml")).Element("description"));
            // With logs left out the server receives the report but no attachment.zip.
            Assert.False(File.Exists(Path.Combine(folder, "attachment.zip")));
        }

        [Fact]
        public void DiagnosticChecksItsFieldsBeforeSending()
        {
            // Expected messages are read from the shared Diagnostic dialog's resources, so the
            // test follows their wording.
            var texts = new ComponentResourceManager(typeof(TorbeRo.Shared.Dialogs.Diagnostic));
            int before = ReportFolders().Length;
            Color color;

            // A blank email, an address with no domain suffix and then a blank description are
            // each refused before anything is sent.
            Assert.Equal(texts.GetString("strEmailIsEmpty"), SendFromDiagnostic(" ", "Text", out color));
            Assert.Equal(texts.GetString("strEmailIsNotValid"), SendFromDiagnostic("jane@example", "Text", out color));
            Assert.Equal(texts.GetString("strDescriptionIsEmpty"), SendFromDiagnostic("jane@example.com", " ", out color));
            // Only the colour from the last call is kept, and it is red.
            Assert.Equal(Color.Red, color);
            // No new report folder, so nothing reached the server.
            Assert.Equal(before, ReportFolders().Length);
        }

        [Fact]
        public void MbsAccountListsTheServersDestinations()
        {
            Exception error;
            FirstRunCheck.EnsureMBSEndUserAccessUrlObtained(Email, Password, out error);
            // A null error means the server accepted the credentials.
            Assert.Null(error);

            var destinations = AccountBackupService.GetStorageDestinations(Email, Password);

            // The names, their order and the fields below come from the copied destinations.xml.
            Assert.Equal(new[] { "Office backup (S3)", "Archive (Azure)" }, destinations.Select(d => d.DestinationName));
            Assert.Equal(EnumStorageType.Azure, destinations[1].StorageType);
            Assert.Equal(5368709120L, destinations[1].SpaceLimit);
            Assert.Equal(new Guid("0b7d5e1a-2c3f-4a6b-8d9e-0f1a2b3c4d5e"), destinations[0].AccountID);
        }

        [Fact]
        public void MbsAccountApplyConfiguresTheAccountAndPair()
        {
            var destinations = AccountBackupService.GetStorageDestinations(Email, Password);
            var accounts = ProductSettings.RegisteredAccounts.CBSettingsCollection;
            var pairs = ProductSettings.Instance.PairSettings;
            // The shared account and pair lists are copied and cleared so ConfigureAccount starts
            // from none; the finally block restores and saves them whatever the asserts do.
            var oldAccounts = accounts.ToList();
            var oldPairs = pairs.ToList();
            string oldGuid = ProductSettings.Instance.CommonOptions.MbsGuid;
            accounts.Clear();
            pairs.Clear();
            try
            {
                // The first destination yields an S3 account and a pair bound to its ID.
                Assert.True(AccountBackupService.ConfigureAccount(destinations[0], Email, Password));
                ProductSettings.Save();
                ProductSettings.AccountsSave();

                // Read back from the accounts file to check what was saved, not only what is in
                // memory.
                var account = Accounts.Load(ProductSettings.AccountsSettingsFullPath).CBSettingsCollection.Single();
                Assert.IsType<S3Settings>(account.Settings);
                Assert.Equal(destinations[0].DestinationID, account.DestinationID);
                Assert.Equal("office-backup", account.Settings.SGSettings.BucketName);
                Assert.Equal(Email, account.Settings.SGSettings.User);
                var saved = ProductSettings.Load(ProductSettings.ProductSettingsFullPath);
                Assert.Equal(new Guid(account.Settings.ID), saved.PairSettings.Single().AccountID);
                Assert.Equal("office", saved.CommonOptions.MbsGuid);

                // Another destination replaces the settings of account 0 by its own type; an Azure
                // account without SSL takes the plain HTTP endpoint.
                Assert.True(AccountBackupService.ConfigureAccount(destinations[1], Email, Password));
                var azure = Assert.IsType<AzureSettings>(accounts.Single().Settings);
                Assert.Equal("http://127.0.0.1:10000/archive", azure.ServicePoint);
                Assert.Equal(new Guid(azure.ID), pairs.Single().AccountID);

                // No destination: the account and its pair are removed.
                Assert.True(AccountBackupService.ConfigureAccount(null, Email, Password));
                Assert.Empty(accounts);
                Assert.Empty(pairs);
            }
            finally
            {
                accounts.Clear();
                accounts.AddRange(oldAccounts);
                pairs.Clear();
                pairs.AddRange(oldPairs);
                ProductSettings.Instance.CommonOptions.MbsGuid = oldGuid;
                ProductSettings.Save();
                ProductSettings.AccountsSave();
            }
        }

        [Fact]
        public void WrongMbsPasswordBecomesEndUserException()
        {
            Exception error;
            FirstRunCheck.EnsureMBSEndUserAccessUrlObtained(Email, "wrong", out error);

            // The refusal arrives as an EndUserException with code 3001 and the localized message
            // for that code, and the destination list comes back empty instead of throwing.
            var endUser = Assert.IsType<EndUserException>(error);
            Assert.Equal(3001, endUser.Code);
            Assert.Equal(TorbeRo.Box.Engine.Properties.Resources.errorEndUserMessage3001, endUser.Message);
            Assert.Empty(AccountBackupService.GetStorageDestinations(Email, "wrong"));
        }

        [Fact]
        public void UnreachableServerIsReportedToTheUser()
        {
            // A free port with nothing listening; Dispose restores the earlier value afterwards.
            Environment.SetEnvironmentVariable("TORBERO_SERVICES_URL", "http://127.0.0.1:" + TestEnv.FreePort());
            int before = ReportFolders().Length;

            Color color;
            string status = SendFromDiagnostic("jane@example.com", "Nobody listens.", out color);
            // The dialog shows an error text in red instead of the thanks, and no report is
            // stored.
            Assert.NotEqual(TorbeRo.Box.TrayApp.Properties.Resources.strThankYouForFeedback, status);
            Assert.NotEmpty(status);
            Assert.Equal(Color.Red, color);
            Assert.Equal(before, ReportFolders().Length);

            Exception error;
            FirstRunCheck.EnsureMBSEndUserAccessUrlObtained(Email, Password, out error);
            // Here the failure reaches the caller as a WebException, unlike the 3001 case.
            Assert.IsType<WebException>(error);
            Assert.Empty(AccountBackupService.GetStorageDestinations(Email, Password));
        }

        private string[] ReportFolders()
        {
            // The reports folder exists only after the server stored a report, so its absence
            // counts as zero.
            string reports = Path.Combine(m_server.DataFolder, "reports");
            return Directory.Exists(reports) ? Directory.GetDirectories(reports) : new string[0];
        }

        /// <summary>
        /// Fills the Diagnostic dialog, clicks Send and waits for the outcome; returns the status
        /// line and its colour. The licence settings the dialog stores are put back.
        /// </summary>
        private static string SendFromDiagnostic(string email, string description, out Color color)
        {
            string userName = LicenseSettings.Instance.UserName;
            string userEmail = LicenseSettings.Instance.UserEmail;
            using (var dialog = new TorbeRo.Box.TrayApp.Dialogs.Diagnostic())
            {
                dialog.Show();
                // Showing the dialog and pumping messages lets it load before its fields are
                // filled.
                Application.DoEvents();
                Find(dialog, "textUserName").Text = "Jane Tester";
                Find(dialog, "textUserEmail").Text = email;
                Find(dialog, "textBox").Text = description;
                Control send = Find(dialog, "btnSend");
                ((Button)send).PerformClick();
                // Send is polled until it is enabled again or 60 seconds pass, with DoEvents so
                // the send's completion can run on this thread; when validation refuses the fields
                // the loop ends at once.
                DateTime deadline = DateTime.Now.AddSeconds(60);
                while (!send.Enabled && DateTime.Now < deadline)
                {
                    Application.DoEvents();
                    Thread.Sleep(20);
                }
                Control status = Find(dialog, "lblStatus");
                color = status.ForeColor;
                string text = status.Text;
                dialog.Close();
                LicenseSettings.Instance.UserName = userName;
                LicenseSettings.Instance.UserEmail = userEmail;
                // Saved so the settings file also holds the original values again.
                LicenseSettings.Instance.Save();
                return text;
            }
        }

        private static Control Find(Control parent, string name)
        {
            // Returns a plain Control; Single fails on a missing or repeated name.
            return parent.Controls.Find(name, true).Single();
        }
    }
}
