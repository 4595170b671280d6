/*
 * Tests the main form's File menu end to end. Each test gets a fresh working folder and new
 * singletons from the constructor, sets the user level, and opens a module. Parameter values are
 * written straight into the module interface, and menu handlers are then called through reflection
 * while a timer answers the file dialogs and boxes. Results are checked in four places: values
 * read back from the module interface, the saved file, the status bar, and the tab pages. The form
 * field is shared with Dispose, which closes whatever form the test left.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ElroRel.Tests
{
    public class FileMenuTests : IDisposable
    {
        /// <summary>
        /// Set by Start or directly by a test, and null if neither ran; Dispose closes it after
        /// each test.
        /// </summary>
        private MainForm form;

        public FileMenuTests()
        {
            TestEnvironment.Start();
        }

        public void Dispose()
        {
            form?.Dispose();
        }

        /// <summary>
        /// The level goes onto the shared Data singleton before the form exists; the module
        /// defaults to Demo-Controller unless a test names another.
        /// </summary>
        private void Start(UserLevel level, string module = "Demo-Controller")
        {
            Data.GetInstance().ToolUser.CurrentUserLevel = level;
            form = TestEnvironment.StartWithModule(module);
        }

        /// <summary>
        /// First throws when the configuration has no parameter of that name, so a misspelt name
        /// fails the test at once.
        /// </summary>
        private Param Param(string name)
        {
            return Data.GetConfig().Parameters.First(p => p.Name == name);
        }

        private void SetModule(string name, long value)
        {
            // The cast keeps only the low 32 bits, so -5 is written as 4294967291; how it reads
            // back depends on the parameter's type, as OFFSET's later "-5" shows.
            MelvatecModInt.GetInstance().WriteValue(Param(name).Address, Param(name).Type, (uint)value);
        }

        private string ReadModule(string name)
        {
            return MelvatecModInt.GetInstance().GetParamValue(Param(name));
        }

        /// <summary>Runs a File menu item, choosing the file in its dialog and answering the boxes that follow.</summary>
        private string Run(string item, string path, string answer = "OK")
        {
            // Handlers are called with a null sender. File dialogs are recognised by their title
            // and get the path typed in. Custom message boxes get the given answer, and any other
            // box gets OK. The returned text gathers every box answered.
            return TestEnvironment.Answer(() => TestEnvironment.Call(form, item, null, EventArgs.Empty),
                box => box.Text == "Open" || box.Text == "Save As" ? TestEnvironment.ChooseFile(box, path) : box is CustomMessageBox ? answer : "OK");
        }

        [Fact]
        public void SavedFileLoadedBackRestoresTheChangedValues()
        {
            // Runs at SYSTEM level, with the Demo-Controller module.
            Start(UserLevel.SYSTEM);
            SetModule("SPEED", 1234);
            SetModule("OFFSET", -5);
            // 0x1A2B is 6699, the text read back after the load, while the file holds it as
            // "0x1A2B".
            SetModule("ADDRESS", 0x1A2B);
            SetModule("MODE", 5);
            SetModule("INPUT2", 777);
            SetModule("CAL_GAIN", 700);
            SetModule("YEAR", 0x26);
            Param name = Param("DEVICE_NAME");
            // Written with a trailing NUL into 16 bytes; the file line holds just "Pump".
            MelvatecModInt.GetInstance().WriteStringValue(name.Address, name.Type, "Pump\0", 16);
            // A full path, since it is typed into the dialog's file name box.
            string file = Path.GetFullPath("backup.dat");

            Assert.Contains("Die Parameter wurden gespeichert", Run("saveToolStripMenuItem_Click", file));
            string[] lines = File.ReadAllLines(file);
            // Only these four section headers appear, in this order.
            Assert.Equal(new[] { "[GENERAL]", "[SETTINGS]", "[IO]", "[KALIB]" }, lines.Where(l => l.StartsWith("[")));
            Assert.Contains("ADDRESS=0x1A2B", lines);
            Assert.Contains("OFFSET=-5", lines);
            Assert.Contains("DEVICE_NAME=Pump", lines);
            Assert.Contains("INPUT2=777", lines);

            // Every value is changed, so the load's effect can be told apart from the saved state.
            SetModule("SPEED", 1);
            SetModule("OFFSET", 7);
            SetModule("ADDRESS", 2);
            SetModule("MODE", 0);
            SetModule("INPUT2", 0);
            SetModule("CAL_GAIN", 5);
            SetModule("YEAR", 0x27);
            MelvatecModInt.GetInstance().WriteStringValue(name.Address, name.Type, "Valve\0", 16);
            // The calibration page shows 5 before the load, which runs while another page is shown.
            TabControl tabs = (TabControl)TestEnvironment.Get(form, "tabControl");
            // FindIndex gives -1 if no page has that title.
            int calibration = tabs.TabPages.Cast<TabPage>().ToList().FindIndex(t => t.Text == "Kalibrierung");
            // The text box inside the CAL_GAIN component shows what the page displays.
            TextBox calGain = TestEnvironment.Controls(form).OfType<ParamComponent>().Where(c => c.GetParam().Name == "CAL_GAIN")
                .SelectMany(c => TestEnvironment.Controls(c).OfType<TextBox>()).First();
            tabs.SelectedIndex = calibration;
            // A timer tick brings the shown page up to the module's value, 5 here.
            TestEnvironment.Tick(form);
            Assert.Equal("5", calGain.Text);
            // Back to the first page, so the calibration page is not the one shown during the
            // load.
            tabs.SelectedIndex = 0;
            TestEnvironment.Tick(form);

            Assert.Contains("backup.dat geladen", Run("loadToolStripMenuItem_Click", file));
            // YEAR is expected to read 39 (0x27), the value set after the save, not the saved 38
            // (0x26).
            Assert.Equal(new[] { "1234", "-5", "6699", "5", "777", "700", "39" },
                new[] { "SPEED", "OFFSET", "ADDRESS", "MODE", "INPUT2", "CAL_GAIN", "YEAR" }.Select(ReadModule));
            Assert.Equal("Pump", ReadModule("DEVICE_NAME").TrimEnd('\0'));

            // Read first by a save, the loaded value still shows on its own page.
            Run("saveToolStripMenuItem_Click", file);
            // Showing the page again after a tick must give the loaded 700, not the 5 seen before.
            tabs.SelectedIndex = calibration;
            TestEnvironment.Tick(form);
            Assert.Equal("700", calGain.Text);
        }

        [Fact]
        public void LoadWithoutCalibrationStopsAtTheCalibrationSection()
        {
            Start(UserLevel.SYSTEM);
            SetModule("CAL_GAIN", 5);
            File.WriteAllLines("calib.dat", new[] { "[GENERAL]", "SPEED=111", "[KALIB]", "CAL_GAIN=999", "[SETTINGS]", "MODE=2" });

            // Loading without calibration writes SPEED, which comes before [KALIB], but leaves
            // CAL_GAIN at 5.
            Run("loadKalibToolStripMenuItem_Click", Path.GetFullPath("calib.dat"));

            Assert.Equal("111", ReadModule("SPEED"));
            Assert.Equal("5", ReadModule("CAL_GAIN"));

            // The full load of the same file writes the [KALIB] value and the [SETTINGS] section
            // after it.
            Run("loadToolStripMenuItem_Click", Path.GetFullPath("calib.dat"));
            Assert.Equal("999", ReadModule("CAL_GAIN"));
            Assert.Equal("2", ReadModule("MODE"));
        }

        [Fact]
        public void FileOfAnotherModuleReportsTheMissingInstanceWithFileAndLine()
        {
            // The sensor module at DEFAULT level is opened, while the file's signature line names
            // another module.
            Start(UserLevel.DEFAULT, "Demo-Sensor");
            File.WriteAllLines("controller.dat", new[] { "// Signature: 00A10001", "[GENERAL]", "SPEED=111" });

            string shown = Run("loadToolStripMenuItem_Click", Path.GetFullPath("controller.dat"));

            Assert.Contains("Die Datei gehört nicht zum gewählten Modul. Fehlende Instanz:", shown);
            Assert.Contains("controller.dat in Zeile 3\nSPEED=111", shown);
            // The status bar repeats the error as file (line): message.
            Assert.EndsWith("controller.dat (3): Die Datei gehört nicht zum gewählten Modul. Fehlende Instanz: SPEED", TestEnvironment.Status(form));
        }

        [Fact]
        public void OutOfRangeValueAsksAndIsNotWritten()
        {
            Start(UserLevel.DEFAULT);
            SetModule("SPEED", 10);
            // 0x1234 is 4660; the file has no FIRMWARE line, so it must keep this value.
            SetModule("FIRMWARE", 0x1234);
            File.WriteAllLines("range.dat", new[] { "[GENERAL]", "SPEED=5000", "LEVEL=60", "TRIM=-101", "OFFSET=3", "DEVICE_NAME=ABCDEFGHIJKLMNOPQRST" });

            // Yes lets the load go on past the out-of-range SPEED line.
            string asked = Run("loadToolStripMenuItem_Click", Path.GetFullPath("range.dat"), "Ja");

            Assert.Contains("Zeile 2 → GENERAL:SPEED=5000", asked);
            Assert.Contains("GENERAL:Drehzahl liegt außerhalb des Bereichs", asked);
            // SPEED keeps 10, while LEVEL and OFFSET, which are in range, are written.
            Assert.Equal(new[] { "10", "60", "3" }, new[] { "SPEED", "LEVEL", "OFFSET" }.Select(ReadModule));
            // A text longer than its parameter is cut to it and leaves the next parameter alone.
            Assert.Equal("ABCDEFGHIJKLMNO", ReadModule("DEVICE_NAME").TrimEnd('\0'));
            Assert.Equal("4660", ReadModule("FIRMWARE"));

            // No stops the load at the value; Skip all goes on without asking again.
            SetModule("OFFSET", 0);
            // OFFSET stays 0 because No ends the load before its line.
            Run("loadToolStripMenuItem_Click", Path.GetFullPath("range.dat"), "Nein");
            Assert.Equal("0", ReadModule("OFFSET"));
            asked = Run("loadToolStripMenuItem_Click", Path.GetFullPath("range.dat"), "Alle überspringen");
            Assert.DoesNotContain("TRIM", asked);
            Assert.Equal("3", ReadModule("OFFSET"));
        }

        [Fact]
        public void PagesAndBackupFollowTheGroupsThatTheUserLevelShows()
        {
            // A group above the level and a group whose only parameter is above it come before a
            // group with sub pages and a group that is not saved.
            File.WriteAllLines("Config/Devices/Sensor/0x00B20002.dat", new[] { "[GLOBAL]",
                "GROUP=Tk:KALIB", "IDENT=KALIB", "USER=SYSTEM", "GROUP=Tk:SETTINGS", "IDENT=SETTINGS", "USER=DEFAULT",
                "GROUP=Tk:IO", "IDENT=IO", "USER=DEFAULT", "SUBGROUP=Tk:INPUTS", "SUBGROUP=Tk:OUTPUTS",
                "GROUP=Tk:CLOCK", "IDENT=CLOCK", "USER=DEFAULT", "SAVE=NO",
                "[CAL_GAIN]", "GROUP=1", "TYPE=UINT", "[LIMIT]", "GROUP=2", "USER=SYSTEM", "TYPE=UINT",
                "[INPUT1]", "GROUP=3", "SUBGROUP=1", "TYPE=UINT", "[OUTPUT1]", "GROUP=3", "SUBGROUP=2", "TYPE=UINT",
                "[SEC]", "GROUP=4", "TYPE=UCHAR" });
            // The device file is written before the form starts, so the opened module reads it.
            Start(UserLevel.DEFAULT, "Demo-Sensor");
            SetModule("INPUT1", 321);
            // A tick shows INPUT1's module value in its page.
            TestEnvironment.Tick(form);

            TabControl tabs = (TabControl)TestEnvironment.Get(form, "tabControl");
            // KALIB needs SYSTEM, and SETTINGS holds only the SYSTEM parameter LIMIT, so neither
            // appears.
            Assert.Equal(new[] { "Ein-/Ausgänge", "Uhr", "Messwerte" }, tabs.TabPages.Cast<TabPage>().Select(page => page.Text));
            Assert.Equal("321", TestEnvironment.Controls(form).OfType<RangeParamComponent>().Where(c => c.GetParam().Name == "INPUT1")
                .SelectMany(c => TestEnvironment.Controls(c).OfType<TextBox>()).First().Text);
            Run("saveToolStripMenuItem_Click", Path.GetFullPath("sensor.dat"));
            // Only the IO group is saved: KALIB and SETTINGS are hidden, and CLOCK has SAVE=NO.
            // The file ends with an empty line.
            Assert.Equal(new[] { "[IO]", "INPUT1=321", "OUTPUT1=0", "" }, File.ReadAllLines("sensor.dat").Skip(1));
        }

        /// <summary>
        /// The drop-down handler runs first, as opening the menu would; Enabled is then read for
        /// load, load without calibration, and save, in that order.
        /// </summary>
        private bool[] FileMenu()
        {
            TestEnvironment.Call(form, "dateiToolStripMenuItem_DropDownOpening", null, EventArgs.Empty);
            return new[] { "loadToolStripMenuItem", "loadKalibToolStripMenuItem", "saveToolStripMenuItem" }
                .Select(item => ((ToolStripMenuItem)TestEnvironment.Get(form, item)).Enabled).ToArray();
        }

        [Fact]
        public void FileMenuFollowsConnectionAndUserLevel()
        {
            // At OPERATOR only save is enabled, and load without calibration is also hidden.
            Start(UserLevel.OPERATOR);
            Assert.Equal(new[] { false, false, true }, FileMenu());
            Assert.False(((ToolStripMenuItem)TestEnvironment.Get(form, "loadKalibToolStripMenuItem")).Visible);

            // A level change on the singleton counts at the next menu opening, without a new form.
            Data.GetInstance().ToolUser.CurrentUserLevel = UserLevel.SYSTEM;
            Assert.Equal(new[] { true, true, true }, FileMenu());

            // Back to the device selection, all three items are disabled.
            TestEnvironment.Call(form, "ShowSelectDeviceForm");
            Assert.Equal(new[] { false, false, false }, FileMenu());
        }

        [Fact]
        public void ExitStoresTheWindowAndShutsTheInterface()
        {
            // No module is opened for this test.
            form = new MainForm();
            form.Show();
            // Set after Show, so these are the values the exit handler stores.
            form.Location = new System.Drawing.Point(40, 30);
            form.Size = new System.Drawing.Size(900, 700);
            // One click on the help item; the stored ShowHelp=False and the unchecked item after
            // restart follow from it.
            TestEnvironment.Call(form, "showHelpToolStripMenuItem_Click", null, EventArgs.Empty);

            TestEnvironment.Call(form, "beendenToolStripMenuItem_Click_1", null, EventArgs.Empty);

            Assert.True(form.IsDisposed);
            // After exit the interface lists no devices.
            Assert.Empty(MelvatecModInt.GetInstance().ReadDeviceList(0, true));
            string[] settings = File.ReadAllLines("Config/ElroRel.ini");
            Assert.Contains("FrameWidth=900", settings);
            Assert.Contains("FrameLocY=30", settings);
            Assert.Contains("FrameState=0", settings);
            Assert.Contains("ShowHelp=False", settings);

            // The singletons are cleared so the new form reads the stored window settings from the
            // ini file on disk.
            TestEnvironment.NextStart();
            form = new MainForm();
            Assert.Equal(new System.Drawing.Size(900, 700), form.Size);
            Assert.Equal(new System.Drawing.Point(40, 30), form.Location);
            Assert.Equal(CheckState.Unchecked, ((ToolStripMenuItem)TestEnvironment.Get(form, "showHelpToolStripMenuItem")).CheckState);
        }
    }
}
