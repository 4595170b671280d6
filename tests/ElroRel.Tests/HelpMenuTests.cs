/*
 * Exercises the main window's help features end to end. It covers the Show help menu item, which
 * collapses and restores the help pane of the split container, and the help text shown for a
 * parameter field or command button on hover or help request. It also covers the About box and the
 * dat-file update, which clones a Git repository into the drabemex folder. The constructor calls
 * TestEnvironment.Start, each test builds its own MainForm into the shared form field, and Dispose
 * releases it afterwards. Private handlers are reached through TestEnvironment.Call, and dialogs
 * are answered through TestEnvironment.Answer, whose result the tests read as the dialog text.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LibGit2Sharp;
using Xunit;

namespace ElroRel.Tests
{
    public class HelpMenuTests : IDisposable
    {
        /// <summary>
        /// Each test assigns its own window here, and Dispose releases whatever window is left
        /// after the test.
        /// </summary>
        private MainForm form;

        public HelpMenuTests()
        {
            TestEnvironment.Start();
        }

        public void Dispose()
        {
            form.Dispose();
        }

        /// <summary>
        /// Reads the help pane's current text, so the form field must already hold a started
        /// window.
        /// </summary>
        private string HelpPane()
        {
            return ((RichTextBox)TestEnvironment.Get(form, "richTextBox1")).Text;
        }

        [Fact]
        public void ShowHelpHidesAndShowsThePaneAndKeepsItsWidth()
        {
            form = TestEnvironment.StartWithModule("Demo-Controller");
            SplitContainer split = (SplitContainer)TestEnvironment.Get(form, "splitContainer1");
            ToolStripMenuItem showHelp = (ToolStripMenuItem)TestEnvironment.Get(form, "showHelpToolStripMenuItem");

            // Putting the splitter 250 pixels from the right edge leaves a 250-pixel help pane,
            // which the settings must store as SplitterPosition.
            split.SplitterDistance = form.Bounds.Width - 250;
            Assert.Equal(250, KlaSettings.GetInstance().SplitterPosition);

            // Hiding the pane moves the splitter to within 20 pixels of the right edge but keeps
            // the stored width at 250, so the width can come back.
            showHelp.PerformClick();
            Assert.Equal(CheckState.Unchecked, showHelp.CheckState);
            Assert.True(form.Bounds.Width - split.SplitterDistance <= 20);
            Assert.Equal(250, KlaSettings.GetInstance().SplitterPosition);

            // Showing the pane again puts the splitter at the window width minus the stored 250.
            showHelp.PerformClick();
            Assert.Equal(CheckState.Checked, showHelp.CheckState);
            Assert.Equal(form.Bounds.Width - 250, split.SplitterDistance);

            // Stored as off, the pane stays hidden at the next start, and Show help brings back its width.
            form.Dispose();
            // This is set after the first window is gone, so the next window starts from the
            // stored off state.
            KlaSettings.GetInstance().ShowHelp = false;
            TestEnvironment.NextStart();
            form = TestEnvironment.StartWithModule("Demo-Controller");
            split = (SplitContainer)TestEnvironment.Get(form, "splitContainer1");
            showHelp = (ToolStripMenuItem)TestEnvironment.Get(form, "showHelpToolStripMenuItem");
            // Lets queued window messages run before the check box and splitter are read.
            Application.DoEvents();
            Assert.Equal(CheckState.Unchecked, showHelp.CheckState);
            Assert.True(form.Bounds.Width - split.SplitterDistance <= 20);
            showHelp.PerformClick();
            Assert.Equal(form.Bounds.Width - 250, split.SplitterDistance);
        }

        [Fact]
        public void HoverAndF1ShowTheHelpTextOfParameterCommandAndReturnButton()
        {
            form = TestEnvironment.StartWithModule("Demo-Controller");
            Control speed = TestEnvironment.Controls(TestEnvironment.Controls(form).OfType<RangeParamComponent>().First(c => c.GetParam().Name == "SPEED")).OfType<TextBox>().First();
            Control[] buttons = TestEnvironment.Controls((Control)TestEnvironment.Get(form, "buttonPanel")).ToArray();

            // Calls the protected help handler directly, as a help request on the field would
            // raise it.
            TestEnvironment.Call(speed, "OnHelpRequested", new HelpEventArgs(Point.Empty));
            Assert.Equal("Drehzahl des Antriebs in U/min, 0 bis 3000.\n", HelpPane());

            // A mouse hover on a command button shows that command's help, just as a help request
            // does.
            TestEnvironment.Call(buttons.First(b => b.Text == "Reset"), "OnMouseHover", EventArgs.Empty);
            Assert.Equal("Setzt das Modul zurück.\n", HelpPane());

            TestEnvironment.Call(buttons.First(b => b.Text == "Zurück"), "OnHelpRequested", new HelpEventArgs(Point.Empty));
            Assert.Equal("Zurück zur Liste der Module.\n", HelpPane());

            // A help name with no text file leaves the pane empty and names the missing .txt file
            // in the status bar.
            form.SetHelp("HelpNobodyWrote");
            Assert.Equal("", HelpPane());
            Assert.Equal("Kein Hilfetext gefunden: HelpNobodyWrote.txt", TestEnvironment.Status(form));
        }

        [Fact]
        public void AboutShowsNameVersionAndDatVersion()
        {
            form = new MainForm();
            form.Show();

            // The About dialog is answered with OK, and its text comes back for the check.
            string shown = TestEnvironment.Answer(() => TestEnvironment.Call(form, "aboutToolStripMenuItem_Click", null, EventArgs.Empty), box => "OK");

            Assert.Contains("ElroRel\nVersion 1.0.0\nVersion der Dat-Dateien Unknown", shown);
        }

        [Fact]
        public void UpdateDatFilesClonesCopiesReplacesTheDeviceListAndRestartsTheInterface()
        {
            form = new MainForm();
            form.Show();
            string drabemex = "/Users/Public/Documents/Drabemex";
            // The test creates this folder itself and deletes the whole root in finally, so the
            // root must not exist beforehand.
            Assert.False(Directory.Exists("/Users"), "the test makes the Drabemex folder itself");

            // Without the Drabemex folder the update says so.
            TestEnvironment.Call(form, "UpdateDatFilesToolStripMenuItem_Click", null, EventArgs.Empty);
            // The update opens its progress window even when it fails, and Single requires exactly
            // one to be open.
            Form progress = Application.OpenForms.OfType<DatFilesUpdateForm>().Single();
            Assert.Contains("Error: Drabemex path does not exist!!!", TestEnvironment.Controls(progress).OfType<RichTextBox>().Single().Text);
            progress.Close();

            string source = Path.GetFullPath("datfiles");
            // Builds a repository with one commit holding one device description and a device
            // list, so the update has something to clone.
            Repository.Init(source);
            Directory.CreateDirectory(Path.Combine(source, "Valve"));
            File.WriteAllText(Path.Combine(source, "Valve", "0x00D40004.dat"), "[GLOBAL]\n");
            File.WriteAllLines(Path.Combine(source, "KlaModInt.dat"), new[] { "[DeviceInfoList]", "DEVICE_0 = 0x00D40004, Valve" });
            using (Repository repository = new Repository(source))
            {
                Commands.Stage(repository, "*");
                Signature author = new Signature("test", "test@localhost", DateTimeOffset.Now);
                repository.Commit("dat files", author, author);
            }
            // Points the update at the local repository through the DatFilesRepository setting.
            new Ini.IniFile("./Config/ElroRel.ini").WriteValue("Settings", "DatFilesRepository", source);
            Directory.CreateDirectory(drabemex + "/Config/Config");
            // Gives the update an existing interface file whose other lines it must keep, such as
            // the CAN line checked below.
            File.Copy("Config/Config/KlaModInt.dat", drabemex + "/Config/Config/KlaModInt.dat");
            try
            {
                // Called once to consume the changed flag, so the true result at the end comes
                // from the restart the update triggers.
                MelvatecModInt.GetInstance().DeviceListChanged();
                // Answering Yes to the apply question lets the update replace the device list and
                // restart the interface.
                string asked = TestEnvironment.Answer(() => TestEnvironment.Call(form, "UpdateDatFilesToolStripMenuItem_Click", null, EventArgs.Empty), box => "Yes");

                Assert.Contains("Apply the new config now?", asked);
                Assert.True(File.Exists(drabemex + "/Config/DatFiles/Valve/0x00D40004.dat"));
                // The cloned working copy must be gone once its files are copied.
                Assert.False(Directory.Exists(drabemex + "/Config/DatFiles_Repo"));
                string[] lines = File.ReadAllLines(drabemex + "/Config/Config/KlaModInt.dat");
                // Only the list section, from its header on, must equal the repository's list; the
                // lines before it stay as they were.
                Assert.Equal(new[] { "[DeviceInfoList]", "DEVICE_0 = 0x00D40004, Valve" }, lines.SkipWhile(l => l != "[DeviceInfoList]"));
                Assert.Contains("CAN = PeakCan", lines);
                Assert.True(MelvatecModInt.GetInstance().DeviceListChanged());
            }
            finally
            {
                Directory.Delete("/Users", true);
            }
        }
    }
}
