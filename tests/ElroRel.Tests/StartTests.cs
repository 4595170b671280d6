/*
 * Opens the main form, lets the device list fill, then opens one module and checks the German
 * captions of the menu, tabs, nested tabs, buttons, picture and status bar. TestEnvironment
 * reaches form members by name, so renaming those fields breaks the test without a compile error.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ElroRel.Tests
{
    public class StartTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so Start runs before every test method.
        /// </summary>
        public StartTests()
        {
            TestEnvironment.Start();
        }

        [Fact]
        public void MainFormListsTheSimulatedModulesAndBuildsTheTabsOfTheSelectedOne()
        {
            using (MainForm form = new MainForm())
            {
                form.Show();
                // The list is read only after Tick, so the expected modules are listed before the
                // assertion.
                TestEnvironment.Tick(TestEnvironment.Get(form, "deviceSelectPanel"));
                ListView list = (ListView)TestEnvironment.Get(TestEnvironment.Get(form, "deviceSelectPanel"), "listView1");
                Assert.Equal(new[] { "DEMO-SENSOR", "DEMO-GATEWAY", "DEMO-CONTROLLER" },
                    list.Items.Cast<ListViewItem>().Select(item => item.SubItems[2].Text));
                Assert.Equal("Datei", ((MenuStrip)TestEnvironment.Get(form, "menuStrip1")).Items[0].Text);

                TestEnvironment.SelectRow(form, "Demo-Controller");
                // Selecting a row and then calling the double-click handler with a null sender
                // opens that module, which builds the tabs checked below.
                TestEnvironment.Call(TestEnvironment.Get(form, "deviceSelectPanel"), "listView1_DoubleClick", null, System.EventArgs.Empty);

                TabControl tabs = (TabControl)TestEnvironment.Get(form, "tabControl");
                Assert.Equal(new[] { "Allgemein", "Einstellungen", "Ein-/Ausgänge", "Uhr", "Messwerte" },
                    tabs.TabPages.Cast<TabPage>().Select(page => page.Text));
                // The third tab holds its own TabControl, and Single fails if there is none or
                // more than one.
                Assert.Equal(new[] { "Eingänge", "Ausgänge" },
                    tabs.TabPages[2].Controls.OfType<TabControl>().Single().TabPages.Cast<TabPage>().Select(page => page.Text));
                Assert.Contains(TestEnvironment.Controls(tabs.TabPages[0]), c => c is RangeParamComponent);
                Assert.Equal(new[] { "Zurück", "Reset", "Speichern", "Zeit setzen", "Uhr stellen", "Booten", "Service" },
                    TestEnvironment.Controls((Control)TestEnvironment.Get(form, "buttonPanel")).OfType<Button>().Select(b => b.Text));
                Assert.NotNull(((PictureBox)TestEnvironment.Get(form, "pictureBox1")).Image);
                StatusStrip status = (StatusStrip)TestEnvironment.Get(form, "statusStrip1");
                Assert.Equal("Verbunden", status.Items[0].Text);
                // The second status item joins the module name, its id in hex and its description.
                Assert.Equal("Demo-Controller 0x00A10001 Controller with parameters of every kind", status.Items[1].Text);
            }
        }
    }
}
