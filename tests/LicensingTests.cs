/*
 * Runs each licence job the activation dialogs offer (online activation, trial, free registration,
 * offline activation and release) and checks that each refusal comes back as a message and leaves
 * the product unregistered in memory and on disk. Further tests check which field values enable
 * the dialogs' buttons, where the busy overlay puts its text, and the tray status. The licence
 * settings singleton and the open forms are shared between tests, so Dispose wipes the stored
 * licence details, deletes the licence file and closes every open form.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TorbeRo.Box.Engine;
using TorbeRo.Client.Options;
using TorbeRo.Shared.Controls.Activation;
using TorbeRo.Shared.Dialogs;
using TorbeRo.Shared.Dialogs.Activation;
using Xunit;

namespace TorbeRo.Tests
{
    /// <summary>
    /// The licence jobs as the activation pages run them (UiHelpers builds the dialogs and hands them
    /// LicenseManager&lt;HardwareInfo&gt;.a()), against the licence server stand-in that refuses all.
    /// </summary>
    public class LicensingTests : IDisposable
    {
        private const string Email = "user@example.com";

        public LicensingTests()
        {
            TestEnv.Init();
        }

        public void Dispose()
        {
            LicenseSettings settings = LicenseSettings.Instance;
            // Nulling the fields and deleting the file both matter: AssertUnregistered in the next
            // test expects a null key and no licence file.
            settings.UserEmail = settings.UserName = settings.ActivateKey = null;
            settings.TrialStartDate = settings.LicenseExpireDate = null;
            File.Delete(LicenseSettings.FullPath);
            // ToList copies the open forms first, because each Close changes Application.OpenForms
            // while the loop runs.
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                form.Close();
        }

        /// <summary>The activator the pages of a dialog built by UiHelpers call.</summary>
        private static LicenseActivator Activator()
        {
            Assert.IsType<LicenseActivator>(SelectActivation.LicenseActivation);
            return (LicenseActivator)ActivationControlBase.LicenseActivation;
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            // The search covers all descendants, and Single fails the test when the name matches
            // no control or more than one.
            return (T)parent.Controls.Find(name, true).Single();
        }

        private static void AssertUnregistered()
        {
            // Checks the unregistered state from every side these classes expose: status, pro and
            // free flags, the service's view, the stored key and the licence file.
            Assert.Equal(LicenseStatus2.Unregistered, LicenseManager<HardwareInfo>.GetLicenseStatus());
            Assert.False(LicenseManager<HardwareInfo>.IsLicensedProVersion());
            Assert.False(LicenseManager<HardwareInfo>.IsRegisteredFreeVersion());
            Assert.False(LicenseService.IsLicensed());
            Assert.Null(LicenseSettings.Instance.ActivateKey);
            Assert.False(File.Exists(LicenseSettings.FullPath));
        }

        [Fact]
        public void OnlineActivationIsRefusedWithTheServersMessage()
        {
            // This dialog opens on the licence entry page; the job is then called on the activator
            // directly, as that page would call it.
            using (var dialog = UiHelpers.CreateAlternateActivationDialog())
            {
                Assert.IsType<EnterLicense>(dialog.CurrentActivationControl);
                string message;
                Assert.False(Activator().ActivateOnline(Email, "KEY-1234", out message));
                Assert.Contains("Activation was refused", message);
            }
            AssertUnregistered();
            // The same refusal reaches callers of LicenseService: Activate returns an invalid
            // result with the message in its error text, and ValidateLicense returns null with the
            // message in its exception.
            Assert.False(LicenseService.Activate("KEY-1234", Email, out string error).IsValid);
            Assert.Contains("refused", error);
            Assert.Null(LicenseService.ValidateLicense("KEY-1234", Email, out Exception ex));
            Assert.Contains("refused", ex.Message);
        }

        [Fact]
        public void TrialRequestIsRefusedAndNoTrialStarts()
        {
            // This dialog opens on the trial page; the trial is asked for with an empty key.
            using (var dialog = UiHelpers.CreateActivationOnlyDialog())
            {
                Assert.IsType<RequestTrial>(dialog.CurrentActivationControl);
                string message;
                Assert.False(Activator().AssignTrialWithKey(Email, string.Empty, out message));
                Assert.Contains("Trial request was refused", message);
            }
            AssertUnregistered();
            // Beyond the common checks, no trial start date is stored and no trial expiry date is
            // reported.
            Assert.Null(LicenseSettings.Instance.TrialStartDate);
            Assert.Null(LicenseManager<HardwareInfo>.GetTrialExpirationDate());
            Assert.Equal(0, LicenseManager<HardwareInfo>.E());
        }

        [Fact]
        public void FreeRegistrationIsRefusedAndTheNameIsNotRecorded()
        {
            using (var dialog = UiHelpers.CreateFreeRegistrationDialog())
            {
                // All three free-registration calls are refused: asking for a key reports a
                // message, while activating with a key and checking the licence just return false.
                LicenseActivator activator = Activator();
                string message;
                Assert.False(activator.GetFreeLicenseKey("Jane", Email, out message));
                Assert.Contains("Free registration key request was refused", message);
                Assert.False(activator.ActivateFreeProduct("Jane", Email, "REG-KEY"));
                Assert.False(activator.CheckLicense(Email, "REG-KEY"));
            }
            AssertUnregistered();
            // The name given with the refused registration must not be stored in the settings.
            Assert.Null(LicenseSettings.Instance.UserName);
            Assert.False(AppState2.ez);
        }

        [Fact]
        public void OfflineActivationShowsTheRefusalAsServiceKeyAndFails()
        {
            // As UnregisteredForm's Offline activation button opens it.
            OfflineActivation.Logger = LogFacade.GetLogger();
            // The dialog reads its logger and activator from static properties, so both are set
            // before it is built.
            OfflineActivation.LicenseActivation = LicenseManager<HardwareInfo>.a();
            using (var dialog = new OfflineActivation())
            {
                // Swapping the suffix points the dialog's resource base name at the offline
                // dialog's resources instead of the activation controls' ones.
                dialog.BaseName = Localization.Messages.bU().Replace(".Controls.Activation.ActivationResources", ".Dialogs.OfflineActivationResources");
                // Showing the dialog makes its buttons visible; PerformClick does nothing on a
                // button that cannot be selected.
                dialog.Show();
                dialog.Email = Email;
                dialog.LicenseKey = "KEY-1234";
                Find<Button>(dialog, "btnGenerateServiceKey").PerformClick();
                // The refusal text is written into the service key box, where a service key would
                // otherwise appear.
                Assert.StartsWith("Service key request was refused", Find<TextBox>(dialog, "txtServiceKey").Text);
                // Activating with a typed activation key is refused too, and the activator does
                // not report the licence as expired.
                Assert.False(((LicenseActivator)OfflineActivation.LicenseActivation).Activate(Email, "KEY-1234", "ACTIVATION"));
                Assert.False(OfflineActivation.LicenseActivation.IsExpired);
            }
            AssertUnregistered();
        }

        [Fact]
        public void TheBusyOverlayPlacesItsTextByItsAlignment()
        {
            using (var dialog = UiHelpers.CreateAlternateActivationDialog())
            {
                dialog.Show();
                // The overlay is shown by hand; textBounds is private, so it is read through
                // reflection after each change.
                var overlay = Find<BlockOverlay>(dialog, "blockControl");
                overlay.Visible = true;
                overlay.Text = "Working";
                Func<System.Drawing.Rectangle> bounds = () => (System.Drawing.Rectangle)typeof(BlockOverlay).GetField("textBounds", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(overlay);
                // Before any alignment is set, the text starts at the top of the overlay, Y = 0.
                Assert.Equal(0, bounds().Y);

                overlay.TextAlignment = System.Drawing.ContentAlignment.BottomCenter;
                // Setting the alignment recomputes the bounds at once; BottomCenter puts the text
                // on the bottom edge, so with a client height of 200 and a text height of 16, Y
                // becomes 184.
                Assert.Equal(overlay.ClientSize.Height - bounds().Height, bounds().Y);
            }
        }

        [Fact]
        public void ReleaseWithoutActiveLicenceEndsAtNotActive()
        {
            // Release with no active licence reports NotActive and leaves every unregistered check
            // true.
            Assert.False(LicenseManager<HardwareInfo>.IsActive());
            Assert.Equal(LicenseStatus.NotActive, LicenseManager<HardwareInfo>.Release());
            AssertUnregistered();
        }

        [Fact]
        public void LicenceDetailsOnDiskLicenseNothing()
        {
            // A hand-made license.xml with key and dates in the future: the server still decides.
            LicenseSettings settings = LicenseSettings.Instance;
            settings.UserEmail = Email;
            settings.ActivateKey = "FAKE-KEY";
            settings.TrialStartDate = DateTime.Now;
            settings.LicenseExpireDate = DateTime.Now.AddYears(1);
            // Save writes the details to the licence file, so the checks below run with a file
            // that claims a licence valid for a year.
            settings.Save();
            Assert.True(File.Exists(LicenseSettings.FullPath));

            // None of these checks treats the stored key or dates as a licence: the status stays
            // Unregistered, the build type is Free and no trial expiry is reported.
            Assert.Equal(LicenseStatus2.Unregistered, LicenseManager<HardwareInfo>.GetLicenseStatus());
            Assert.False(LicenseManager<HardwareInfo>.IsActive());
            Assert.False(LicenseService.IsLicensed());
            Assert.False(LicenseService.CheckLicense(out Exception ex));
            // CheckLicense fails without an exception: here a refusal is a plain false, not an
            // error.
            Assert.Null(ex);
            Assert.Equal(TorbeRo.Box.Engine.MBSEndUser2.MBSBuildType.Free, LicenseService.GetBuildType());
            Assert.Null(LicenseManager<HardwareInfo>.GetTrialExpirationDate());
            Assert.Equal(LicenseStatus.NotActive, LicenseManager<HardwareInfo>.Release());
            // The checks do not erase the stored key; it is still in the settings afterwards.
            Assert.Equal("FAKE-KEY", settings.ActivateKey);
        }

        [Fact]
        public void TrayStatusIsUnregisteredOnceAnAccountExists()
        {
            // AppState2 holds the status for the whole process, so status and text are saved here
            // and put back in finally.
            AppStatus before = AppState2.Status;
            string text = AppState2.StatusText;
            // The account's bucket is a new folder from TestEnv.
            var account = new SolleToAccountSettings { Settings = new PhysicalFileSettings { Name = "Licence test" }, BucketName = TestEnv.NewFolder("bucket") };
            try
            {
                AppState2.Refresh(AuthMode.Silent);
                // With no registered account the tray reports NotConfigured; adding one and
                // refreshing moves it to Unregistered, as no licence is active.
                Assert.Equal(AppStatus.NotConfigured, AppState2.Status);
                ProductSettings.RegisteredAccounts.CBSettingsCollection.Add(account);
                AppState2.Refresh(AuthMode.Silent);
                Assert.Equal(AppStatus.Unregistered, AppState2.Status);
            }
            finally
            {
                ProductSettings.RegisteredAccounts.CBSettingsCollection.Remove(account);
                AppState2.Status = before;
                AppState2.StatusText = text;
            }
        }

        [Fact]
        public void EnterLicenseNeedsAKeyAndAWellFormedEmail()
        {
            using (var dialog = UiHelpers.CreateAlternateActivationDialog())
            {
                ActivationControlBase page = dialog.CurrentActivationControl;
                var email = Find<TextBox>(page, "txtEmail");
                var key = Find<TextBox>(page, "txtLicenseKey");
                var next = Find<Button>(dialog, "btnNext");
                // Next starts disabled before any field is filled.
                Assert.False(next.Enabled);
                // Each address is blank, lacks an @ or a dotted domain, ends in an empty label, or
                // has a space or a doubled @; every one keeps Next disabled even with a key filled
                // in.
                foreach (string bad in new[] { "", "   ", "user", "user@example", "us er@example.com", "user@@example.com", "user@example." })
                {
                    email.Text = bad;
                    key.Text = "KEY-1234";
                    Assert.False(page.IsValid, bad);
                    Assert.False(next.Enabled, bad);
                }
                // Spaces around a valid address are accepted, while a key made only of spaces is
                // not.
                email.Text = " " + Email + " ";
                key.Text = "   ";
                Assert.False(next.Enabled);
                key.Text = "KEY-1234";
                Assert.True(next.Enabled);
                // The ampersand marks A as the button's keyboard access key.
                Assert.Equal("&Activate", next.Text);
            }
        }

        [Fact]
        public void RequestTrialNeedsAWellFormedEmail()
        {
            using (var dialog = UiHelpers.CreateActivationOnlyDialog())
            {
                var email = Find<TextBox>(dialog.CurrentActivationControl, "txtEmail");
                var next = Find<Button>(dialog, "btnNext");
                // An address without a dot in its domain keeps the trial request disabled.
                email.Text = "user@example";
                Assert.False(next.Enabled);
                email.Text = Email;
                Assert.True(next.Enabled);
            }
        }

        [Fact]
        public void FreeRegistrationNeedsNameEmailAndKeyAndGetKeyNeedsNameAndEmail()
        {
            using (var dialog = UiHelpers.CreateFreeRegistrationDialog())
            {
                var page = (RegisterFree)dialog.CurrentActivationControl;
                // This dialog offers no way to skip registration.
                Assert.False(page.AllowDoNotRegister);
                var name = Find<TextBox>(page, "txtUserName");
                var email = Find<TextBox>(page, "txtEmail");
                var key = Find<TextBox>(page, "txtRegisterKey");
                var getKey = Find<LinkLabel>(page, "lnkGetKey");
                var next = Find<Button>(dialog, "btnNext");

                name.Text = "Jane";
                email.Text = "jane@example";
                key.Text = "REG-KEY";
                // Get key needs a name and a valid email; Next needs both of those plus a
                // registration key.
                Assert.False(getKey.Enabled);
                Assert.False(next.Enabled);
                email.Text = Email;
                Assert.True(getKey.Enabled);
                Assert.True(next.Enabled);
                Assert.Equal("&Register", next.Text);
                // Clearing the key disables only Next; a name of one space then disables both.
                key.Text = "";
                Assert.True(getKey.Enabled);
                Assert.False(next.Enabled);
                key.Text = "REG-KEY";
                name.Text = " ";
                Assert.False(getKey.Enabled);
                Assert.False(next.Enabled);
            }
        }

        [Fact]
        public void OfflineActivationNeedsEmailAndKeyOrTrialAndAnActivationKey()
        {
            OfflineActivation.Logger = LogFacade.GetLogger();
            OfflineActivation.LicenseActivation = LicenseManager<HardwareInfo>.a();
            using (var dialog = new OfflineActivation())
            {
                var generate = Find<Button>(dialog, "btnGenerateServiceKey");
                var key = Find<TextBox>(dialog, "txtLicenseKey");
                var trial = Find<CheckBox>(dialog, "checkTrial");
                // Generating a service key needs an email and either a licence key or the trial
                // box.
                dialog.LicenseKey = "KEY-1234";
                Assert.False(generate.Enabled);
                dialog.Email = Email;
                Assert.True(generate.Enabled);
                key.Text = " ";
                Assert.False(generate.Enabled);
                // Checking trial enables generation without a key and disables the key box.
                trial.Checked = true;
                Assert.True(generate.Enabled);
                Assert.False(key.Enabled);

                var activate = Find<Button>(dialog, "btnActivate");
                var activationKey = Find<TextBox>(dialog, "txtActivationKey");
                // Activate needs an activation key that is not just spaces.
                activationKey.Text = "  ";
                Assert.False(activate.Enabled);
                activationKey.Text = "ACTIVATION";
                Assert.True(activate.Enabled);
            }
        }
    }
}
