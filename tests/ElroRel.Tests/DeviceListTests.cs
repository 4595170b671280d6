using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ElroRel.Tests
{
    public class DeviceListTests : IDisposable
    {
        private MainForm form;
        private object panel;

        public DeviceListTests()
        {
            TestEnvironment.Start();
            Start();
        }

        public void Dispose()
        {
            form.Dispose();
        }

        private void Start()
        {
            form = new MainForm();
            form.Show();
            panel = TestEnvironment.Get(form, "deviceSelectPanel");
            TestEnvironment.Tick(panel);
        }

        private ListView List()
        {
            return (ListView)TestEnvironment.Get(panel, "listView1");
        }

        private string[] Column(int column)
        {
            return List().Items.Cast<ListViewItem>().Select(item => item.SubItems[column].Text).ToArray();
        }

        private void ClickColumn(int column)
        {
            TestEnvironment.Call(panel, "listView1_ColumnClick", List(), new ColumnClickEventArgs(column));
        }

        private ToolStripItemCollection Menu()
        {
            TestEnvironment.Call(panel, "contextMenuStrip1_Opening", null, new System.ComponentModel.CancelEventArgs());
            return ((ContextMenuStrip)TestEnvironment.Get(panel, "contextMenuStrip1")).Items;
        }

        [Fact]
        public void ColumnClickSortsAndReversesAndTheNextStartKeepsIt()
        {
            Assert.Equal(new[] { "1", "2", "3" }, Column(6));

            ClickColumn(2);
            Assert.Equal(new[] { "DEMO-SENSOR", "DEMO-GATEWAY", "DEMO-CONTROLLER" }, Column(2));
            ClickColumn(2);
            Assert.Equal(new[] { "DEMO-CONTROLLER", "DEMO-GATEWAY", "DEMO-SENSOR" }, Column(2));
            Assert.Equal(new[] { "1", "2", "3" }, Column(0));

            form.Dispose();
            TestEnvironment.NextStart();
            Start();
            Assert.Equal(new[] { "DEMO-CONTROLLER", "DEMO-GATEWAY", "DEMO-SENSOR" }, Column(2));
        }

        [Fact]
        public void RefreshWhileAModuleIsShownKeepsThatModuleAndItsDescription()
        {
            TestEnvironment.SelectRow(form, "Demo-Sensor");
            TestEnvironment.Call(panel, "listView1_DoubleClick", null, EventArgs.Empty);

            TestEnvironment.Call(panel, "UpdateDeviceList");

            Assert.Equal(new[] { "DEMO-SENSOR", "DEMO-GATEWAY", "DEMO-CONTROLLER" }, Column(2));
            Assert.Equal("Demo-Sensor", MelvatecModInt.GetInstance().GetModuleName());
            Assert.Equal(new[] { "THRESHOLD", "UNIT" }, Data.GetConfig().Parameters.Select(p => p.Name));
        }

        [Fact]
        public void EachColumnSortsByItsOwnValue()
        {
            // The first click on a column sorts it descending, the second ascending.
            var ascending = new[]
            {
                new { Column = 1, Names = "DEMO-SENSOR DEMO-CONTROLLER DEMO-GATEWAY" },
                new { Column = 3, Names = "DEMO-CONTROLLER DEMO-SENSOR DEMO-GATEWAY" },
                new { Column = 4, Names = "DEMO-CONTROLLER DEMO-SENSOR DEMO-GATEWAY" },
                new { Column = 5, Names = "DEMO-CONTROLLER DEMO-GATEWAY DEMO-SENSOR" },
                new { Column = 6, Names = "DEMO-SENSOR DEMO-GATEWAY DEMO-CONTROLLER" },
                new { Column = 7, Names = "DEMO-CONTROLLER DEMO-SENSOR DEMO-GATEWAY" },
                new { Column = 8, Names = "DEMO-SENSOR DEMO-GATEWAY DEMO-CONTROLLER" },
            };
            foreach (var sort in ascending)
            {
                ClickColumn(sort.Column);
                Assert.Equal(string.Join(" ", Enumerable.Reverse(sort.Names.Split(' '))), string.Join(" ", Column(2)));
                ClickColumn(sort.Column);
                Assert.Equal(sort.Names, string.Join(" ", Column(2)));
            }
        }

        private void Select(string name)
        {
            ListViewItem row = List().Items.Cast<ListViewItem>().First(item => item.SubItems[2].Text == name);
            row.Selected = true;
        }

        private string Mode(string name)
        {
            return List().Items.Cast<ListViewItem>().First(item => item.SubItems[2].Text == name).SubItems[9].Text;
        }

        [Fact]
        public void BootModeFirmwareAndNormalModeFollowTheModuleMode()
        {
            Select("DEMO-SENSOR");
            Assert.Equal(new[] { false, true, false }, Menu().Cast<ToolStripItem>().Take(3).Select(i => i.Enabled));

            Menu()[1].PerformClick();
            TestEnvironment.Tick(panel);
            Assert.Equal("Boot", Mode("DEMO-SENSOR"));
            Assert.Equal(new[] { true, false, true }, Menu().Cast<ToolStripItem>().Take(3).Select(i => i.Enabled));

            File.WriteAllLines("firmware.hex", new[] { ":10010000214601360121470136007EFE09D2190140", ":00000001FF" });
            File.WriteAllLines("firmware.txt", new[] { "not a hex file" });
            ErrorHandler.ClearError();
            TestEnvironment.Answer(() => Menu()[2].PerformClick(), box => TestEnvironment.ChooseFile(box, Path.GetFullPath("firmware.hex")));
            Assert.Equal("", TestEnvironment.Status(form));
            TestEnvironment.Answer(() => Menu()[2].PerformClick(), box => TestEnvironment.ChooseFile(box, Path.GetFullPath("firmware.txt")));
            Assert.Equal("Fehler", TestEnvironment.Status(form));

            Menu()[0].PerformClick();
            TestEnvironment.Tick(panel);
            Assert.Equal("Normal", Mode("DEMO-SENSOR"));
            ErrorHandler.ClearError();
            Select("DEMO-SENSOR");
            TestEnvironment.Answer(() => TestEnvironment.Call(panel, "loadFirmwareToolStripMenuItem_Click", null, EventArgs.Empty),
                box => TestEnvironment.ChooseFile(box, Path.GetFullPath("firmware.hex")));
            Assert.Equal("Fehler", TestEnvironment.Status(form));
        }

        [Fact]
        public void ExportWritesTheDescriptionFileWithTheChosenOptionsAndShowsTheProgress()
        {
            Select("DEMO-CONTROLLER");
            ToolStripItem dbc = ((ToolStripMenuItem)Menu()[3]).DropDownItems[0];
            Directory.CreateDirectory("export");
            string file = Path.GetFullPath("export/controller.dbc");
            string progress = "";

            TestEnvironment.Answer(() => dbc.PerformClick(), box =>
            {
                if (box is DBCExportForm)
                {
                    return "Export";
                }
                if (box.Text == "Save As")
                {
                    return TestEnvironment.ChooseFile(box, file);
                }
                progress = string.Join(" ", TestEnvironment.Controls(box).Select(c => c.Text));
                return "OK";
            });

            Assert.Equal(new[] { "Name: Demo-Controller", "Signature: 0x00A10001", "Options: 0x00001101" }, File.ReadAllLines(file));
            Assert.Equal(Path.GetFullPath("export"), KlaSettings.GetInstance().DBCFolder);
            Assert.Contains("Creating DBC file... Done!", progress);
        }

        private static uint Mask(string type, Action<DBCExportForm> choose)
        {
            using (DBCExportForm export = new DBCExportForm(type))
            {
                export.Show();
                choose(export);
                TestEnvironment.Press(export, "Export");
                return export.GetOptionMask();
            }
        }

        /// <summary>A click on a check or radio button, which checks it as a user's click does.</summary>
        private static void Click<T>(Control form, string text) where T : ButtonBase
        {
            TestEnvironment.Call(TestEnvironment.Controls(form).OfType<T>().First(b => b.Text == text), "OnClick", EventArgs.Empty);
        }

        [Fact]
        public void OptionMaskIsBuiltFromTheMaskLinesOfEachVariant()
        {
            Assert.Equal(0x00001101u, Mask("DBC", export => { }));
            Assert.Equal(0x00002101u, Mask("DBC", export => Click<RadioButton>(export, "24-Bit DBC-File")));
            Assert.Equal(0x00012002u, Mask("Symbol", export =>
            {
                Click<RadioButton>(export, "Slim ");
                Click<RadioButton>(export, "24-Bit Symbol-File");
                Click<CheckBox>(export, "ModInfo");
            }));
            Assert.Equal(0x00200001u, Mask("DBC", export =>
            {
                Click<RadioButton>(export, "Compressed");
                Click<RadioButton>(export, "16-Bit compressed DBC-File");
            }));
            Assert.Equal(0x21040004u, Mask("A2L", export =>
            {
                ComboBox[] boxes = TestEnvironment.Controls(export).OfType<ComboBox>().ToArray();
                boxes[0].SelectedItem = "Zip";
                boxes[1].SelectedItem = "V171";
                Click<CheckBox>(export, "Measurements");
            }));
        }
    }
}
