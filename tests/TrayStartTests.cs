/*
 * Checks that constructing the tray application context, with the settings pointed at the test
 * folder by TestEnv, builds a context menu holding each main item and attaches that menu to the
 * notify icon. With nothing configured, the first item offers to enable sync. The finally block
 * closes any forms the start opened, hides the icon and ends the context's message loop, so the
 * next test class starts without a tray.
 */
using System.Linq;
using System.Windows.Forms;
using TorbeRo.Box.TrayApp.Properties;
using Xunit;

namespace TorbeRo.Tests
{
    public class TrayStartTests
    {
        public TrayStartTests()
        {
            TestEnv.Init();
        }

        [Fact]
        public void StartBuildsTheTrayMenuWithItsItems()
        {
            var context = new TrayApplicationContext();
            try
            {
                var texts = context.TrayMenu.Items.OfType<ToolStripMenuItem>().Select(i => i.Text).ToList();
                Assert.Contains(Resources.strSyncFoldersMenuItemText, texts);
                Assert.Contains(Resources.strOptionsMenuItemText, texts);
                Assert.Contains(Resources.strDiagnosticMenuItemText, texts);
                Assert.Contains(Resources.strHelpMenuItem, texts);
                Assert.Contains(Resources.strAboutMenuItemText, texts);
                Assert.Contains(Resources.strExitMenuItemText, texts);
                // Nothing is configured: the pause/resume item offers to enable sync.
                Assert.Equal(Resources.strEnableSyncMenuItem, texts[0]);
                Assert.Same(context.TrayMenu, context.TrayIcon.ContextMenuStrip);
            }
            finally
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                    form.Close();
                context.TrayIcon.Visible = false;
                context.ExitThread();
            }
        }
    }
}
