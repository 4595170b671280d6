/*
 * Edits the user level, the display language and the module-interface parameter list from
 * Data.GetKlaModIntConfig(), covering serial ports, the CAN device, Ethernet connections and
 * broadcast settings. The constructor copies the parameters into the controls in one pass. The CAN
 * device combo's change handler reloads the baud rate, channel IDs and device ID, or the detected
 * hardware for Vector. On OK the broadcast IPs are validated and UpdateKlaModInt writes the
 * control values back into the same parameter objects. Only when something changed is
 * MelvatecModInt shut down, KlaModInt.dat rewritten and the interface initialized again. Keys and
 * groups are matched ignoring case.
 */
using ElroRel.Properties;
using static ElroRel.MelvatecModInt;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace ElroRel
{
    /// <summary>
    /// Dialog whose control values mirror the parameter list. Besides OK, two paths change live
    /// state at once: lowering the user level in comboUserlevel_SelectedIndexChanged, and choosing
    /// Vector, which makes UpdateCanInterface rewrite the CAN entry and restart MelvatecModInt.
    /// Cancel only closes and undoes neither.
    /// </summary>
    public class SettingsForm : Form
    {
        /// <summary>
        /// The tool user whose CurrentUserLevel the level combo reads and, when the level is
        /// lowered, writes directly.
        /// </summary>
        private User user;
        /// <summary>
        /// Language codes from the settings, in the same order as the names added to comboLang, so
        /// a combo index maps straight to a code in GetLanguage.
        /// </summary>
        private StringCollection languages;

        /// <summary>
        /// Number of serial rows built. SERIAL_ parameters past the tenth are neither shown nor
        /// updated.
        /// </summary>
        private const int MaxCOMAvailable = 10;
        /// <summary>
        /// Number of CAN ID rows built. When saving, they hold CHANNEL_0 to CHANNEL_5 of the
        /// selected device's group.
        /// </summary>
        private const int MaxCANChannelsAvailable = 6;
        /// <summary>
        /// Value written to the SERIAL parameter: "AutoFtDi", "AutoAll", or empty when neither box
        /// is ticked. The two check box handlers keep it in step with the boxes.
        /// </summary>
        private string AutoSerial = "";
        /// <summary>
        /// Relative folder that WriteNewKlaModIntFile uses when the base directory is ".".
        /// </summary>
        private const string klaModIntPath = "\\Config\\Config\\";
        /// <summary>
        /// Devices from the last detection, in the same order as the canDeviceNameCombo items, so a
        /// combo index selects a device. It stays null until Vector is chosen or Detect is pressed.
        /// </summary>
        private List<CanDevice> canDevices = null;
        private bool isVectorInit = true;

        private IContainer components;
        private GroupBox mainConfigGroupBox;
        private GroupBox buttonsGroupBox;
        private GroupBox serialGroupBox;
        private GroupBox canGroupBox;
        private GroupBox ethernetGroupBox;

        private CheckBox autoFTDI;
        private CheckBox autoAll;

        /// <summary>
        /// Ten label and text box pairs, indexed alike. A row becomes visible only when the
        /// constructor finds a SERIAL_ parameter for it, in parameter order.
        /// </summary>
        private List<Label> serialLbl;
        private List<TextBox> serialTxt;

        /// <summary>
        /// Scratch references used only while InitializeComponent builds the serial rows. Each new
        /// control is kept in serialLbl or serialTxt.
        /// </summary>
        private Label auxSerialLbl;
        private TextBox auxSerialTxt;

        private Label canDeviceLbl;
        private Label canBaudrateLbl;
        private ComboBox comboCanDevice;
        private ComboBox comboCanBaudrate;

        /// <summary>
        /// Scratch references used only while InitializeComponent builds the CAN ID rows, which are
        /// then kept in canChannelLbl and canChannelTxt.
        /// </summary>
        private Label auxCanChannelLbl;
        private TextBox auxCanChannelTxt;

        /// <summary>
        /// Six CAN ID rows. Saving pairs row j with the key CHANNEL_j, while loading fills the rows
        /// in the order the CHANNEL_ keys appear.
        /// </summary>
        private List<Label> canChannelLbl;
        private List<TextBox> canChannelTxt;

        private Label canDeviceIdLbl;
        private ComboBox canDeviceIdCombo;

        /// <summary>
        /// Characters a CAN ID box accepts besides control keys. The check runs after lowercasing,
        /// so A to F are allowed too.
        /// </summary>
        private char[] hexChars = new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'a', 'b', 'c', 'd', 'e', 'f' };

        private Button butCancel;
        private Button butOK;

        private ComboBox comboUserlevel;

        private Label label1;
        private Button butChangePassword;
        private Label label;
        private ComboBox comboLang;
        private Label connection0Lbl;
        private Label connection1Lbl;
        private Label connection2Lbl;
        private Label connection3Lbl;
        private ComboBox ethernet0Combo;
        private ComboBox ethernet1Combo;
        private ComboBox ethernet2Combo;
        private ComboBox ethernet3Combo;
        private GroupBox ethernet1GroupBox;
        private Label familyLbl;
        private Label broadcastAdapter1Lbl;
        private Label broadcastAddr1Lbl;
        private Label broadcastService1Lbl;
        private ComboBox familyCombo;
        private TextBox broadcastAdapter1Txt;
        private TextBox broadcastAddr1Txt;
        private TextBox broadcastService1Txt;
        private TextBox groupTxt;
        private Label groupLbl;
        private GroupBox groupBox1;
        private Label familyEth2Lbl;
        private Label broadcastAdapter2Lbl;
        private Label broadcastService2Lbl;
        private TextBox broadcastAdapter2Txt;
        private TextBox broadcastService2Txt;
        private ComboBox familyEth2Combo;
        /// <summary>
        /// Vector-only pair: the detected devices, and then the CAN channels of the one selected.
        /// </summary>
        private ComboBox canDeviceNameCombo;
        private ComboBox canDeviceChannelCombo;
        private Label vectorCanDeviceNameLbl;
        private Label vectorCanDeviceChannelLbl;
        private Button canDeviceDetectBtn;
        private TextBox broadcastAddr2Txt;
        private Label broadcastAddr2Lbl;

        /// <summary>
        /// Builds the controls, then copies the stored parameters into them in one pass over the
        /// list. Setting a combo's SelectedIndex or a check box here raises its change handler. So
        /// comboCanDevice_SelectedIndexChanged already loads the baud rate and channels, and for
        /// Vector runs device detection, while this loop is still running.
        /// </summary>
        public SettingsForm()
        {
            InitializeComponent();

            comboUserlevel.Items.AddRange(new object[]{
                "DEFAULT",
                "OPERATOR",
                "SYSTEM"});

            user = Data.GetInstance().ToolUser;
            // Selecting the current level raises comboUserlevel_SelectedIndexChanged with an equal
            // level, which just stores it again. The cast assumes the combo positions match the
            // UserLevel values.
            comboUserlevel.SelectedIndex = (int)user.CurrentUserLevel;

            languages = Properties.Settings.Default.Languages;

            // Names and codes are walked by the same index, so LanguageNames needs at least as
            // many entries as Languages. If no code matches the current language, no entry is
            // selected.
            for (int i = 0; i < languages.Count; i++)
            {
                if (Properties.Settings.Default.LanguageNames[i].Equals("German"))
                {
                    // Renames the German entry in the in-memory settings collection, so the list
                    // shows the native name.
                    Properties.Settings.Default.LanguageNames[i] = "Deutsch";
                }
                comboLang.Items.Add(Properties.Settings.Default.LanguageNames[i]);
                if (KlaSettings.GetInstance().Language.Equals(languages[i]))
                {
                    comboLang.SelectedIndex = i;
                }
            }

            // Separate counters for the serial rows and the CAN ID rows. Each advances once for
            // every matching parameter, in list order.
            int nextSerial = 0;
            int nextCan = 0;

            for (int i = 0; i < Data.GetKlaModIntConfig().KlaModIntParameters.Count; i++)
            {
                // The key tests below do not exclude each other; each entry is checked against
                // every pattern in turn.
                if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("SERIAL"))
                {
                    // The two auto modes exclude each other. Any other value, empty included,
                    // leaves both boxes clear and AutoSerial empty.
                    if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.ToUpper().Equals("AUTOFTDI"))
                    {
                        AutoSerial = "AutoFtDi";
                        autoFTDI.Checked = true;
                        autoAll.Checked = false;
                    }
                    else if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.ToUpper().Equals("AUTOALL"))
                    {
                        AutoSerial = "AutoAll";
                        autoFTDI.Checked = false;
                        autoAll.Checked = true;
                    }
                    else
                    {
                        AutoSerial = "";
                        autoFTDI.Checked = false;
                        autoAll.Checked = false;
                    }
                }

                // Uses Contains, not Equals, so every key with SERIAL_ in it claims the next row;
                // the plain SERIAL key does not.
                if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Contains("SERIAL_"))
                {
                    if (nextSerial < MaxCOMAvailable)
                    {
                        // The first three characters are dropped, so "Com5" shows as 5, and
                        // UpdateKlaModInt adds "Com" back when saving. A value shorter than three
                        // characters leaves the box empty.
                        if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Length >= 3)
                        {
                            serialTxt[nextSerial].Text = Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Substring(3);
                        }

                        // Only rows backed by a parameter are shown. InitializeComponent sized the
                        // serial group box for the same count, capped at ten.
                        serialLbl[nextSerial].Visible = true;
                        serialTxt[nextSerial].Visible = true;

                        nextSerial++;
                    }
                }

                if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("CAN"))
                {
                    // Item positions follow the list in InitializeComponent: 0 Disabled, 1
                    // PeakCan, 2 PeakCanBasic, 3 Kvaser, 4 Vector, 5 TechnicaEngineering. Each
                    // assignment raises comboCanDevice_SelectedIndexChanged at once. Any other
                    // value, empty included, means Disabled.
                    if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.ToUpper().Equals("PEAKCAN"))
                    {
                        comboCanDevice.SelectedIndex = 1;
                    }
                    else if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.ToUpper().Equals("PEAKCANBASIC"))
                    {
                        comboCanDevice.SelectedIndex = 2;
                    }
                    else if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.ToUpper().Equals("KVASER"))
                    {
                        comboCanDevice.SelectedIndex = 3;
                    }
                    else if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.ToUpper().Equals("VECTOR"))
                    {
                        comboCanDevice.SelectedIndex = 4;
                    }
                    else if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.ToUpper().Equals("TECHNICAENGINEERING"))
                    {
                        comboCanDevice.SelectedIndex = 5;
                        canDeviceIdCombo.Visible = true;
                    }
                    else
                    {
                        comboCanDevice.SelectedIndex = 0;
                        comboCanBaudrate.Enabled = false;
                    }
                }
                // For each connection, Ethernet1 and Ethernet2 pick items 1 and 2, and anything
                // else selects the Disabled item. A connection without a TCP_ key keeps no
                // selection.
                if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("TCP_0"))
                {
                    if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.ToUpper().Equals("ETHERNET1"))
                    {
                        ethernet0Combo.SelectedIndex = 1;
                    }
                    else if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.ToUpper().Equals("ETHERNET2"))
                    {
                        ethernet0Combo.SelectedIndex = 2;
                    }
                    else
                    {
                        ethernet0Combo.SelectedIndex = 0;
                    }
                }
                if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("TCP_1"))
                {
                    if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.ToUpper().Equals("ETHERNET1"))
                    {
                        ethernet1Combo.SelectedIndex = 1;
                    }
                    else if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.ToUpper().Equals("ETHERNET2"))
                    {
                        ethernet1Combo.SelectedIndex = 2;
                    }
                    else
                    {
                        ethernet1Combo.SelectedIndex = 0;
                    }
                }
                if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("TCP_2"))
                {
                    if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.ToUpper().Equals("ETHERNET1"))
                    {
                        ethernet2Combo.SelectedIndex = 1;
                    }
                    else if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.ToUpper().Equals("ETHERNET2"))
                    {
                        ethernet2Combo.SelectedIndex = 2;
                    }
                    else
                    {
                        ethernet2Combo.SelectedIndex = 0;
                    }
                }
                if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("TCP_3"))
                {
                    if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.ToUpper().Equals("ETHERNET1"))
                    {
                        ethernet3Combo.SelectedIndex = 1;
                    }
                    else if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.ToUpper().Equals("ETHERNET2"))
                    {
                        ethernet3Combo.SelectedIndex = 2;
                    }
                    else
                    {
                        ethernet3Combo.SelectedIndex = 0;
                    }
                }
                // Matches only the BAUDRATE of the group named by the device already selected, so
                // it takes effect only when the CAN key comes earlier in the list. Values other
                // than 125, 250, 500 or 1000 leave the selection as it was.
                if (((comboCanDevice.SelectedIndex == 1) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("PEAKCAN")) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("BAUDRATE"))) ||
                    ((comboCanDevice.SelectedIndex == 2) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("PEAKCANBASIC")) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("BAUDRATE"))) ||
                    ((comboCanDevice.SelectedIndex == 3) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("KVASER")) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("BAUDRATE"))) ||
                    ((comboCanDevice.SelectedIndex == 4) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("VECTOR")) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("BAUDRATE"))) ||
                    ((comboCanDevice.SelectedIndex == 5) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("TECHNICAENGINEERING")) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("BAUDRATE"))))
                {

                    if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Equals("125"))
                    {
                        comboCanBaudrate.SelectedIndex = 0;
                    }
                    else if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Equals("250"))
                    {
                        comboCanBaudrate.SelectedIndex = 1;
                    }
                    else if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Equals("500"))
                    {
                        comboCanBaudrate.SelectedIndex = 2;
                    }
                    else if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Equals("1000"))
                    {
                        comboCanBaudrate.SelectedIndex = 3;
                    }
                }

                // Channel values are copied as stored. They are reformatted only when the box
                // loses focus or the dialog saves.
                if (((comboCanDevice.SelectedIndex == 1) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("PEAKCAN")) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().StartsWith("CHANNEL_"))) ||
                    ((comboCanDevice.SelectedIndex == 2) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("PEAKCANBASIC")) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().StartsWith("CHANNEL_"))) ||
                    ((comboCanDevice.SelectedIndex == 3) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("KVASER")) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().StartsWith("CHANNEL_"))) ||
                    ((comboCanDevice.SelectedIndex == 4) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("VECTOR")) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().StartsWith("CHANNEL_"))) ||
                    ((comboCanDevice.SelectedIndex == 5) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("TECHNICAENGINEERING")) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().StartsWith("CHANNEL_"))))
                {
                    // nextCan rises with each matching CHANNEL_ entry, so the boxes fill in list
                    // order, not by the number in the key.
                    canChannelTxt[nextCan].Text = Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue;

                    nextCan++;
                }
                if (((comboCanDevice.SelectedIndex == 5) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("TECHNICAENGINEERING")) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("CMID"))))
                {
                    // CMID is kept in decimal, and 0x40 is 64, the first item. A stored "66" gives
                    // index 2, the item "66(2)".
                    canDeviceIdCombo.SelectedIndex = int.Parse(Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue) - 0x40;
                }

                if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("BROADCASTFAMILY") && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("ETHERNET1"))
                {
                    // Only IPv6, in any case, selects item 1; every other value selects IPv4.
                    if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.ToUpper().Equals("IPV6"))
                    {
                        familyCombo.SelectedIndex = 1;
                    }
                    else
                    {
                        familyCombo.SelectedIndex = 0;
                    }
                }
                if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("BROADCASTADAPTOR") && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("ETHERNET1"))
                {
                    broadcastAdapter1Txt.Text = Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue;
                }
                if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("BROADCASTADDR") && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("ETHERNET1"))
                {
                    broadcastAddr1Txt.Text = Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue;
                }
                if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("BROADCASTSERVICE") && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("ETHERNET1"))
                {
                    broadcastService1Txt.Text = Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue;
                }
                if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("BROADCASTFAMILY") && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("ETHERNET2"))
                {
                    if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.ToUpper().Equals("IPV6"))
                    {
                        familyEth2Combo.SelectedIndex = 1;
                    }
                    else
                    {
                        familyEth2Combo.SelectedIndex = 0;
                    }
                }
                if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("BROADCASTADAPTOR") && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("ETHERNET2"))
                {
                    broadcastAdapter2Txt.Text = Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue;
                }
                if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("BROADCASTADDR") && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("ETHERNET2"))
                {
                    broadcastAddr2Txt.Text = Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue;
                }
                if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("BROADCASTSERVICE") && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("ETHERNET2"))
                {
                    broadcastService2Txt.Text = Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue;
                }
                // Matches any GROUP key in any group; the last one in the list wins.
                if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("GROUP"))
                {
                    groupTxt.Text = Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue;
                }
            }
        }
        /// <summary>
        /// Returns the code behind the selected language name. It relies on comboLang and languages
        /// sharing the same order.
        /// </summary>
        public string GetLanguage()
        {
            return languages[comboLang.SelectedIndex];
        }
        /// <summary>
        /// Maps the four known codes to their menu text keys; any other code gives an empty string.
        /// </summary>
        public string GetLanguageTxt()
        {
            string txt = "";

            if (GetLanguage().Equals("GER"))
            {
                txt = Txt.GetText("Tk:All:GERMAN_SUBMENU");
            }

            if (GetLanguage().Equals("ENG"))
            {
                txt = Txt.GetText("Tk:All:ENGLISH_SUBMENU");
            }

            if (GetLanguage().Equals("FRA"))
            {
                txt = Txt.GetText("Tk:All:FRENCH_SUBMENU");
            }

            if (GetLanguage().Equals("SPA"))
            {
                txt = Txt.GetText("Tk:All:SPANISH_SUBMENU");
            }
            return txt;
        }

        private void comboUserlevel_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The combo position doubles as the level value, DEFAULT below OPERATOR below SYSTEM.
            UserLevel newLevel = (UserLevel)comboUserlevel.SelectedIndex;

            // Raising the level goes through the password dialog. Lowering it, or keeping it, is
            // applied at once with no check.
            if (newLevel > user.CurrentUserLevel)
            {
                FormPassword passwordForm = new FormPassword(newLevel);
                // The dialog is modal, so the reset below sees CurrentUserLevel as the dialog left
                // it. The reset raises this handler again with an equal level, which only stores
                // it.
                passwordForm.ShowDialog();

                //set back
                comboUserlevel.SelectedIndex = (int)user.CurrentUserLevel;
            }
            else
            {
                user.CurrentUserLevel = newLevel;
            }
        }
        /// <summary>
        /// Reconfigures the CAN section for the selected device. Index 0 disables the inputs, and
        /// the others reload the baud rate and channel IDs from that device's stored group. Index 5
        /// adds the device ID, and 4 swaps the ID rows for the detected-device picker. The reload
        /// reads stored values, so edits typed for the previously selected device are dropped on
        /// switching.
        /// </summary>
        private void comboCanDevice_SelectedIndexChanged(object sender, EventArgs e)
        {
            int nextCan = 0;

            if (comboCanDevice.SelectedIndex == 0)
            {
                comboCanBaudrate.Enabled = false;
                canDeviceIdCombo.Visible = false;

                for (int i = 0; i < MaxCANChannelsAvailable; i++)
                {
                    canChannelTxt[i].Enabled = false;
                }
            }
            else
            {
                comboCanBaudrate.Enabled = true;

                for (int i = 0; i < MaxCANChannelsAvailable; i++)
                {
                    canChannelTxt[i].Enabled = true;
                }

                // Boxes are cleared first so that a device with fewer stored channels does not
                // keep IDs from the previous one.
                for (int i = 0; i < MaxCANChannelsAvailable; i++)
                {
                    canChannelTxt[i].Text = string.Empty;
                }

                for (int i = 0; i < Data.GetKlaModIntConfig().KlaModIntParameters.Count; i++)
                {
                    // The same group-matched lookup as in the constructor, against the device now
                    // selected.
                    if (((comboCanDevice.SelectedIndex == 1) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("PEAKCAN")) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("BAUDRATE"))) ||
                        ((comboCanDevice.SelectedIndex == 2) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("PEAKCANBASIC")) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("BAUDRATE"))) ||
                        ((comboCanDevice.SelectedIndex == 3) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("KVASER")) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("BAUDRATE"))) ||
                        ((comboCanDevice.SelectedIndex == 4) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("VECTOR")) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("BAUDRATE"))) ||
                        ((comboCanDevice.SelectedIndex == 5) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("TECHNICAENGINEERING")) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("BAUDRATE"))))
                    {

                        if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Equals("125"))
                        {
                            comboCanBaudrate.SelectedIndex = 0;
                        }
                        else if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Equals("250"))
                        {
                            comboCanBaudrate.SelectedIndex = 1;
                        }
                        else if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Equals("500"))
                        {
                            comboCanBaudrate.SelectedIndex = 2;
                        }
                        else if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Equals("1000"))
                        {
                            comboCanBaudrate.SelectedIndex = 3;
                        }
                    }

                    if (((comboCanDevice.SelectedIndex == 1) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("PEAKCAN")) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().StartsWith("CHANNEL_"))) ||
                        ((comboCanDevice.SelectedIndex == 2) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("PEAKCANBASIC")) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().StartsWith("CHANNEL_"))) ||
                        ((comboCanDevice.SelectedIndex == 3) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("KVASER")) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().StartsWith("CHANNEL_"))) ||
                        ((comboCanDevice.SelectedIndex == 4) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("VECTOR")) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().StartsWith("CHANNEL_"))) ||
                        ((comboCanDevice.SelectedIndex == 5) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("TECHNICAENGINEERING")) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().StartsWith("CHANNEL_"))))
                    {
                        // As in the constructor, the boxes fill in list order, one for each
                        // CHANNEL_ entry of the group.
                        canChannelTxt[nextCan].Text = Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue;

                        nextCan++;
                    }
                }
            }

            // All six rows are relabeled "CAN0 ID" to "CAN5 ID" and shown here, then hidden again
            // below when Vector is selected.
            for (int i = 0; i < MaxCANChannelsAvailable; i++)
            {
                canChannelLbl[i].Text = string.Format("CAN{0} ID", i);
                canChannelLbl[i].Visible = true;
                canChannelTxt[i].Visible = true;
            }

            canDeviceNameCombo.Visible = false;
            canDeviceChannelCombo.Visible = false;
            vectorCanDeviceNameLbl.Visible = false;
            vectorCanDeviceChannelLbl.Visible = false;
            canDeviceDetectBtn.Visible = false;

            isVectorInit = true;

            if (comboCanDevice.SelectedIndex == 5)
            {
                canDeviceIdLbl.Visible = true;
                canDeviceIdCombo.Visible = true;
                // The baud rate combo stays disabled for this device, yet UpdateKlaModInt still
                // saves its selection into the group's BAUDRATE.
                comboCanBaudrate.Enabled = false;
                for (int i = 0; i < Data.GetKlaModIntConfig().KlaModIntParameters.Count; i++)
                {
                    if (((Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("TECHNICAENGINEERING")) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().StartsWith("CMID"))))
                    {
                        // The same decimal-minus-64 mapping as the constructor, so a stored "79"
                        // selects "79(F)".
                        canDeviceIdCombo.SelectedIndex = int.Parse(Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue) - 0x40;
                    }
                }
            }
            else if (comboCanDevice.SelectedIndex == 4)
            {
                bool canSerialNumberFound = false;
                bool canChannelFound = false;
                int canSerialNumberInt = 0;
                int canChannelInt = 0;

                // This runs before OK. If the stored CAN value is not Vector, UpdateCanInterface
                // rewrites it, saves the file and restarts MelvatecModInt, so the restart happens
                // before DetectDevices is called below.
                UpdateCanInterface("Vector");

                for (int i = 0; i < Data.GetKlaModIntConfig().KlaModIntParameters.Count; i++)
                {
                    // The last SERIALNUMBER and CHANNEL entries in the Vector group win, and both
                    // are parsed as decimal integers.
                    if (((Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("VECTOR")) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("SERIALNUMBER"))))
                    {
                        canSerialNumberInt = int.Parse(Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue);
                        canSerialNumberFound = true;
                    }
                    if (((Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("VECTOR")) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("CHANNEL"))))
                    {
                        canChannelInt = int.Parse(Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue);
                        canChannelFound = true;
                    }
                }

                // Detection selects the first device, which fills the channel list. The stored
                // device is then looked up by serial number.
                UpdateDetectedDevices();

                if (canSerialNumberFound && canChannelFound)
                {
                    // Items and canDevices have the same count because UpdateDetectedDevices adds
                    // one item per device. When no serial number matches, the first detected
                    // device stays selected.
                    for (int i = 0; i < canDeviceNameCombo.Items.Count; i++)
                    {
                        if (canDevices[i].SerialNumber == canSerialNumberInt)
                        {
                            canDeviceNameCombo.SelectedIndex = i;

                            if (canDeviceChannelCombo.Items.Contains(string.Format("Channel {0}", (canChannelInt + 1))))
                            {
                                // Selecting the device above rebuilds this list through
                                // canDeviceNameCombo_SelectedIndexChanged, which picks the first
                                // channel. So this assignment must come after it. The stored
                                // number is the device channel, carried 1-based in the item text;
                                // it is skipped when the rebuilt list holds no such CAN channel.
                                canDeviceChannelCombo.SelectedItem = string.Format("Channel {0}", (canChannelInt + 1));
                            }
                        }
                    }
                }

                canDeviceIdLbl.Visible = false;
                canDeviceIdCombo.Visible = false;
                canDeviceNameCombo.Visible = true;
                canDeviceChannelCombo.Visible = true;
                vectorCanDeviceNameLbl.Visible = true;
                vectorCanDeviceChannelLbl.Visible = true;
                canDeviceDetectBtn.Visible = true;

                // Vector uses the device and channel picker instead of CAN ID rows, so
                // UpdateKlaModInt also skips the CHANNEL_ entries for it.
                for (int i = 0; i < MaxCANChannelsAvailable; i++)
                {
                    canChannelLbl[i].Visible = false;
                    canChannelTxt[i].Visible = false;
                }
            }
            else
            {
                canDeviceIdLbl.Visible = false;
                canDeviceIdCombo.Visible = false;
            }
        }

        /// <summary>
        /// Rebuilds the channel list for the chosen device. Items name only channels whose bus type
        /// is CAN, numbered from the device channel index plus one, so gaps can occur: if only
        /// channels 0 and 2 are CAN, the items are Channel 1 and Channel 3.
        /// </summary>
        private void canDeviceNameCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The index is -1 when detection finds no device, so there are no channels to read.
            if (canDeviceNameCombo.SelectedIndex == -1)
            {
                return;
            }

            Console.WriteLine(string.Format("index: {0}", canDeviceNameCombo.SelectedIndex));

            canDeviceChannelCombo.Items.Clear();

            // Device channels run from 0 to ChCount - 1.
            for (int i = 0; i < canDevices[canDeviceNameCombo.SelectedIndex].ChCount; i++)
            {
                if (canDevices[canDeviceNameCombo.SelectedIndex].GetBusType(i) == (uint)CanDevice.eCanBusType.CAN)
                {
                    canDeviceChannelCombo.Items.Add(string.Format("Channel {0}", (i + 1)));
                }
            }

            // The first CAN channel is preselected. A device with none leaves no selection, and
            // UpdateKlaModInt then keeps the stored CHANNEL.
            if (canDeviceChannelCombo.Items.Count > 0)
            {
                canDeviceChannelCombo.SelectedIndex = 0;
            }
            else
            {
                canDeviceChannelCombo.SelectedIndex = -1;
            }
        }

        private void canDeviceChannelCombo_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Re-runs detection. The selection resets to the first device, so a device chosen earlier
        /// has to be picked again.
        /// </summary>
        private void canDeviceDetectBtn_Click(object sender, EventArgs e)
        {
            UpdateDetectedDevices();
        }

        /// <summary>
        /// Refreshes canDevices and the device list together so their indexes stay aligned. Each
        /// item drops "Channel 1" from the device name and appends " SN: " and the serial number.
        /// </summary>
        private void UpdateDetectedDevices()
        {
            canDevices = MelvatecModInt.GetInstance().DetectDevices();

            canDeviceNameCombo.Items.Clear();
            for (int i = 0; i < canDevices.Count; i++)
            {
                string name = canDevices[i].GetName().Replace("Channel 1", string.Empty);
                canDeviceNameCombo.Items.Add(string.Format("{0} SN: {1}", name, canDevices[i].SerialNumber));
            }

            // Selecting the first item raises canDeviceNameCombo_SelectedIndexChanged, which fills
            // the channel list for that device.
            if (canDeviceNameCombo.Items.Count > 0)
            {
                canDeviceNameCombo.SelectedIndex = 0;
            }
            else
            {
                canDeviceNameCombo.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Sets every CAN parameter whose value differs from canInterface, ignoring case, to
        /// canInterface. Only if one changed does it shut MelvatecModInt down, rewrite the whole
        /// file from the parameter list, and initialize it again from the base directory. A failed
        /// restart shows the serial error.
        /// </summary>
        private void UpdateCanInterface(string canInterface)
        {
            bool refresh = false;

            for (int i = 0; i < Data.GetKlaModIntConfig().KlaModIntParameters.Count; i++)
            {
                // A config with no CAN key, or one already set to this interface, changes nothing
                // and triggers no restart.
                if (((Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("CAN")) && (!canInterface.ToUpper().Equals(Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.ToUpper()))))
                {
                    Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue = canInterface;
                    refresh = true;
                }
            }

            if (refresh)
            {
                Console.WriteLine("update interface");

                // Exit comes first and Init last, so the interface restarts only after the new
                // file has been written.
                MelvatecModInt.GetInstance().Exit();
                WriteNewKlaModIntFile();

                string basedir = Utils.GetBaseDir();

                if (!MelvatecModInt.GetInstance().Init(basedir))
                {
                    ErrorHandler.ShowError("Tk:ElroRel:ERR_SERIAL");
                }
            }
        }

        /// <summary>
        /// Ticking one auto mode clears the other. That raises the other handler with its box off,
        /// which does nothing because this box is still on. Only when both boxes are off does
        /// AutoSerial become empty and the serial boxes get enabled.
        /// </summary>
        private void autoFTDI_CheckChanged(object sender, EventArgs e)
        {
            if (autoFTDI.Checked)
            {
                autoAll.Checked = false;
                AutoSerial = "AutoFtDi";
            }
            else
            {
                if (!autoAll.Checked)
                {
                    AutoSerial = "";
                    for (int i = 0; i < MaxCOMAvailable; i++)
                    {
                        serialTxt[i].Enabled = true;
                    }
                }
            }
        }
        /// <summary>
        /// Mirror of autoFTDI_CheckChanged for the Auto All box, with the same mutual exclusion.
        /// </summary>
        private void autoAll_CheckChanged(object sender, EventArgs e)
        {
            if (autoAll.Checked)
            {
                AutoSerial = "AutoAll";
                autoFTDI.Checked = false;
            }
            else
            {
                if (!autoFTDI.Checked)
                {
                    AutoSerial = "";
                    for (int i = 0; i < MaxCOMAvailable; i++)
                    {
                        serialTxt[i].Enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Allows hex digits and control keys. The one exception is a lowercase x typed while the
        /// box holds exactly "0", so a 0x prefix can be entered; an uppercase X is rejected.
        /// </summary>
        private void canChannelTxt_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (((TextBox)sender).Text == "0" && e.KeyChar == 'x')
            {
                return;
            }

            if (!char.IsControl(e.KeyChar))
            {
                // Lowercasing first lets A to F pass. Any other character, letters after f
                // included, is swallowed.
                if (e.KeyChar.ToString().ToLower().IndexOfAny(hexChars) == -1)
                {
                    e.Handled = true;
                }
            }
        }
        /// <summary>
        /// Normalizes a CAN ID box to 0x followed by at least four uppercase hex digits.
        /// UpdateKlaModInt also calls it with a null EventArgs, so it must not use e.
        /// </summary>
        private void canChannelTxt_Leave(object sender, EventArgs e)
        {
            // Stays 0 when parsing fails, which gives 0x0000.
            int canId = 0;
            TextBox txtBox = (TextBox)sender;

            // Every "0x" is removed, not just a leading one, before the digits are parsed.
            string strTrimmedId = txtBox.Text.Replace("0x", string.Empty);

            if (strTrimmedId != string.Empty)
            {
                // Text with no "0x" and no letter a to f is read as decimal. "100" becomes 0x0064,
                // "1a" becomes 0x001A and "0x7ff" becomes 0x07FF. "X4" is only a minimum width, so
                // values above 0xFFFF keep more digits. Text that is no number, such as "x0",
                // becomes 0x0000.
                if (IsIntHex(txtBox.Text))
                {
                    Int32.TryParse(strTrimmedId, NumberStyles.HexNumber, null, out canId);
                }
                else
                {
                    int.TryParse(strTrimmedId, out canId);
                }
                txtBox.Text = "0x" + canId.ToString("X4");
            }
            else
            {
                // Blank text means no ID, and UpdateKlaModInt then clears a stored value for that
                // channel.
                txtBox.Text = string.Empty;
            }
        }

        /// <summary>
        /// Treats text as hex if it starts with "0x" or holds any letter a to f in any case. "10"
        /// counts as decimal, while "0x10" and "1f" count as hex.
        /// </summary>
        private bool IsIntHex(string str)
        {
            char[] hexChar = new char[] { 'a', 'b', 'c', 'd', 'e', 'f' };

            return str.StartsWith("0x") || (str.ToLower().IndexOfAny(hexChar) != -1);
        }

        /// <summary>
        /// Allows only digits and control keys, so a serial box holds a bare port number.
        /// InitializeComponent wires this handler to every serial box.
        /// </summary>
        private void serial0Txt_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
            }
        }
        /// <summary>
        /// Allows only digits and control keys, like serial0Txt_KeyPress.
        /// </summary>
        private void serial1Txt_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
            }
        }
        /// <summary>
        /// Allows only digits and control keys, like serial0Txt_KeyPress.
        /// </summary>
        private void serial2Txt_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
            }
        }
        /// <summary>
        /// Allows only digits and control keys, like serial0Txt_KeyPress.
        /// </summary>
        private void serial3Txt_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Allows only digits, dots and control keys, the characters of the dotted IPv4 form that
        /// IsValidIP checks on OK.
        /// </summary>
        private void broadcastAdapter1Txt_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar) && e.KeyChar != '.')
            {
                e.Handled = true;
            }
        }
        /// <summary>
        /// Allows only digits, dots and control keys, the characters of the dotted form that
        /// IsValidIP accepts.
        /// </summary>
        private void broadcastAddr1Txt_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar) && e.KeyChar != '.')
            {
                e.Handled = true;
            }
        }
        /// <summary>
        /// The service box takes only digits and control keys.
        /// </summary>
        private void broadcastService1Txt_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Allows only digits, dots and control keys, the same filter as the Ethernet1 adapter box.
        /// </summary>
        private void broadcastAdapter2Txt_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar) && e.KeyChar != '.')
            {
                e.Handled = true;
            }
        }
        /// <summary>
        /// Allows only digits, dots and control keys, the same filter as the Ethernet1 address box.
        /// </summary>
        private void broadcastAddr2Txt_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar) && e.KeyChar != '.')
            {
                e.Handled = true;
            }
        }
        /// <summary>
        /// The service box takes only digits and control keys.
        /// </summary>
        private void broadcastService2Txt_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Validates, saves and restarts only as needed, then closes with OK. A failed IP check
        /// shows an error and returns, leaving the dialog open and nothing saved.
        /// </summary>
        private void butOK_Click(object sender, EventArgs e)
        {
            // A connection counts as disabled when its item reads Disabled or Deaktiviert in any
            // case. The check reads SelectedItem, so the combo needs a selection, which the
            // constructor sets from the TCP_0 entry.
            if (!ethernet0Combo.SelectedItem.ToString().ToUpper().Equals("DISABLED") && !ethernet0Combo.SelectedItem.ToString().ToUpper().Equals("DEAKTIVIERT"))
            {
                // An empty field passes IsValidIP, so an active connection may leave either field
                // blank. Connections 1 and 2 check the fields of the adapter that each combo names.
                if (!IsValidIP(ethernet0Combo.SelectedIndex == 2 ? broadcastAdapter2Txt.Text : broadcastAdapter1Txt.Text) || !IsValidIP(ethernet0Combo.SelectedIndex == 2 ? broadcastAddr2Txt.Text : broadcastAddr1Txt.Text))
                {
                    ErrorHandler.ShowError("Tk:ElroRel:ERR_NOT_IP");

                    return;
                }
            }
            if (!ethernet1Combo.SelectedItem.ToString().ToUpper().Equals("DISABLED") && !ethernet1Combo.SelectedItem.ToString().ToUpper().Equals("DEAKTIVIERT"))
            {
                // Item 1 means Ethernet1, and anything else checks the Ethernet2 fields.
                // Connections 3 and 4 are hidden and not validated.
                if (!IsValidIP(ethernet1Combo.SelectedIndex == 1 ? broadcastAdapter1Txt.Text : broadcastAdapter2Txt.Text) || !IsValidIP(ethernet1Combo.SelectedIndex == 1 ? broadcastAddr1Txt.Text : broadcastAddr2Txt.Text))
                {
                    ErrorHandler.ShowError("Tk:ElroRel:ERR_NOT_IP");

                    return;
                }
            }

            // MelvatecModInt is stopped, the file rewritten and the interface initialized again
            // only when UpdateKlaModInt reports a change. A failed Init shows the serial error,
            // but the dialog still closes with OK.
            if (UpdateKlaModInt())
            {
                MelvatecModInt.GetInstance().Exit();
                WriteNewKlaModIntFile();

                string basedir = Utils.GetBaseDir();

                if (!MelvatecModInt.GetInstance().Init(basedir))
                {
                    ErrorHandler.ShowError("Tk:ElroRel:ERR_SERIAL");
                }
            }

            // Set here because butOK has no DialogResult of its own in InitializeComponent.
            this.DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Only closes, and butCancel's DialogResult is Cancel. Parameter edits are lost because
        /// nothing was copied back. A lowered user level and a Vector switch already made by
        /// UpdateCanInterface stay in effect.
        /// </summary>
        private void butCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The password change dialog is modal and owned by this form.
        /// </summary>
        private void butChangePassword_Click(object sender, EventArgs e)
        {
            FormChangePassword dlg = new FormChangePassword();
            dlg.ShowDialog(this);
        }

        private bool IsValidIP(string addr)
        {
            //Check Empty IP
            if (addr.Equals(""))
            {
                // Empty counts as valid, so an unused adapter or address can stay blank.
                return true;
            }

            //create our Regular Expression object
            Regex validateIPv4Regex = new Regex(@"^(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)$");

            //now check to see if the IP is valid
            bool valid = false;
            if (addr == "")
            {
                valid = false;
            }
            else
            {
                //use IsMatch to validate the IP address
                valid = validateIPv4Regex.IsMatch(addr);
            }
            return valid;
        }

        /// <summary>
        /// Copies the control values back into the shared parameter objects in place and returns
        /// true if any value changed. Each entry is written only when it differs, so an unchanged
        /// dialog returns false and butOK_Click skips the restart.
        /// </summary>
        private bool UpdateKlaModInt()
        {
            bool changed = false;
            int nextSerial = 0;

            for (int i = 0; i < Data.GetKlaModIntConfig().KlaModIntParameters.Count; i++)
            {
                // The comparison ignores case, and a changed mode is written in the casing of
                // AutoSerial.
                if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("SERIAL") && !Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.ToUpper().Equals(AutoSerial.ToUpper()))
                {
                    Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue = AutoSerial;
                    changed = true;
                }
                // nextSerial advances for every SERIAL_ key, as in the constructor, so row n pairs
                // with the n-th SERIAL_ entry.
                if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Contains("SERIAL_"))
                {
                    if (nextSerial < MaxCOMAvailable)
                    {
                        if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Length >= 3)
                        {
                            // A stored "Com3" against a box holding "7" becomes "Com7". An empty
                            // box stores an empty value without the prefix.
                            if (!serialTxt[nextSerial].Text.Equals(Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Substring(3)))
                            {
                                if (serialTxt[nextSerial].Text.Replace(" ", string.Empty).Length > 0)
                                {
                                    Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue = "Com" + serialTxt[nextSerial].Text;
                                }
                                else
                                {
                                    Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue = serialTxt[nextSerial].Text;
                                }
                                changed = true;
                            }
                        }
                        else
                        {
                            // Values shorter than three characters are compared whole.
                            if (!serialTxt[nextSerial].Text.Equals(Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue))
                            {
                                if (serialTxt[nextSerial].Text.Replace(" ", string.Empty).Length > 0)
                                {
                                    Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue = "Com" + serialTxt[nextSerial].Text;
                                }
                                else
                                {
                                    Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue = serialTxt[nextSerial].Text;
                                }
                                changed = true;
                            }
                        }
                    }
                    nextSerial++;
                }
                if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("CAN"))
                {
                    // Something is done unless the device is disabled and the stored value is
                    // already empty. Disabled clears the value; otherwise the item text, such as
                    // "PeakCan", is stored when it differs, ignoring case. Disabled is recognized
                    // only if its localized text reads Disabled or Deaktiviert.
                    if (!comboCanDevice.SelectedItem.ToString().ToUpper().Equals("DISABLED") && !comboCanDevice.SelectedItem.ToString().ToUpper().Equals("DEAKTIVIERT") || !Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Equals(""))
                    {
                        if ((comboCanDevice.SelectedItem.ToString().ToUpper().Equals("DISABLED") || comboCanDevice.SelectedItem.ToString().ToUpper().Equals("DEAKTIVIERT")) && !Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Equals(""))
                        {
                            Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue = "";
                            changed = true;
                        }
                        else if (!comboCanDevice.SelectedItem.ToString().ToUpper().Equals(Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.ToUpper()))
                        {
                            Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue = comboCanDevice.SelectedItem.ToString();
                            changed = true;
                        }
                    }
                }
                if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("TCP_0"))
                {
                    // Same rule as the CAN entry: disabled clears the value, and otherwise
                    // Ethernet1 or Ethernet2 is stored.
                    if (!ethernet0Combo.SelectedItem.ToString().ToUpper().Equals("DISABLED") && !ethernet0Combo.SelectedItem.ToString().ToUpper().Equals("DEAKTIVIERT") || !Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Equals(""))
                    {
                        if ((ethernet0Combo.SelectedItem.ToString().ToUpper().Equals("DISABLED") || ethernet0Combo.SelectedItem.ToString().ToUpper().Equals("DEAKTIVIERT")) && !Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Equals(""))
                        {
                            Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue = "";
                            changed = true;
                        }
                        else if (!ethernet0Combo.SelectedItem.ToString().ToUpper().Equals(Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.ToUpper()))
                        {
                            Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue = ethernet0Combo.SelectedItem.ToString();
                            changed = true;
                        }
                    }

                }
                if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("TCP_1"))
                {
                    if (!ethernet1Combo.SelectedItem.ToString().ToUpper().Equals("DISABLED") && !ethernet1Combo.SelectedItem.ToString().ToUpper().Equals("DEAKTIVIERT") || !Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Equals(""))
                    {
                        if ((ethernet1Combo.SelectedItem.ToString().ToUpper().Equals("DISABLED") || ethernet1Combo.SelectedItem.ToString().ToUpper().Equals("DEAKTIVIERT")) && !Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Equals(""))
                        {
                            Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue = "";
                            changed = true;
                        }
                        else if (!ethernet1Combo.SelectedItem.ToString().ToUpper().Equals(Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.ToUpper()))
                        {
                            Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue = ethernet1Combo.SelectedItem.ToString();
                            changed = true;
                        }
                    }

                }
                if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("TCP_2"))
                {
                    if (!ethernet2Combo.SelectedItem.ToString().ToUpper().Equals("DISABLED") && !ethernet2Combo.SelectedItem.ToString().ToUpper().Equals("DEAKTIVIERT") || !Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Equals(""))
                    {
                        if ((ethernet2Combo.SelectedItem.ToString().ToUpper().Equals("DISABLED") || ethernet2Combo.SelectedItem.ToString().ToUpper().Equals("DEAKTIVIERT")) && !Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Equals(""))
                        {
                            Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue = "";
                            changed = true;
                        }
                        else if (!ethernet2Combo.SelectedItem.ToString().ToUpper().Equals(Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.ToUpper()))
                        {
                            Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue = ethernet2Combo.SelectedItem.ToString();
                            changed = true;
                        }
                    }

                }
                if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("TCP_3"))
                {
                    if (!ethernet3Combo.SelectedItem.ToString().ToUpper().Equals("DISABLED") && !ethernet3Combo.SelectedItem.ToString().ToUpper().Equals("DEAKTIVIERT") || !Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Equals(""))
                    {
                        if ((ethernet3Combo.SelectedItem.ToString().ToUpper().Equals("DISABLED") || ethernet3Combo.SelectedItem.ToString().ToUpper().Equals("DEAKTIVIERT")) && !Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Equals(""))
                        {
                            Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue = "";
                            changed = true;
                        }
                        else if (!ethernet3Combo.SelectedItem.ToString().ToUpper().Equals(Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.ToUpper()))
                        {
                            Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue = ethernet3Combo.SelectedItem.ToString();
                            changed = true;
                        }
                    }

                }
                // Only the BAUDRATE of the selected device's group is written, as the item text
                // such as "500". Entries in other groups keep their values. The combo needs a
                // selection, which loading sets when the stored rate is one of the four listed.
                if (((comboCanDevice.SelectedIndex == 1) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("PEAKCAN")) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("BAUDRATE"))) ||
                    ((comboCanDevice.SelectedIndex == 2) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("PEAKCANBASIC")) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("BAUDRATE"))) ||
                    ((comboCanDevice.SelectedIndex == 3) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("KVASER")) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("BAUDRATE"))) ||
                    ((comboCanDevice.SelectedIndex == 4) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("VECTOR")) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("BAUDRATE"))) ||
                    ((comboCanDevice.SelectedIndex == 5) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("TECHNICAENGINEERING")) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("BAUDRATE"))))
                {
                    if (!Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Equals(comboCanBaudrate.SelectedItem.ToString()))
                    {
                        Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue = comboCanBaudrate.SelectedItem.ToString();
                        changed = true;
                    }
                }
                if (((comboCanDevice.SelectedIndex == 5) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("TECHNICAENGINEERING")) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("CMID"))))
                {
                    // The first two characters of the item are the decimal ID, so "74(A)" stores
                    // "74".
                    if (!Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Equals(canDeviceIdCombo.SelectedItem.ToString().Substring(0, 2)))
                    {
                        Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue = canDeviceIdCombo.SelectedItem.ToString().Substring(0, 2);
                        changed = true;
                    }
                }
                // Vector entries are written only after a detection has filled canDevices, and
                // canDeviceNameCombo's index then selects from it.
                if (canDevices != null && canDevices.Count > 0)
                {
                    if (((comboCanDevice.SelectedIndex == 4) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("VECTOR")) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("SERIALNUMBER"))))
                    {
                        string serialNumber = Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue;

                        // The serial number is stored in decimal, the form
                        // comboCanDevice_SelectedIndexChanged parses back.
                        if (!serialNumber.Equals(canDevices[canDeviceNameCombo.SelectedIndex].SerialNumber.ToString()))
                        {
                            Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue = canDevices[canDeviceNameCombo.SelectedIndex].SerialNumber.ToString();
                            changed = true;
                        }
                    }
                    if (((comboCanDevice.SelectedIndex == 4) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("VECTOR")) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("CHANNEL"))) && canDeviceChannelCombo.SelectedItem != null)
                    {
                        // Item text is 1-based. "Channel 3" is stored as 2, the zero-based device
                        // channel index the item was built from. A device without CAN channels
                        // selects none, and the stored channel is kept.
                        int channel = int.Parse(canDeviceChannelCombo.SelectedItem.ToString().Replace("Channel ", string.Empty)) - 1;

                        if (!Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Equals(channel.ToString()))
                        {
                            Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue = channel.ToString();
                            changed = true;
                        }
                    }
                }
                // Family stores the item text "IPv4" or "IPv6", and the constructor reads it back
                // ignoring case.
                if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("BROADCASTFAMILY") && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("ETHERNET1"))
                {
                    if (!Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Equals(familyCombo.SelectedItem.ToString()))
                    {
                        Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue = familyCombo.SelectedItem.ToString();
                        changed = true;
                    }
                }
                // Adapter, address and service texts are stored as typed; butOK_Click has already
                // checked the IP form.
                if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("BROADCASTADAPTOR") && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("ETHERNET1"))
                {
                    if (!Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Equals(broadcastAdapter1Txt.Text))
                    {
                        Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue = broadcastAdapter1Txt.Text;
                        changed = true;
                    }
                }
                if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("BROADCASTADDR") && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("ETHERNET1"))
                {
                    if (!Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Equals(broadcastAddr1Txt.Text))
                    {
                        Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue = broadcastAddr1Txt.Text;
                        changed = true;
                    }
                }
                if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("BROADCASTSERVICE") && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("ETHERNET1"))
                {
                    if (!Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Equals(broadcastService1Txt.Text))
                    {
                        Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue = broadcastService1Txt.Text;
                        changed = true;
                    }
                }
                if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("BROADCASTFAMILY") && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("ETHERNET2"))
                {
                    if (!Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Equals(familyEth2Combo.SelectedItem.ToString()))
                    {
                        Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue = familyEth2Combo.SelectedItem.ToString();
                        changed = true;
                    }
                }
                if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("BROADCASTADAPTOR") && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("ETHERNET2"))
                {
                    if (!Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Equals(broadcastAdapter2Txt.Text))
                    {
                        Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue = broadcastAdapter2Txt.Text;
                        changed = true;
                    }
                }
                if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("BROADCASTADDR") && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("ETHERNET2"))
                {
                    if (!Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Equals(broadcastAddr2Txt.Text))
                    {
                        Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue = broadcastAddr2Txt.Text;
                        changed = true;
                    }
                }
                if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("BROADCASTSERVICE") && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("ETHERNET2"))
                {
                    if (!Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Equals(broadcastService2Txt.Text))
                    {
                        Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue = broadcastService2Txt.Text;
                        changed = true;
                    }
                }
                // GROUP is matched by key alone, so every GROUP entry in any group gets the same
                // text.
                if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("GROUP"))
                {
                    if (!Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Equals(groupTxt.Text))
                    {
                        Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue = groupTxt.Text;
                        changed = true;
                    }
                }
            }

            // Each box is normalized first, so raw text such as "1a" is compared as "0x001A". Box
            // j pairs with the key CHANNEL_j of the selected group. Vector is left out because it
            // uses the device picker.
            for (int j = 0; j < MaxCANChannelsAvailable; j++)
            {
                canChannelTxt_Leave(canChannelTxt[j], null);
                for (int i = 0; i < Data.GetKlaModIntConfig().KlaModIntParameters.Count; i++)
                {
                    if (((comboCanDevice.SelectedIndex == 1) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("PEAKCAN")) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("CHANNEL_" + j))) ||
                        ((comboCanDevice.SelectedIndex == 2) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("PEAKCANBASIC")) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("CHANNEL_" + j))) ||
                        ((comboCanDevice.SelectedIndex == 3) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("KVASER")) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("CHANNEL_" + j))) ||
                        ((comboCanDevice.SelectedIndex == 5) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("TECHNICAENGINEERING")) && (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("CHANNEL_" + j))))
                    {
                        string channel = canChannelTxt[j].Text;

                        // An empty stored value takes a non-empty box as it is.
                        if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue == string.Empty)
                        {
                            if (channel != string.Empty)
                            {
                                Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue = channel;
                                changed = true;
                            }
                        }
                        else
                        {
                            //format 0xNNNN
                            string tmpChannel = "0x" + ((int.Parse(Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Replace("0x", string.Empty), System.Globalization.NumberStyles.HexNumber)).ToString("X4"));

                            // The stored value is read as hex, with or without 0x, and formatted
                            // like the box. A stored "0x7ff" becomes "0x07FF" and matches a box
                            // holding it, so nothing changes. An empty box differs from any
                            // formatted value, so clearing a box clears the stored ID.
                            if (channel != tmpChannel)
                            {
                                Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue = channel;
                                changed = true;
                            }
                        }
                    }
                }
            }

            // True if at least one entry was rewritten, from the SERIAL mode through to the CAN
            // IDs.
            return changed;
        }

        /// <summary>
        /// Writes the whole parameter list in INI form. A [Group] header is written each time the
        /// group differs from the previous entry, a blank line comes before every header but the
        /// first, and then "Key = Value" lines follow. Groups are not merged, so a group split
        /// across the list gets two headers, and leading entries with an empty group get none.
        /// </summary>
        private void WriteNewKlaModIntFile()
        {
            string filePath = "KlaModInt.dat";
            string groupAux = "";

            // With base directory "." the file goes to .\Config\Config\KlaModInt.dat; otherwise it
            // goes into the Config folder under the config directory.
            if (Utils.GetBaseDir().CompareTo(".") == 0)
            {
                filePath = Utils.GetBaseDir() + klaModIntPath + filePath;
            }
            else
            {
                filePath = Utils.GetConfigDir() + "Config\\" + filePath;
            }
            try
            {
                // StreamWriter with only a path replaces any existing file rather than appending
                // to it.
                StreamWriter writer = new StreamWriter(filePath);

                for (int i = 0; i < Data.GetKlaModIntConfig().KlaModIntParameters.Count; i++)
                {
                    // Group names are compared with exact case, so groups that differ only in case
                    // start new sections.
                    if (!groupAux.Equals(Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup))
                    {
                        if (!groupAux.Equals(""))
                        {
                            writer.WriteLine();
                        }

                        writer.WriteLine("[" + Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup + "]");
                        groupAux = Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup;
                    }

                    // Key and value are joined with " = ", spaces included.
                    writer.WriteLine(Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey + " = " + Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue);
                }

                writer.Close();
            }
            catch (Exception)
            {
                // Any failure while opening or writing is reported with the path. The caller is
                // not told and goes on to Init.
                ErrorHandler.ShowError("Tk:ElroRel:ERR_FILE_WRITE", filePath);
            }
        }

        /// <summary>
        /// Releases the designer component container along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Builds all controls before any parameter is loaded, so the parameter list must already
        /// be available. It counts SERIAL_ keys, capped at ten, to size the serial box and place
        /// the CAN box: with three keys, the serial box at y 86 is 53 + 69 + 5 = 127 high and the
        /// CAN box starts at 53 + 69 + 95 = 217. Ten serial rows start hidden and six CAN ID rows
        /// start visible, each 23 pixels apart. Connections 3 and 4 are hidden.
        /// </summary>
        private void InitializeComponent()
        {
            int numSerialsToCreate = 0;
            for (int i = 0; i < Data.GetKlaModIntConfig().KlaModIntParameters.Count; i++)
            {
                if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Contains("SERIAL_"))
                {
                    numSerialsToCreate++;
                }
            }
            if (numSerialsToCreate > MaxCOMAvailable)
            {
                numSerialsToCreate = MaxCOMAvailable;
            }

            ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsForm));

            this.butCancel = new Button();
            this.butOK = new Button();
            this.comboUserlevel = new ComboBox();
            this.label1 = new Label();
            this.butChangePassword = new Button();
            this.label = new Label();
            this.comboLang = new ComboBox();

            this.autoFTDI = new CheckBox();
            this.autoAll = new CheckBox();

            this.serialLbl = new List<Label>();
            this.serialTxt = new List<TextBox>();

            this.canDeviceLbl = new Label();
            this.canBaudrateLbl = new Label();
            this.comboCanDevice = new ComboBox();
            this.comboCanBaudrate = new ComboBox();

            this.canChannelLbl = new List<Label>();
            this.canChannelTxt = new List<TextBox>();

            this.canDeviceIdLbl = new Label();
            this.canDeviceIdCombo = new ComboBox();

            this.connection0Lbl = new System.Windows.Forms.Label();
            this.connection1Lbl = new System.Windows.Forms.Label();
            this.connection2Lbl = new System.Windows.Forms.Label();
            this.connection3Lbl = new System.Windows.Forms.Label();
            this.ethernet0Combo = new System.Windows.Forms.ComboBox();
            this.ethernet1Combo = new System.Windows.Forms.ComboBox();
            this.ethernet2Combo = new System.Windows.Forms.ComboBox();
            this.ethernet3Combo = new System.Windows.Forms.ComboBox();

            this.mainConfigGroupBox = new System.Windows.Forms.GroupBox();
            this.buttonsGroupBox = new System.Windows.Forms.GroupBox();
            this.serialGroupBox = new System.Windows.Forms.GroupBox();
            this.canGroupBox = new System.Windows.Forms.GroupBox();
            this.ethernetGroupBox = new System.Windows.Forms.GroupBox();
            this.groupTxt = new System.Windows.Forms.TextBox();
            this.groupLbl = new System.Windows.Forms.Label();
            this.ethernet1GroupBox = new System.Windows.Forms.GroupBox();
            this.familyLbl = new System.Windows.Forms.Label();
            this.broadcastAdapter1Lbl = new System.Windows.Forms.Label();
            this.broadcastAddr1Lbl = new System.Windows.Forms.Label();
            this.broadcastService1Lbl = new System.Windows.Forms.Label();
            this.familyCombo = new System.Windows.Forms.ComboBox();
            this.broadcastAdapter1Txt = new System.Windows.Forms.TextBox();
            this.broadcastAddr1Txt = new System.Windows.Forms.TextBox();
            this.broadcastService1Txt = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.broadcastAddr2Txt = new System.Windows.Forms.TextBox();
            this.broadcastAddr2Lbl = new System.Windows.Forms.Label();
            this.familyEth2Lbl = new System.Windows.Forms.Label();
            this.broadcastAdapter2Lbl = new System.Windows.Forms.Label();
            this.broadcastService2Lbl = new System.Windows.Forms.Label();
            this.familyEth2Combo = new System.Windows.Forms.ComboBox();
            this.broadcastService2Txt = new System.Windows.Forms.TextBox();
            this.broadcastAdapter2Txt = new System.Windows.Forms.TextBox();
            this.canDeviceNameCombo = new System.Windows.Forms.ComboBox();
            this.canDeviceChannelCombo = new System.Windows.Forms.ComboBox();
            this.vectorCanDeviceNameLbl = new System.Windows.Forms.Label();
            this.vectorCanDeviceChannelLbl = new System.Windows.Forms.Label();
            this.canDeviceDetectBtn = new System.Windows.Forms.Button();

            this.mainConfigGroupBox.SuspendLayout();
            this.buttonsGroupBox.SuspendLayout();
            this.serialGroupBox.SuspendLayout();
            this.canGroupBox.SuspendLayout();
            this.ethernetGroupBox.SuspendLayout();
            this.ethernet1GroupBox.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();

            int auxPosY = 0;

            //
            // butCancel
            //
            this.butCancel.DialogResult = DialogResult.Cancel;
            this.butCancel.Location = new System.Drawing.Point(355, 19);
            this.butCancel.Name = "butCancel";
            this.butCancel.Size = new System.Drawing.Size(135, 23);
            this.butCancel.TabIndex = 3;
            this.butCancel.Text = Txt.GetText("Tk:All:BUTTON_CANCEL");
            this.butCancel.UseVisualStyleBackColor = true;
            this.butCancel.Click += new EventHandler(butCancel_Click);

            //
            // butOK
            //
            this.butOK.Location = new System.Drawing.Point(210, 19);
            this.butOK.Name = "butOK";
            this.butOK.Size = new System.Drawing.Size(135, 23);
            this.butOK.TabIndex = 2;
            this.butOK.Text = "OK";
            this.butOK.UseVisualStyleBackColor = true;
            this.butOK.Click += new EventHandler(butOK_Click);

            //
            // comboUserlevel
            //
            this.comboUserlevel.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboUserlevel.FormattingEnabled = true;
            this.comboUserlevel.Location = new System.Drawing.Point(86, 23);
            this.comboUserlevel.Name = "comboUserlevel";
            this.comboUserlevel.Size = new System.Drawing.Size(150, 21);
            this.comboUserlevel.TabIndex = 0;
            this.comboUserlevel.SelectedIndexChanged += new EventHandler(comboUserlevel_SelectedIndexChanged);

            //
            // label1
            //
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 26);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(57, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "User level:";

            //
            // butChangePassword
            //
            this.butChangePassword.Location = new System.Drawing.Point(249, 23);
            this.butChangePassword.Name = "butChangePassword";
            this.butChangePassword.Size = new System.Drawing.Size(78, 46);
            this.butChangePassword.TabIndex = 1;
            this.butChangePassword.Text = Txt.GetText("Tk:DBCCreator:USER_SETTINGS_PASS");
            this.butChangePassword.UseVisualStyleBackColor = true;
            this.butChangePassword.Click += new EventHandler(butChangePassword_Click);

            //
            // label
            //
            this.label.AutoSize = true;
            this.label.Location = new System.Drawing.Point(12, 51);
            this.label.Name = "label";
            this.label.Size = new System.Drawing.Size(58, 13);
            this.label.TabIndex = 5;
            this.label.Text = Txt.GetText("Tk:All:LANGUAGE_MENU");

            //
            // comboLang
            //
            this.comboLang.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboLang.FormattingEnabled = true;
            this.comboLang.Location = new System.Drawing.Point(86, 48);
            this.comboLang.Name = "comboLang";
            this.comboLang.Size = new System.Drawing.Size(150, 21);
            this.comboLang.TabIndex = 6;

            //
            // autoFTDI
            //
            this.autoFTDI.Location = new System.Drawing.Point(86, 19);
            this.autoFTDI.Name = "autoFTDI";
            this.autoFTDI.Size = new System.Drawing.Size(86, 24);
            this.autoFTDI.TabIndex = 0;
            this.autoFTDI.Text = "Auto FTDI";
            this.autoFTDI.CheckedChanged += new EventHandler(autoFTDI_CheckChanged);

            //
            // autoAll
            //
            this.autoAll.Location = new System.Drawing.Point(178, 19);
            this.autoAll.Name = "autoAll";
            this.autoAll.Size = new System.Drawing.Size(104, 24);
            this.autoAll.TabIndex = 0;
            this.autoAll.Text = "Auto All";
            this.autoAll.CheckedChanged += new EventHandler(autoAll_CheckChanged);

            //
            // serialLbl
            //
            auxPosY = 46;
            for (int i = 0; i < MaxCOMAvailable; i++)
            {
                this.auxSerialLbl = new Label();
                this.auxSerialLbl.Location = new System.Drawing.Point(11, auxPosY);
                this.auxSerialLbl.Name = "serialLbl_" + i.ToString();
                this.auxSerialLbl.Size = new System.Drawing.Size(55, 23);
                this.auxSerialLbl.TabIndex = 0;
                this.auxSerialLbl.Text = "COM:";
                this.auxSerialLbl.Visible = false;

                this.serialLbl.Add(this.auxSerialLbl);

                auxPosY += 23;
            }

            //
            // serialTxt
            //
            auxPosY = 43;
            for (int i = 0; i < MaxCOMAvailable; i++)
            {
                this.auxSerialTxt = new TextBox();
                this.auxSerialTxt.Location = new System.Drawing.Point(86, auxPosY);
                this.auxSerialTxt.Name = "serialTxt_" + i.ToString();
                this.auxSerialTxt.Size = new System.Drawing.Size(150, 20);
                this.auxSerialTxt.TabIndex = 0;
                this.auxSerialTxt.KeyPress += new KeyPressEventHandler(serial0Txt_KeyPress);
                this.auxSerialTxt.Visible = false;

                this.serialTxt.Add(this.auxSerialTxt);

                auxPosY += 23;
            }

            //
            // canDeviceLbl
            //
            this.canDeviceLbl.Location = new System.Drawing.Point(12, 24);
            this.canDeviceLbl.Name = "canDeviceLbl";
            this.canDeviceLbl.Size = new System.Drawing.Size(74, 23);
            this.canDeviceLbl.TabIndex = 0;
            this.canDeviceLbl.Text = Txt.GetText("Tk:DBCCreator:TREE_MENU_DEVICE");

            //
            // canBaudrateLbl
            //
            this.canBaudrateLbl.Location = new System.Drawing.Point(12, 47);
            this.canBaudrateLbl.Name = "canBaudrateLbl";
            this.canBaudrateLbl.Size = new System.Drawing.Size(69, 23);
            this.canBaudrateLbl.TabIndex = 0;
            this.canBaudrateLbl.Text = "Baudrate";

            //
            // comboCanDevice
            //
            this.comboCanDevice.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboCanDevice.Items.AddRange(new object[]{
                Txt.GetText("Tk:ElroRel:Disabled"),
                "PeakCan",
                "PeakCanBasic",
                "Kvaser",
                "Vector",
                "TechnicaEngineering"
            });
            this.comboCanDevice.Location = new System.Drawing.Point(86, 21);
            this.comboCanDevice.Name = "comboCanDevice";
            this.comboCanDevice.Size = new System.Drawing.Size(150, 21);
            this.comboCanDevice.TabIndex = 0;
            this.comboCanDevice.SelectedIndexChanged += new EventHandler(comboCanDevice_SelectedIndexChanged);

            //
            // comboCanBaudrate
            //
            this.comboCanBaudrate.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboCanBaudrate.Items.AddRange(new object[]{
                "125",
                "250",
                "500",
                "1000"
            });
            this.comboCanBaudrate.Location = new System.Drawing.Point(86, 44);
            this.comboCanBaudrate.Name = "comboCanBaudrate";
            this.comboCanBaudrate.Size = new System.Drawing.Size(150, 21);
            this.comboCanBaudrate.TabIndex = 0;

            //
            // canChannelLbl
            //
            auxPosY = 76;
            for (int i = 0; i < MaxCANChannelsAvailable; i++)
            {
                this.auxCanChannelLbl = new System.Windows.Forms.Label();

                this.auxCanChannelLbl.Location = new System.Drawing.Point(11, auxPosY);
                this.auxCanChannelLbl.Name = "canChannelCheckBox_" + i.ToString();
                this.auxCanChannelLbl.Size = new System.Drawing.Size(75, 23);
                this.auxCanChannelLbl.TabIndex = 0;
                this.auxCanChannelLbl.Visible = true;
                this.auxCanChannelLbl.Text = "CAN" + i.ToString() + " ID:";

                this.canChannelLbl.Add(this.auxCanChannelLbl);

                auxPosY += 23;
            }

            //
            // canChannelTxt
            //
            auxPosY = 73;
            for (int i = 0; i < MaxCANChannelsAvailable; i++)
            {
                this.auxCanChannelTxt = new TextBox();
                this.auxCanChannelTxt.Location = new System.Drawing.Point(86, auxPosY);
                this.auxCanChannelTxt.Name = "canChannelTxt_" + i.ToString();
                this.auxCanChannelTxt.Size = new System.Drawing.Size(150, 20);
                this.auxCanChannelTxt.TabIndex = 0;
                this.auxCanChannelTxt.Visible = true;
                this.auxCanChannelTxt.KeyPress += new KeyPressEventHandler(this.canChannelTxt_KeyPress);
                this.auxCanChannelTxt.Leave += new EventHandler(this.canChannelTxt_Leave);

                this.canChannelTxt.Add(this.auxCanChannelTxt);

                auxPosY += 23;
            }

            // 
            // canDeviceIdLbl
            // 
            this.canDeviceIdLbl.Location = new System.Drawing.Point(242, 24);
            this.canDeviceIdLbl.Name = "canDeviceIdLbl";
            this.canDeviceIdLbl.Size = new System.Drawing.Size(25, 21);
            this.canDeviceIdLbl.TabIndex = 0;
            this.canDeviceIdLbl.Text = "ID:";

            // 
            // canDeviceIdCombo
            // 
            this.canDeviceIdCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            this.canDeviceIdCombo.Items.AddRange(new object[]{
                "64(0)",
                "65(1)",
                "66(2)",
                "67(3)",
                "68(4)",
                "69(5)",
                "70(6)",
                "71(7)",
                "72(8)",
                "73(9)",
                "74(A)",
                "75(B)",
                "76(C)",
                "77(D)",
                "78(E)",
                "79(F)"});
            this.canDeviceIdCombo.Location = new System.Drawing.Point(269, 21);
            this.canDeviceIdCombo.Name = "canDeviceIdCombo";
            this.canDeviceIdCombo.Size = new System.Drawing.Size(50, 21);
            this.canDeviceIdCombo.TabIndex = 0;
            this.canDeviceIdCombo.Visible = false;

            this.canDeviceNameCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            this.canDeviceNameCombo.Location = new System.Drawing.Point(11, 93);
            this.canDeviceNameCombo.Name = "canDeviceNameCombo";
            this.canDeviceNameCombo.Size = new System.Drawing.Size(140, 21);
            this.canDeviceNameCombo.TabIndex = 0;
            this.canDeviceNameCombo.SelectedIndexChanged += new System.EventHandler(this.canDeviceNameCombo_SelectedIndexChanged);

            this.canDeviceChannelCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            this.canDeviceChannelCombo.Location = new System.Drawing.Point(162, 93);
            this.canDeviceChannelCombo.Name = "canDeviceChannelCombo";
            this.canDeviceChannelCombo.Size = new System.Drawing.Size(120, 21);
            this.canDeviceChannelCombo.TabIndex = 0;
            this.canDeviceChannelCombo.SelectedIndexChanged += new System.EventHandler(this.canDeviceChannelCombo_SelectedIndexChanged);

            // 
            // vectorCanDeviceNameLbl
            // 
            this.vectorCanDeviceNameLbl.Location = new System.Drawing.Point(11, 73);
            this.vectorCanDeviceNameLbl.Name = "vectorCanDeviceNameLbl";
            this.vectorCanDeviceNameLbl.Size = new System.Drawing.Size(100, 23);
            this.vectorCanDeviceNameLbl.TabIndex = 5;
            this.vectorCanDeviceNameLbl.Text = "Vector device:";

            // 
            // vectorCanDeviceChannelLbl
            // 
            this.vectorCanDeviceChannelLbl.Location = new System.Drawing.Point(162, 73);
            this.vectorCanDeviceChannelLbl.Name = "vectorCanDeviceChannelLbl";
            this.vectorCanDeviceChannelLbl.Size = new System.Drawing.Size(100, 23);
            this.vectorCanDeviceChannelLbl.TabIndex = 5;
            this.vectorCanDeviceChannelLbl.Text = "Channel:";

            // 
            // canDeviceDetectBtn
            // 
            this.canDeviceDetectBtn.Location = new System.Drawing.Point(11, 123);
            this.canDeviceDetectBtn.Name = "canDeviceDetectBtn";
            this.canDeviceDetectBtn.Size = new System.Drawing.Size(100, 23);
            this.canDeviceDetectBtn.TabIndex = 2;
            this.canDeviceDetectBtn.Text = "Detect devices";
            this.canDeviceDetectBtn.Click += new System.EventHandler(this.canDeviceDetectBtn_Click);

            //
            // connection0Lbl
            //
            this.connection0Lbl.Location = new System.Drawing.Point(6, 26);
            this.connection0Lbl.Name = "connection0Lbl";
            this.connection0Lbl.Size = new System.Drawing.Size(73, 23);
            this.connection0Lbl.TabIndex = 0;
            this.connection0Lbl.Text = "Connection 1:";

            //
            // connection1Lbl
            //
            this.connection1Lbl.Location = new System.Drawing.Point(6, 49);
            this.connection1Lbl.Name = "connection1Lbl";
            this.connection1Lbl.Size = new System.Drawing.Size(73, 23);
            this.connection1Lbl.TabIndex = 1;
            this.connection1Lbl.Text = "Connection 2:";

            //
            // connection2Lbl
            //
            this.connection2Lbl.Location = new System.Drawing.Point(6, 72);
            this.connection2Lbl.Name = "connection2Lbl";
            this.connection2Lbl.Size = new System.Drawing.Size(73, 23);
            this.connection2Lbl.TabIndex = 2;
            this.connection2Lbl.Text = "Connection 3:";

            //
            // connection3Lbl
            //
            this.connection3Lbl.Location = new System.Drawing.Point(6, 95);
            this.connection3Lbl.Name = "connection3Lbl";
            this.connection3Lbl.Size = new System.Drawing.Size(73, 23);
            this.connection3Lbl.TabIndex = 3;
            this.connection3Lbl.Text = "Connection 4:";

            //
            // ethernet0Combo
            //
            this.ethernet0Combo.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ethernet0Combo.Items.AddRange(new object[]{
                Txt.GetText("Tk:ElroRel:Disabled"),
                "Ethernet1",
                "Ethernet2"});
            this.ethernet0Combo.Location = new System.Drawing.Point(123, 18);
            this.ethernet0Combo.Name = "ethernet0Combo";
            this.ethernet0Combo.Size = new System.Drawing.Size(150, 21);
            this.ethernet0Combo.TabIndex = 4;

            //
            // ethernet1Combo
            //
            this.ethernet1Combo.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ethernet1Combo.Items.AddRange(new object[]{
                Txt.GetText("Tk:ElroRel:Disabled"),
                "Ethernet1",
                "Ethernet2"});
            this.ethernet1Combo.Location = new System.Drawing.Point(123, 43);
            this.ethernet1Combo.Name = "ethernet1Combo";
            this.ethernet1Combo.Size = new System.Drawing.Size(150, 21);
            this.ethernet1Combo.TabIndex = 5;

            //
            // ethernet2Combo
            //
            this.ethernet2Combo.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ethernet2Combo.Items.AddRange(new object[]{
                Txt.GetText("Tk:ElroRel:Disabled"),
                "Ethernet1",
                "Ethernet2"});
            this.ethernet2Combo.Location = new System.Drawing.Point(85, 69);
            this.ethernet2Combo.Name = "ethernet2Combo";
            this.ethernet2Combo.Size = new System.Drawing.Size(150, 21);
            this.ethernet2Combo.TabIndex = 6;

            //
            // ethernet3Combo
            //
            this.ethernet3Combo.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ethernet3Combo.Items.AddRange(new object[]{
                Txt.GetText("Tk:ElroRel:Disabled"),
                "Ethernet1",
                "Ethernet2"});
            this.ethernet3Combo.Location = new System.Drawing.Point(85, 92);
            this.ethernet3Combo.Name = "ethernet3Combo";
            this.ethernet3Combo.Size = new System.Drawing.Size(150, 21);
            this.ethernet3Combo.TabIndex = 7;

            //
            // mainConfigGroupBox
            //
            this.mainConfigGroupBox.Controls.Add(this.comboLang);
            this.mainConfigGroupBox.Controls.Add(this.label);
            this.mainConfigGroupBox.Controls.Add(this.label1);
            this.mainConfigGroupBox.Controls.Add(this.comboUserlevel);
            this.mainConfigGroupBox.Controls.Add(this.butChangePassword);

            this.mainConfigGroupBox.Location = new System.Drawing.Point(5, 5);
            this.mainConfigGroupBox.Name = "mainConfigGroupBox";
            this.mainConfigGroupBox.Size = new System.Drawing.Size(333, 78);
            this.mainConfigGroupBox.TabIndex = 0;
            this.mainConfigGroupBox.TabStop = false;

            //
            // buttonsGroupBox
            //
            this.buttonsGroupBox.Controls.Add(this.butOK);
            this.buttonsGroupBox.Controls.Add(this.butCancel);
            this.buttonsGroupBox.Location = new System.Drawing.Point(5, 610);
            this.buttonsGroupBox.Name = "buttonsGroupBox";
            this.buttonsGroupBox.Size = new System.Drawing.Size(672, 50);
            this.buttonsGroupBox.TabIndex = 0;
            this.buttonsGroupBox.TabStop = false;

            //
            // serialGroupBox
            //
            this.serialGroupBox.Controls.Add(this.autoFTDI);
            this.serialGroupBox.Controls.Add(this.autoAll);
            for (int i = 0; i < MaxCOMAvailable; i++)
            {
                this.serialGroupBox.Controls.Add(this.serialLbl[i]);
            }
            for (int i = 0; i < MaxCOMAvailable; i++)
            {
                this.serialGroupBox.Controls.Add(this.serialTxt[i]);
            }

            this.serialGroupBox.Location = new System.Drawing.Point(5, 86);
            this.serialGroupBox.Name = "serialGroupBox";
            this.serialGroupBox.Size = new System.Drawing.Size(333, 53 + (numSerialsToCreate * 23) + 5);
            this.serialGroupBox.TabIndex = 0;
            this.serialGroupBox.TabStop = false;
            this.serialGroupBox.Text = "Serial";

            //
            // canGroupBox
            //
            this.canGroupBox.Controls.Add(this.canDeviceLbl);
            this.canGroupBox.Controls.Add(this.canBaudrateLbl);
            this.canGroupBox.Controls.Add(this.comboCanDevice);
            this.canGroupBox.Controls.Add(this.comboCanBaudrate);
            this.canGroupBox.Controls.Add(this.canDeviceIdLbl);
            this.canGroupBox.Controls.Add(this.canDeviceIdCombo);

            this.canGroupBox.Location = new System.Drawing.Point(5, 53 + (numSerialsToCreate * 23) + 95);
            this.canGroupBox.Name = "canGroupBox";
            this.canGroupBox.Size = new System.Drawing.Size(333, 172 + 23 + 30);
            this.canGroupBox.TabIndex = 1;
            this.canGroupBox.TabStop = false;
            this.canGroupBox.Text = "CAN";

            this.canGroupBox.Controls.Add(this.canDeviceNameCombo);
            this.canGroupBox.Controls.Add(this.canDeviceChannelCombo);
            this.canGroupBox.Controls.Add(this.vectorCanDeviceNameLbl);
            this.canGroupBox.Controls.Add(this.vectorCanDeviceChannelLbl);
            this.canGroupBox.Controls.Add(this.canDeviceDetectBtn);

            for (int i = 0; i < MaxCANChannelsAvailable; i++)
            {
                this.canGroupBox.Controls.Add(this.canChannelLbl[i]);
            }

            for (int i = 0; i < MaxCANChannelsAvailable; i++)
            {
                this.canGroupBox.Controls.Add(this.canChannelTxt[i]);
            }

            //
            // ethernetGroupBox
            //
            this.ethernetGroupBox.Controls.Add(this.groupTxt);
            this.ethernetGroupBox.Controls.Add(this.groupLbl);
            this.ethernetGroupBox.Controls.Add(this.connection0Lbl);
            this.ethernetGroupBox.Controls.Add(this.connection1Lbl);
            this.ethernetGroupBox.Controls.Add(this.connection2Lbl);
            this.ethernetGroupBox.Controls.Add(this.connection3Lbl);
            this.ethernetGroupBox.Controls.Add(this.ethernet0Combo);
            this.ethernetGroupBox.Controls.Add(this.ethernet1Combo);
            this.ethernetGroupBox.Controls.Add(this.ethernet2Combo);
            this.ethernetGroupBox.Controls.Add(this.ethernet3Combo);

            this.ethernetGroupBox.Location = new System.Drawing.Point(344, 5);
            this.ethernetGroupBox.Name = "ethernetGroupBox";
            this.ethernetGroupBox.Size = new System.Drawing.Size(333, 100);
            this.ethernetGroupBox.TabIndex = 2;
            this.ethernetGroupBox.TabStop = false;
            this.ethernetGroupBox.Text = "Ethernet";

            //
            // groupTxt
            //
            this.groupTxt.Location = new System.Drawing.Point(123, 69);
            this.groupTxt.Name = "groupTxt";
            this.groupTxt.Size = new System.Drawing.Size(150, 20);
            this.groupTxt.TabIndex = 9;

            //
            // groupLbl
            //
            this.groupLbl.Location = new System.Drawing.Point(6, 72);
            this.groupLbl.Name = "groupLbl";
            this.groupLbl.Size = new System.Drawing.Size(63, 23);
            this.groupLbl.TabIndex = 8;
            this.groupLbl.Text = "Group:";

            //
            // ethernet1GroupBox
            //
            this.ethernet1GroupBox.Controls.Add(this.familyLbl);
            this.ethernet1GroupBox.Controls.Add(this.broadcastAdapter1Lbl);
            this.ethernet1GroupBox.Controls.Add(this.broadcastAddr1Lbl);
            this.ethernet1GroupBox.Controls.Add(this.broadcastService1Lbl);
            this.ethernet1GroupBox.Controls.Add(this.familyCombo);
            this.ethernet1GroupBox.Controls.Add(this.broadcastAdapter1Txt);
            this.ethernet1GroupBox.Controls.Add(this.broadcastAddr1Txt);
            this.ethernet1GroupBox.Controls.Add(this.broadcastService1Txt);

            this.ethernet1GroupBox.Location = new System.Drawing.Point(344, 111);
            this.ethernet1GroupBox.Name = "ethernet1GroupBox";
            this.ethernet1GroupBox.Size = new System.Drawing.Size(333, 126);
            this.ethernet1GroupBox.TabIndex = 3;
            this.ethernet1GroupBox.TabStop = false;
            this.ethernet1GroupBox.Text = "Ethernet1";

            //
            // familyLbl
            //
            this.familyLbl.Location = new System.Drawing.Point(6, 26);
            this.familyLbl.Name = "familyLbl";
            this.familyLbl.Size = new System.Drawing.Size(63, 23);
            this.familyLbl.TabIndex = 0;
            this.familyLbl.Text = "Family:";

            //
            // broadcastAdapter1Lbl
            //
            this.broadcastAdapter1Lbl.Location = new System.Drawing.Point(6, 49);
            this.broadcastAdapter1Lbl.Name = "ipv4Lbl";
            this.broadcastAdapter1Lbl.Size = new System.Drawing.Size(100, 23);
            this.broadcastAdapter1Lbl.TabIndex = 1;
            this.broadcastAdapter1Lbl.Text = "Broadcast Adpter:";

            //
            // broadcastAddr1Lbl
            //
            this.broadcastAddr1Lbl.Location = new System.Drawing.Point(6, 72);
            this.broadcastAddr1Lbl.Name = "ipv6Lbl";
            this.broadcastAddr1Lbl.Size = new System.Drawing.Size(100, 23);
            this.broadcastAddr1Lbl.TabIndex = 3;
            this.broadcastAddr1Lbl.Text = "Broadcast Addr.:";

            //
            // broadcastService1Lbl
            //
            this.broadcastService1Lbl.Location = new System.Drawing.Point(6, 93);
            this.broadcastService1Lbl.Name = "broadPortLbl";
            this.broadcastService1Lbl.Size = new System.Drawing.Size(100, 23);
            this.broadcastService1Lbl.TabIndex = 4;
            this.broadcastService1Lbl.Text = "Broadcast Service:";

            //
            // familyCombo
            //
            this.familyCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            this.familyCombo.Items.AddRange(new object[]{
                "IPv4",
                "IPv6"});
            this.familyCombo.Location = new System.Drawing.Point(123, 23);
            this.familyCombo.Name = "familyCombo";
            this.familyCombo.Size = new System.Drawing.Size(150, 21);
            this.familyCombo.TabIndex = 4;

            //
            // broadcastAdapter1Txt
            //
            this.broadcastAdapter1Txt.Location = new System.Drawing.Point(123, 46);
            this.broadcastAdapter1Txt.Name = "ipv4Txt";
            this.broadcastAdapter1Txt.Size = new System.Drawing.Size(150, 20);
            this.broadcastAdapter1Txt.TabIndex = 7;
            this.broadcastAdapter1Txt.KeyPress += new KeyPressEventHandler(broadcastAdapter1Txt_KeyPress);

            //
            // broadcastAddr1Txt
            //
            this.broadcastAddr1Txt.Location = new System.Drawing.Point(123, 66);
            this.broadcastAddr1Txt.Name = "ipv6Txt";
            this.broadcastAddr1Txt.Size = new System.Drawing.Size(150, 20);
            this.broadcastAddr1Txt.TabIndex = 9;
            this.broadcastAddr1Txt.KeyPress += new KeyPressEventHandler(broadcastAddr1Txt_KeyPress);

            //
            // broadcastService1Txt
            //
            this.broadcastService1Txt.Location = new System.Drawing.Point(123, 90);
            this.broadcastService1Txt.Name = "broadPortTxt";
            this.broadcastService1Txt.Size = new System.Drawing.Size(150, 20);
            this.broadcastService1Txt.TabIndex = 10;
            this.broadcastService1Txt.KeyPress += new KeyPressEventHandler(broadcastService1Txt_KeyPress);

            //
            // groupBox1
            //
            this.groupBox1.Controls.Add(this.broadcastAddr2Txt);
            this.groupBox1.Controls.Add(this.broadcastAddr2Lbl);
            this.groupBox1.Controls.Add(this.familyEth2Lbl);
            this.groupBox1.Controls.Add(this.broadcastAdapter2Lbl);
            this.groupBox1.Controls.Add(this.broadcastService2Lbl);
            this.groupBox1.Controls.Add(this.familyEth2Combo);
            this.groupBox1.Controls.Add(this.broadcastService2Txt);
            this.groupBox1.Controls.Add(this.broadcastAdapter2Txt);

            this.groupBox1.Location = new System.Drawing.Point(344, 243);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(333, 126);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Ethernet2";

            //
            // broadcastAddr2Txt
            //
            this.broadcastAddr2Txt.Location = new System.Drawing.Point(123, 66);
            this.broadcastAddr2Txt.Name = "ipv6Eth2Txt";
            this.broadcastAddr2Txt.Size = new System.Drawing.Size(150, 20);
            this.broadcastAddr2Txt.TabIndex = 9;
            this.broadcastAddr2Txt.KeyPress += new KeyPressEventHandler(broadcastAddr2Txt_KeyPress);

            //
            // broadcastAddr2Lbl
            //
            this.broadcastAddr2Lbl.Location = new System.Drawing.Point(6, 72);
            this.broadcastAddr2Lbl.Name = "ipv6Eth2Lbl";
            this.broadcastAddr2Lbl.Size = new System.Drawing.Size(100, 23);
            this.broadcastAddr2Lbl.TabIndex = 5;
            this.broadcastAddr2Lbl.Text = "Broadcast Addr.:";

            //
            // familyEth2Lbl
            //
            this.familyEth2Lbl.Location = new System.Drawing.Point(6, 26);
            this.familyEth2Lbl.Name = "familyEth2Lbl";
            this.familyEth2Lbl.Size = new System.Drawing.Size(84, 23);
            this.familyEth2Lbl.TabIndex = 0;
            this.familyEth2Lbl.Text = "Family:";

            //
            // ipv4Eth2Lbl
            //
            this.broadcastAdapter2Lbl.Location = new System.Drawing.Point(6, 49);
            this.broadcastAdapter2Lbl.Name = "ipv4Eth2Lbl";
            this.broadcastAdapter2Lbl.Size = new System.Drawing.Size(100, 23);
            this.broadcastAdapter2Lbl.TabIndex = 1;
            this.broadcastAdapter2Lbl.Text = "Broadcast Adpter:";

            //
            // broadPortEth2Lbl
            //
            this.broadcastService2Lbl.Location = new System.Drawing.Point(6, 95);
            this.broadcastService2Lbl.Name = "broadPortEth2Lbl";
            this.broadcastService2Lbl.Size = new System.Drawing.Size(100, 23);
            this.broadcastService2Lbl.TabIndex = 3;
            this.broadcastService2Lbl.Text = "Broadcast Service:";

            //
            // familyEth2Combo
            //
            this.familyEth2Combo.DropDownStyle = ComboBoxStyle.DropDownList;
            this.familyEth2Combo.Items.AddRange(new object[] {
                "IPv4",
                "IPv6"});
            this.familyEth2Combo.Location = new System.Drawing.Point(123, 23);
            this.familyEth2Combo.Name = "familyEth2Combo";
            this.familyEth2Combo.Size = new System.Drawing.Size(150, 21);
            this.familyEth2Combo.TabIndex = 4;

            //
            // broadPortEth2Txt
            //
            this.broadcastService2Txt.Location = new System.Drawing.Point(123, 92);
            this.broadcastService2Txt.Name = "broadPortEth2Txt";
            this.broadcastService2Txt.Size = new System.Drawing.Size(150, 20);
            this.broadcastService2Txt.TabIndex = 10;
            this.broadcastService2Txt.KeyPress += new KeyPressEventHandler(broadcastService2Txt_KeyPress);

            //
            // ipv4Eth2Txt
            //
            this.broadcastAdapter2Txt.Location = new System.Drawing.Point(123, 46);
            this.broadcastAdapter2Txt.Name = "ipv4Eth2Txt";
            this.broadcastAdapter2Txt.Size = new System.Drawing.Size(150, 20);
            this.broadcastAdapter2Txt.TabIndex = 7;
            this.broadcastAdapter2Txt.KeyPress += new KeyPressEventHandler(broadcastAdapter2Txt_KeyPress);


            this.connection2Lbl.Visible = false;
            this.connection3Lbl.Visible = false;
            this.ethernet2Combo.Visible = false;
            this.ethernet3Combo.Visible = false;

            //
            // SettingsForm
            //
            this.AcceptButton = this.butOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.butCancel;
            this.ClientSize = new System.Drawing.Size(684, 670);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.ethernet1GroupBox);
            this.Controls.Add(this.buttonsGroupBox);
            this.Controls.Add(this.mainConfigGroupBox);
            this.Controls.Add(this.serialGroupBox);
            this.Controls.Add(this.canGroupBox);
            this.Controls.Add(this.ethernetGroupBox);

            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "SettingsForm";
            this.Text = Txt.GetText("Tk:ElroRel:MENU_SETTINGS");

            this.mainConfigGroupBox.ResumeLayout(false);
            this.mainConfigGroupBox.PerformLayout();
            this.buttonsGroupBox.ResumeLayout(false);
            this.serialGroupBox.ResumeLayout(false);
            this.serialGroupBox.PerformLayout();
            this.canGroupBox.ResumeLayout(false);
            this.ethernetGroupBox.ResumeLayout(false);
            this.ethernetGroupBox.PerformLayout();
            this.ethernet1GroupBox.ResumeLayout(false);
            this.ethernet1GroupBox.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();

            this.ResumeLayout(false);
        }

        #endregion
    }
}
