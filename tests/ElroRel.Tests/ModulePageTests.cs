/*
 * Drives the module page of the main window against the module interface singleton. Values written
 * into the module's memory must appear in the parameter controls after a page tick, and entries
 * typed or picked in the controls must reach that memory. The tests also check the command
 * buttons, the measurement page and the ways back to the device list. Each test sets the user
 * level, starts the window with the Demo-Controller module, then alternates writes through
 * MelvatecModInt with tab selection and TestEnvironment.Tick, because the controls refresh on
 * ticks. Helpers find a parameter's component by its Param name and the n-th child control of a
 * type inside it.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ElroRel.Tests
{
    public class ModulePageTests : IDisposable
    {
        private MainForm form;

        public ModulePageTests()
        {
            TestEnvironment.Start();
        }

        public void Dispose()
        {
            form.Dispose();
        }

        /// <summary>
        /// The level is set before the window starts, since the controls take their enabled state
        /// from the level they are built with, as the DEFAULT and OPERATOR runs below show.
        /// </summary>
        private void Start(UserLevel level)
        {
            Data.GetInstance().ToolUser.CurrentUserLevel = level;
            form = TestEnvironment.StartWithModule("Demo-Controller");
        }

        /// <summary>
        /// Takes the first component whose parameter has that name, and throws if the page has
        /// none.
        /// </summary>
        private ParamComponent Component(string name)
        {
            return TestEnvironment.Controls(form).OfType<ParamComponent>().First(c => c.GetParam().Name == name);
        }

        /// <summary>
        /// index picks among several children of the same type inside one component.
        /// </summary>
        private T Part<T>(string name, int index = 0)
        {
            return TestEnvironment.Controls(Component(name)).OfType<T>().ElementAt(index);
        }

        /// <summary>The module's own value changes, as the stand-in's data memory holds it.</summary>
        private void SetModule(string name, long value)
        {
            // The value passes through uint, so a negative keeps its two's-complement bits: -5
            // becomes 4294967291, while 3000000000 fits unchanged.
            Param param = Component(name).GetParam();
            MelvatecModInt.GetInstance().WriteValue(param.Address, param.Type, (uint)value);
        }

        private int ReadModule(string name)
        {
            int value;
            Param param = Component(name).GetParam();
            // The raw value arrives as int, and the checks cast signed 16-bit results to short,
            // which maps 65286 back to -250.
            MelvatecModInt.GetInstance().ReadValue(param.Address, param.Type, out value);
            return value;
        }

        /// <summary>
        /// Selecting a tab alone does not fill it, because each Tick gives the page one update
        /// pass; pages with references or many channels need several.
        /// </summary>
        private void ShowPage(int index, int ticks = 1)
        {
            ((TabControl)TestEnvironment.Get(form, "tabControl")).SelectedIndex = index;
            for (int i = 0; i < ticks; i++)
            {
                TestEnvironment.Tick(form);
            }
        }

        /// <summary>Types into a range field and leaves it with the given key, as RangeParamComponent handles them.</summary>
        private TextBox Enter(string name, string text, Keys key = Keys.Enter)
        {
            ParamComponent component = Component(name);
            TextBox textBox = Part<TextBox>(name);
            // Calls the component's handlers in the order a user causes them: enter the field,
            // change the text, press the key.
            TestEnvironment.Call(component, "OnEnter", textBox, EventArgs.Empty);
            textBox.Text = text;
            TestEnvironment.Call(component, "OnKeyDown", textBox, new KeyEventArgs(key));
            // Only Enter is followed by leaving the field, so that after Escape the restored text
            // can still be read from the focused box.
            if (key == Keys.Enter)
            {
                TestEnvironment.Call(component, "OnLeave", textBox, EventArgs.Empty);
            }
            return textBox;
        }

        [Fact]
        public void RangeFieldsShowTheModuleValuesInTheirWidthSignAndFormat()
        {
            Start(UserLevel.OPERATOR);
            // Covers widths and signs: OFFSET and TRIM show -5 as signed values, COUNTER needs the
            // full unsigned 32 bits, and POSITION is a negative 32-bit value.
            SetModule("SPEED", 1234);
            SetModule("OFFSET", -5);
            SetModule("TRIM", -5);
            SetModule("COUNTER", 3000000000);
            SetModule("POSITION", -70000);
            // ADDRESS shows four hex digits and SERIAL_CODE eight, so 0xABCD is padded to
            // 0x0000ABCD.
            SetModule("ADDRESS", 0x1A2B);
            SetModule("SERIAL_CODE", 0xABCD);
            Param gain = Component("GAIN_FACTOR").GetParam();
            MelvatecModInt.GetInstance().WriteValueFloat(gain.Address, gain.Type, 12.5f);
            Param name = Component("DEVICE_NAME").GetParam();
            // The string is written with a terminator into a 16-character field, and the check
            // below trims any trailing zero characters the box keeps.
            MelvatecModInt.GetInstance().WriteStringValue(name.Address, name.Type, "Pump\0", 16);

            ShowPage(0);

            Assert.Equal("1234", Part<TextBox>("SPEED").Text);
            Assert.Equal("-5", Part<TextBox>("OFFSET").Text);
            Assert.Equal("-5", Part<TextBox>("TRIM").Text);
            Assert.Equal("3000000000", Part<TextBox>("COUNTER").Text);
            Assert.Equal("-70000", Part<TextBox>("POSITION").Text);
            Assert.Equal("0x1A2B", Part<TextBox>("ADDRESS").Text);
            Assert.Equal("0x0000ABCD", Part<TextBox>("SERIAL_CODE").Text);
            Assert.Equal("12.5", Part<TextBox>("GAIN_FACTOR").Text);
            Assert.Equal("Pump", Part<TextBox>("DEVICE_NAME").Text.TrimEnd('\0'));
            // FIRMWARE's box is disabled even at operator level.
            Assert.False(Part<TextBox>("FIRMWARE").Enabled);

            // A later change in the module reaches the field on the next tick alone, without
            // selecting the page again.
            SetModule("SPEED", 99);
            TestEnvironment.Tick(form);
            Assert.Equal("99", Part<TextBox>("SPEED").Text);
        }

        [Fact]
        public void ListsChoicesAndMasksShowTheModuleValuesAndReferencesChangeThem()
        {
            Start(UserLevel.OPERATOR);
            SetModule("MODE", 5);
            SetModule("ENABLE", 0);
            SetModule("FILTER", 2);
            SetModule("ALARMS", 5);
            SetModule("LEVEL", 50);
            SetModule("TRIM", 3);

            // Three ticks let the references between parameters settle before the checks.
            ShowPage(1, 3);

            Assert.Equal("5", Part<ComboBox>("MODE").Text);
            // ENABLE 0 checks the first of its two radio buttons.
            Assert.Equal(new[] { true, false }, TestEnvironment.Controls(Component("ENABLE")).OfType<RadioButton>().Select(r => r.Checked));
            Assert.Equal("Hoch", Part<ComboBox>("FILTER").Text);
            // ALARMS 5 has bits 0 and 2 set, so the first and third boxes are checked.
            Assert.Equal(new[] { true, false, true, false }, TestEnvironment.Controls(Component("ALARMS")).OfType<CheckBox>().Select(c => c.Checked));
            // A and B rewrite the choice texts; C shows the limit view-only while ENABLE is off.
            Assert.Equal("50:3:x1", Part<ComboBox>("GAIN_SELECT").Items[0]);
            Assert.False(Part<TextBox>("LIMIT").Enabled);

            SetModule("ENABLE", 1);
            ShowPage(1, 2);
            Assert.True(Part<TextBox>("LIMIT").Enabled);

            // Shown to a default user, the limit stays view-only whatever the reference says.
            form.Dispose();
            string description = "Config/Devices/Controller/0x00A10001.dat";
            // Removes the USER=OPERATOR line before LIMIT's type in the device description on
            // disk, which the next start reads.
            File.WriteAllText(description, File.ReadAllText(description).Replace("USER=OPERATOR\nTYPE=UINT\nREFC", "TYPE=UINT\nREFC"));
            Start(UserLevel.DEFAULT);
            SetModule("ENABLE", 1);
            ShowPage(1, 3);
            Assert.False(Part<TextBox>("LIMIT").Enabled);
        }

        [Fact]
        public void RangeEntriesAreCheckedAgainstMinAndMaxAndWritten()
        {
            Start(UserLevel.OPERATOR);
            SetModule("OFFSET", 10);
            ShowPage(0);

            // 900 is above OFFSET's maximum of 500: the field turns red, the status names the
            // limit, and the module keeps 10.
            TextBox offset = Enter("OFFSET", "900");
            Assert.Equal(Color.IndianRed, offset.BackColor);
            Assert.Equal("Wert zu groß, das Maximum ist 500", TestEnvironment.Status(form));
            Assert.Equal(10, ReadModule("OFFSET"));
            // -501 is one below the minimum of -500.
            Enter("OFFSET", "-501");
            Assert.Equal("Wert zu klein, das Minimum ist -500", TestEnvironment.Status(form));

            Enter("OFFSET", "-250");
            Assert.Equal(Color.White, offset.BackColor);
            Assert.Equal(-250, (short)ReadModule("OFFSET"));
            Assert.Equal("", TestEnvironment.Status(form));

            // Escape that reaches the focused field restores its text, and the module keeps its value.
            DateTime until = DateTime.Now.AddSeconds(10);
            while (!offset.Focused && DateTime.Now < until)
            {
                offset.Focus();
                Application.DoEvents();
            }
            Enter("OFFSET", "77", Keys.Escape);
            Assert.Equal("-250", offset.Text);
            Assert.Equal(-250, (short)ReadModule("OFFSET"));

            // 0x7FFF is accepted and 0x8000 refused, so ADDRESS's range ends one below 0x8000.
            Enter("ADDRESS", "0x7FFF");
            Assert.Equal(0x7FFF, ReadModule("ADDRESS"));
            Assert.Equal(Color.IndianRed, Enter("ADDRESS", "0x8000").BackColor);

            // Text that is no number is refused like an out-of-range value.
            Assert.Equal(Color.IndianRed, Enter("GAIN_FACTOR", "abc").BackColor);
            Enter("GAIN_FACTOR", "2.5");
            float gain;
            // Read back as KD_FLOAT so that the stored bits are compared as a float.
            MelvatecModInt.GetInstance().ReadValueFloat(Component("GAIN_FACTOR").GetParam().Address, ParamType.KD_FLOAT, out gain);
            Assert.Equal(2.5f, gain);
            Enter("DEVICE_NAME", "Valve");
            Assert.Equal("Valve", MelvatecModInt.GetInstance().GetParamValue(Component("DEVICE_NAME").GetParam()).TrimEnd('\0'));
        }

        [Fact]
        public void ChoicesAndBitMasksAreWrittenAtOnce()
        {
            Start(UserLevel.OPERATOR);
            ShowPage(1);

            // Each change below is written the moment the control changes, with no Enter and no
            // tick.
            Part<ComboBox>("MODE").SelectedIndex = 3;
            TestEnvironment.Controls(Component("ENABLE")).OfType<RadioButton>().Last().Checked = true;
            Part<ComboBox>("FILTER").SelectedIndex = 1;
            CheckBox[] alarms = TestEnvironment.Controls(Component("ALARMS")).OfType<CheckBox>().ToArray();
            alarms[0].Checked = false;
            alarms[2].Checked = false;
            alarms[1].Checked = true;
            alarms[3].Checked = true;

            // Index 3 of MODE's list holds the value 5, so a list index is not the value itself.
            Assert.Equal(5, ReadModule("MODE"));
            Assert.Equal(1, ReadModule("ENABLE"));
            Assert.Equal(1, ReadModule("FILTER"));
            // Boxes 1 and 3 checked give 2 | 8, that is 10.
            Assert.Equal(2 | 8, ReadModule("ALARMS"));
        }

        private Button CommandButton(string text)
        {
            return TestEnvironment.Controls((Control)TestEnvironment.Get(form, "buttonPanel")).OfType<Button>().First(b => b.Text == text);
        }

        [Fact]
        public void CommandsAreSentAfterTheirWarningsAndReported()
        {
            Start(UserLevel.DEFAULT);
            // A default user gets the Reset button disabled; the window is then replaced by one
            // started at operator level.
            Assert.False(CommandButton("Reset").Enabled);
            form.Dispose();

            Start(UserLevel.OPERATOR);
            CommandButton("Reset").PerformClick();
            Assert.Equal("Befehl Reset ausgeführt", TestEnvironment.Status(form));

            ErrorHandler.ClearError();
            // Clears any earlier error, so the empty status after Cancel shows that the canceled
            // command sent nothing.
            string asked = TestEnvironment.Answer(() => CommandButton("Speichern").PerformClick(), box => "Cancel");
            Assert.Contains("Die Parameter werden im Modul gespeichert", asked);
            Assert.Equal("", TestEnvironment.Status(form));
            TestEnvironment.Answer(() => CommandButton("Speichern").PerformClick(), box => "OK");
            Assert.Equal("Befehl Speichern ausgeführt", TestEnvironment.Status(form));

            asked = TestEnvironment.Answer(() => CommandButton("Booten").PerformClick(), box => "OK");
            Assert.Contains("Das Modul wechselt in den Bootmodus", asked);
            Assert.Equal("Befehl Booten ausgeführt", TestEnvironment.Status(form));

            // The set-time command writes the computer's clock as BCD, then sends its command pair.
            SetModule("YEAR", 0);
            TestEnvironment.Answer(() => CommandButton("Zeit setzen").PerformClick(), box => "OK");
            Assert.Equal("Befehl Zeit setzen ausgeführt", TestEnvironment.Status(form));
            // BCD is checked by reading the decimal digits as hex: month 11 is stored as 0x11,
            // that is 17.
            Assert.Equal(Convert.ToInt32((DateTime.Now.Year % 100).ToString(), 16), ReadModule("YEAR"));
            Assert.Equal(Convert.ToInt32(DateTime.Now.Month.ToString(), 16), ReadModule("MONTH"));
            // DAY holds DayOfWeek plus one, so Sunday, which DayOfWeek counts as 0, is stored as
            // 1.
            Assert.Equal((int)DateTime.Now.DayOfWeek + 1, ReadModule("DAY"));
        }

        [Fact]
        public void MeasurementLinesAreFilledOneChannelPerTick()
        {
            Start(UserLevel.DEFAULT);
            SetModule("SPEED", 1234);
            TabControl tabs = (TabControl)TestEnvironment.Get(form, "tabControl");

            // The last tab holds sixteen channel lines and each tick fills one, so 16 ticks fill
            // them all.
            ShowPage(tabs.TabCount - 1, 16);

            Label[] lines = (Label[])TestEnvironment.Get(form, "labelChannel");
            Assert.Equal("Kanal 0: Data 0x0000 = 1234", lines[0].Text);
            // Channel 15 sits at 0x001E, two address units per channel, and its value is taken
            // from the label itself because it is not set here.
            Assert.Equal("Kanal 15: Data 0x001E = " + (lines[15].Text.Split(' ').Last()), lines[15].Text);
            Assert.All(lines, line => Assert.StartsWith("Kanal", line.Text));
        }

        private bool DeviceListShown()
        {
            // The list counts as shown only while its panel is visible and the module's split view
            // is hidden.
            return ((Control)TestEnvironment.Get(form, "deviceSelectPanel")).Visible && !((Control)TestEnvironment.Get(form, "splitContainer1")).Visible;
        }

        [Fact]
        public void ReturnButtonEscapeKeyAndLostConnectionBringBackTheDeviceList()
        {
            Start(UserLevel.DEFAULT);
            CommandButton("Zurück").PerformClick();
            Assert.True(DeviceListShown());

            // Opens the module again through the list's private double-click handler.
            TestEnvironment.Call(TestEnvironment.Get(form, "deviceSelectPanel"), "listView1_DoubleClick", null, EventArgs.Empty);
            Assert.False(DeviceListShown());
            DateTime until = DateTime.Now.AddSeconds(10);
            // Waits up to ten seconds for some form to become active before the key message goes
            // to the filter.
            while (Form.ActiveForm == null && DateTime.Now < until)
            {
                Application.DoEvents();
            }
            Message escape = Message.Create(form.Handle, 0x0100, (IntPtr)27, IntPtr.Zero);
            // A true result from PreFilterMessage means the filter consumed the key message, and
            // the window must be back at the list.
            Assert.True(((IMessageFilter)TestEnvironment.Get(form, "hook")).PreFilterMessage(ref escape));
            Assert.True(DeviceListShown());

            TestEnvironment.Call(TestEnvironment.Get(form, "deviceSelectPanel"), "listView1_DoubleClick", null, EventArgs.Empty);
            // After the interface connection ends, two ticks bring the window back to the list and
            // reset its module label.
            MelvatecModInt.GetInstance().Exit();
            TestEnvironment.Tick(form);
            TestEnvironment.Tick(form);
            Assert.True(DeviceListShown());
            Assert.Equal("Modul auswählen", ((ToolStripStatusLabel)TestEnvironment.Get(form, "toolStripModul")).Text);
        }
    }
}
