/*
 * Checks the settings dialog: user-level changes guarded by passwords, changing the current
 * level's password, switching the language, and writing interface settings back into the sections
 * of KlaModInt.dat. Most tests open a MainForm first and then a SettingsForm. They set the
 * dialog's private controls through TestEnvironment.Get, press OK through the private butOK_Click
 * handler, and then read the file on disk. Password dialogs are answered by typing into the text
 * boxes of whichever box appears.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace ElroRel.Tests
{
    public class SettingsTests : IDisposable
    {
        private MainForm form;
        private SettingsForm settings;

        public SettingsTests()
        {
            TestEnvironment.Start();
        }

        public void Dispose()
        {
            // Either field may still be null, since the language test never opens a SettingsForm
            // of its own and a test can fail before it assigns.
            settings?.Dispose();
            form?.Dispose();
        }

        /// <summary>
        /// Stores passwords of the test's own for the operator and system levels, encoded by
        /// User's own encoding, as the settings file keeps them.
        /// </summary>
        private static void SetOwnPasswords()
        {
            // EncodePassword is private, so it is fetched by reflection and invoked on the current
            // user.
            MethodInfo encode = typeof(User).GetMethod("EncodePassword", BindingFlags.Instance | BindingFlags.NonPublic);
            KlaSettings.GetInstance().Operator = (long)encode.Invoke(Data.GetInstance().ToolUser, new object[] { "op-pass" });
            KlaSettings.GetInstance().System = (long)encode.Invoke(Data.GetInstance().ToolUser, new object[] { "sys-pass" });
            // Clears Data's private static instance field, so the next Data.GetInstance does not
            // return the user made before the passwords changed.
            typeof(Data).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        }

        private void Open()
        {
            // Shown as Program shows it: its timer waits for the window before it reads the module.
            form = new MainForm();
            form.Show();
            settings = new SettingsForm();
        }

        private T Field<T>(string name)
        {
            return (T)TestEnvironment.Get(settings, name);
        }

        /// <summary>
        /// Fills the first text box with the given password and, in a change-password box, the
        /// second with new-pass; a box with no text field is a plain message and only gets OK.
        /// </summary>
        private static string TypePassword(Form box, string password)
        {
            TextBox[] boxes = TestEnvironment.Controls(box).OfType<TextBox>().ToArray();
            if (boxes.Length == 0)
            {
                return "OK";
            }
            boxes[0].Text = password;
            if (boxes.Length > 1)
            {
                boxes[1].Text = "new-pass";
            }
            return "OK";
        }

        [Fact]
        public void RaisingTheLevelAsksThePasswordAndLoweringAppliesAtOnce()
        {
            SetOwnPasswords();
            Open();
            ComboBox level = Field<ComboBox>("comboUserlevel");

            // Index 1 is the operator level, and a wrong password keeps DEFAULT and puts the list
            // back at index 0.
            string shown = TestEnvironment.Answer(() => level.SelectedIndex = 1, box => TypePassword(box, "wrong"));
            Assert.Contains("Falsches Passwort", shown);
            Assert.Equal(UserLevel.DEFAULT, Data.GetInstance().ToolUser.CurrentUserLevel);
            Assert.Equal(0, level.SelectedIndex);

            // Index 2 is the system level, which needs its own password, so the operator password
            // is refused.
            TestEnvironment.Answer(() => level.SelectedIndex = 2, box => TypePassword(box, "op-pass"));
            Assert.Equal(UserLevel.DEFAULT, Data.GetInstance().ToolUser.CurrentUserLevel);
            TestEnvironment.Answer(() => level.SelectedIndex = 2, box => TypePassword(box, "sys-pass"));
            Assert.Equal(UserLevel.SYSTEM, Data.GetInstance().ToolUser.CurrentUserLevel);

            // Lowering the level shows no dialog, so Answer returns empty, and the new level
            // applies at once.
            Assert.Equal("", TestEnvironment.Answer(() => level.SelectedIndex = 1, box => "OK"));
            Assert.Equal(UserLevel.OPERATOR, Data.GetInstance().ToolUser.CurrentUserLevel);
        }

        [Fact]
        public void ChangedPasswordOfTheCurrentLevelWorksFromThenOn()
        {
            SetOwnPasswords();
            Open();
            // Raises the level to operator first, because the password being changed is the one of
            // the current level.
            TestEnvironment.Answer(() => Field<ComboBox>("comboUserlevel").SelectedIndex = 1, box => TypePassword(box, "op-pass"));

            string shown = TestEnvironment.Answer(() => TestEnvironment.Call(settings, "butChangePassword_Click", null, EventArgs.Empty), box => TypePassword(box, "wrong"));
            Assert.Contains("Falsches Passwort", shown);
            shown = TestEnvironment.Answer(() => TestEnvironment.Call(settings, "butChangePassword_Click", null, EventArgs.Empty), box => TypePassword(box, "op-pass"));
            Assert.Contains("Das Passwort wurde geändert", shown);

            // A new User reads the stored passwords, so this check covers the saved value and not
            // just the dialog's user object.
            User next = new User();
            Assert.True(next.PasswordValid(UserLevel.OPERATOR, "new-pass"));
            Assert.False(next.PasswordValid(UserLevel.OPERATOR, "op-pass"));
        }

        [Fact]
        public void NewLanguageIsAnnouncedInItsOwnTextsAndUsedAtTheNextStart()
        {
            form = new MainForm();
            form.Show();
            string shown = TestEnvironment.Answer(() => TestEnvironment.Call(form, "settingsToolStripMenuItem1_Click", null, EventArgs.Empty), box =>
            {
                // Only the settings dialog gets the language pick; every box, the announcement
                // included, is answered with OK.
                if (box is SettingsForm)
                {
                    ComboBox language = (ComboBox)TestEnvironment.Get(box, "comboLang");
                    language.SelectedIndex = language.Items.IndexOf("English");
                }
                return "OK";
            });

            Assert.Contains("The language has been changed to English", shown);
            // The language is stored as the short code ENG.
            Assert.Equal("ENG", KlaSettings.GetInstance().Language);
            form.Dispose();
            TestEnvironment.NextStart();
            form = new MainForm();
            // The new window takes its menu texts from the stored language without being shown.
            Assert.Equal("File", ((MenuStrip)TestEnvironment.Get(form, "menuStrip1")).Items[0].Text);
        }

        private string[] InterfaceFile()
        {
            return File.ReadAllLines("Config/Config/KlaModInt.dat");
        }

        [Fact]
        public void InterfaceSettingsAreWrittenBackInTheirGroupsAndTheInterfaceRestarts()
        {
            Open();
            // Sets one control of each interface group before OK: serial port 5, all-auto mode,
            // the CAN baud rate, the third CAN identifier, the second ethernet link with its
            // address family and broadcast address, and the group.
            Field<List<TextBox>>("serialTxt")[0].Text = "5";
            Field<CheckBox>("autoAll").Checked = true;
            Field<ComboBox>("comboCanBaudrate").SelectedIndex = 1;
            Field<List<TextBox>>("canChannelTxt")[2].Text = "1a";
            Field<ComboBox>("ethernet1Combo").SelectedIndex = 2;
            Field<ComboBox>("familyEth2Combo").SelectedIndex = 1;
            Field<TextBox>("broadcastAddr2Txt").Text = "10.1.2.255";
            Field<TextBox>("groupTxt").Text = "7";
            // Consumes the changed flag first, so the true result after OK comes from the
            // interface restart.
            MelvatecModInt.GetInstance().DeviceListChanged();

            TestEnvironment.Call(settings, "butOK_Click", null, EventArgs.Empty);

            Assert.Equal(DialogResult.OK, settings.DialogResult);
            string[] lines = InterfaceFile();
            // The first five lines are the serial section: box 5 becomes Com5, the next entry
            // keeps Com3, and an empty line closes the section.
            Assert.Equal("[Serial]|SERIAL = AutoAll|SERIAL_0 = Com5|SERIAL_1 = Com3|", string.Join("|", lines.Take(5)));
            // The box past CAN1 reaches the file as well.
            Assert.Equal(new[] { "[PeakCan]", "BAUDRATE = 250", "CHANNEL_0 = 0x0100", "CHANNEL_1 = 0x0200", "CHANNEL_2 = 0x001A", "CHANNEL_3 = " },
                lines.SkipWhile(l => l != "[PeakCan]").Take(6));
            // ethernet1Combo at index 2 is written as TCP_1 = Ethernet2.
            Assert.Contains("TCP_1 = Ethernet2", lines);
            // Family index 1 is written as IPv6, and the adaptor line stays empty.
            Assert.Equal(new[] { "[Ethernet2]", "BroadcastFamily = IPv6", "BroadcastAdaptor = ", "BroadcastAddr = 10.1.2.255" },
                lines.SkipWhile(l => l != "[Ethernet2]").Take(4));
            Assert.Contains("GROUP = 7", lines);
            Assert.Contains("DEVICE_2 = 0x00C30003, Controller".Replace("Controller", "Gateway"), lines);
            // The stand-in reports the list as changed once after each Init.
            Assert.True(MelvatecModInt.GetInstance().DeviceListChanged());
        }

        [Fact]
        public void InvalidIpAddressIsRefusedAndNothingIsWritten()
        {
            Open();
            string before = string.Join("\n", InterfaceFile());
            Field<TextBox>("groupTxt").Text = "9";
            // 300 is above 255, so the address is refused, and the group typed before it must not
            // reach the file either.
            Field<TextBox>("broadcastAddr1Txt").Text = "300.1.1.1";

            TestEnvironment.Call(settings, "butOK_Click", null, EventArgs.Empty);

            // DialogResult stays None, so the dialog would remain open.
            Assert.Equal(DialogResult.None, settings.DialogResult);
            Assert.Equal("Ungültige IP-Adresse", TestEnvironment.Status(form));
            Assert.Equal(before, string.Join("\n", InterfaceFile()));
        }

        [Fact]
        public void CanIdTextRuleAcceptsHexAndDecimalAndWritesFourHexDigits()
        {
            Open();
            TextBox id = Field<List<TextBox>>("canChannelTxt")[0];
            // Pairs of typed text and text after leaving the box: decimal 100 becomes 0x0064, bare
            // hex 1a becomes 0x001A, 0x7ff is padded to 0x07FF, a lone 0x empties the box, and x0
            // reads as zero.
            foreach (var entry in new[] { new[] { "100", "0x0064" }, new[] { "1a", "0x001A" }, new[] { "0x7ff", "0x07FF" }, new[] { "0x", "" }, new[] { "x0", "0x0000" } })
            {
                id.Text = entry[0];
                TestEnvironment.Call(settings, "canChannelTxt_Leave", id, EventArgs.Empty);
                Assert.Equal(entry[1], id.Text);
            }

            id.Text = "0";
            // x may be typed because it belongs to the 0x prefix, while g is no hex digit and is
            // swallowed.
            KeyPressEventArgs x = new KeyPressEventArgs('x');
            TestEnvironment.Call(settings, "canChannelTxt_KeyPress", id, x);
            KeyPressEventArgs g = new KeyPressEventArgs('g');
            TestEnvironment.Call(settings, "canChannelTxt_KeyPress", id, g);
            Assert.False(x.Handled);
            Assert.True(g.Handled);
        }

        [Fact]
        public void VectorDetectsTheCanDevicesWithTheirCanChannelsAndSelectsTheStoredOne()
        {
            Open();
            ComboBox device = Field<ComboBox>("canDeviceNameCombo");
            ComboBox channel = Field<ComboBox>("canDeviceChannelCombo");

            // Choosing index 4 writes the CAN line to the file at once and runs device detection,
            // which fills both lists.
            Field<ComboBox>("comboCanDevice").SelectedIndex = 4;

            Assert.Contains("CAN = Vector", InterfaceFile());
            Assert.Equal(new object[] { "VN1630A  SN: 12345", "VN1610  SN: 23456", "VN1611  SN: 34567" }, device.Items.Cast<object>());
            // Only CAN channels are listed, so channel 3 is missing from the list.
            Assert.Equal(new object[] { "Channel 1", "Channel 2", "Channel 4" }, channel.Items.Cast<object>());
            Assert.Equal("Channel 2", channel.Text);

            device.SelectedIndex = 1;
            channel.SelectedIndex = 0;
            // Channel 1 is stored as CHANNEL = 0, and the device is stored as its serial number
            // alone.
            TestEnvironment.Call(settings, "butOK_Click", null, EventArgs.Empty);
            Assert.Equal(new[] { "[Vector]", "BAUDRATE = 500", "SERIALNUMBER = 23456", "CHANNEL = 0" },
                InterfaceFile().SkipWhile(l => l != "[Vector]").Take(4));

            TestEnvironment.Call(settings, "canDeviceDetectBtn_Click", null, EventArgs.Empty);
            // Detecting again selects the first device, at index 0.
            Assert.Equal(0, device.SelectedIndex);

            // A channel after one that is no CAN channel comes back on reopening, and OK keeps it.
            channel.SelectedItem = "Channel 4";
            TestEnvironment.Call(settings, "butOK_Click", null, EventArgs.Empty);
            string[] chosen = InterfaceFile();
            // Channel 4 is stored as 3, its number minus one, and not as its list position 2.
            Assert.Contains("CHANNEL = 3", chosen);
            settings.Dispose();
            settings = new SettingsForm();
            Assert.Equal("Channel 4", Field<ComboBox>("canDeviceChannelCombo").Text);
            TestEnvironment.Call(settings, "butOK_Click", null, EventArgs.Empty);
            Assert.Equal(chosen, InterfaceFile());

            // A device without CAN channels lists none, and OK keeps the stored channel.
            settings.Dispose();
            settings = new SettingsForm();
            Field<ComboBox>("canDeviceNameCombo").SelectedIndex = 2;
            // The third device has no CAN channels, so the channel list is empty, and OK keeps the
            // stored CHANNEL = 3.
            Assert.Empty(Field<ComboBox>("canDeviceChannelCombo").Items);
            TestEnvironment.Call(settings, "butOK_Click", null, EventArgs.Empty);
            Assert.Equal(new[] { "SERIALNUMBER = 34567", "CHANNEL = 3" }, InterfaceFile().SkipWhile(l => l != "[Vector]").Skip(2).Take(2));
        }
    }
}
