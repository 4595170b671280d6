using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;
using System.Collections.Specialized;
using System.Windows.Forms;

namespace ElroRel
{
    public partial class SettingsForm : Form
    {

        #region index_definitions
        User user;
        /// <summary>
        /// The designer creates exactly this many serial labels and text boxes and sizes the serial
        /// group box to match.
        /// </summary>
        const int MaxCOMAvailable = 10;
        /// <summary>
        /// The designer creates exactly this many CAN channel boxes.
        /// </summary>
        const int MaxCANChannelsAvailable = 6;
        /// <summary>
        /// This is used only when the base directory is "."; otherwise the file goes under
        /// Utils.GetConfigDir().
        /// </summary>
        const string klaModIntPath = @"\Config\Config\";
        StringCollection languages;
        /// <summary>
        /// This holds "AutoFtDi", "AutoAll" or "". It is saved into the SERIAL key, and compared
        /// there without regard to case.
        /// </summary>
        string AutoSerial = "";
        #endregion index_definitions

        /// <summary>
        /// Costruttore
        /// </summary>
        public SettingsForm()
        {
            // InitializeComponent must run first. It creates the serialTxt, serialLbl and
            // canChannelTxt lists that the loop below indexes, and it wires the event handlers
            // that the assignments below fire.
            InitializeComponent();
            comboUserlevel.Items.AddRange(new object[] { "DEFAULT", "OPERATOR", "SYSTEM" });
            user = Data.GetInstance().ToolUser;
            // Setting the index fires comboUserlevel_SelectedIndexChanged. Because the level is
            // the same, it takes the branch without a password.
            comboUserlevel.SelectedIndex = (int)user.CurrentUserLevel;

            //Language

            languages = Properties.Settings.Default.Languages;

            // languages and LanguageNames are parallel lists indexed by the same i. LanguageNames
            // needs at least as many entries as languages.
            for (int i = 0; i < languages.Count; i++)
            {
                if (Properties.Settings.Default.LanguageNames[i].Equals("German"))
                {
                    // This renames the entry in the shared settings collection in memory, so other
                    // readers of LanguageNames in this process also see "Deutsch".
                    Properties.Settings.Default.LanguageNames[i] = "Deutsch";
                }
                comboLang.Items.Add(Properties.Settings.Default.LanguageNames[i]);
                // The comparison is case-sensitive. If no code matches, comboLang keeps no
                // selection.
                if (KlaSettings.GetInstance().Language.Equals(languages[i]))
                {
                    comboLang.SelectedIndex = i;
                }
            }

            // iIndex counts SERIAL_ keys in file order, so the n-th SERIAL_ key belongs to
            // serialTxt[n]. UpdateKlaModInt counts the same way, and the two must stay in step.
            int iIndex = 0;
            int auxIndex = 0;
            for (int i = 0; i < Data.GetKlaModIntConfig().KlaModIntParameters.Count; i++)
            {
                // The exact key SERIAL holds the auto-detect mode. It cannot also match the check
                // for "SERIAL_" below.
                if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("SERIAL"))
                {
                    if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.ToUpper().Equals("AUTOFTDI"))
                    {
                        AutoSerial = "AutoFtDi";
                        // Setting Checked fires autoFTDI_CheckChanged, which also clears autoAll
                        // and sets AutoSerial.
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
                // This matches any key containing "SERIAL_", in any group.
                if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Contains("SERIAL_"))
                {
                    // Only the first MaxCOMAvailable SERIAL_ keys get a text box. iIndex keeps
                    // counting past that, so later keys are simply skipped, both here and when
                    // saving.
                    if (iIndex < MaxCOMAvailable)
                    {
                        if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Length >= 3)
                        {
                            // A stored port keeps only what follows its first three characters.
                            // For example, "Com12" shows as "12". A value of exactly three
                            // characters shows an empty box, and a shorter value leaves the box
                            // untouched.
                            serialTxt[iIndex].Text = Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Substring(3);
                        }
                        // The serial boxes are created hidden in the designer. Only as many boxes
                        // appear as there are SERIAL_ keys.
                        serialLbl[iIndex].Visible = true;
                        serialTxt[iIndex].Visible = true;
                    }
                    iIndex++;
                }
                //CAN device
                if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("CAN"))
                {
                    // These indexes must match the item order of comboCanDevice in the designer:
                    // Disabled, PeakCan, PeakCanBasic, Kvaser, Vector, TechnicaEngineering. The
                    // index starts at -1, so the first assignment fires
                    // comboCanDevice_SelectedIndexChanged, which itself loads the baud rate, the
                    // channels and, for index 5, the device ID.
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
                        // The handler has already shown the ID combo. This keeps it visible as
                        // well.
                        canDeviceIdCombo.Visible = true;
                    }
                    else//"NONE"
                    {
                        comboCanDevice.SelectedIndex = 0;
                        // This repeats what the handler already did for index 0.
                        comboCanBaudrate.Enabled = false;
                    }
                }
                //Network

                if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("TCP_0"))
                {
                    // The value ETHERNET1 selects index 1, ETHERNET2 selects index 2, and anything
                    // else, including an empty value, selects Disabled. This follows the designer
                    // item order.
                    if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.ToUpper().Equals("ETHERNET1"))
                    {
                        ethernet0Combo.SelectedIndex = 1;
                    }
                    else if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.ToUpper().Equals("ETHERNET2"))
                    {
                        ethernet0Combo.SelectedIndex = 2;
                    }
                    else //"NONE"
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
                    else //"NONE"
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
                    else //"NONE"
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
                    else //"NONE"
                    {
                        ethernet3Combo.SelectedIndex = 0;
                    }
                }
                //CAN Baudrate
                if (comboCanDevice.SelectedIndex == 1 && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("PEAKCAN") && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("BAUDRATE") ||
                    comboCanDevice.SelectedIndex == 2 && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("PEAKCANBASIC") && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("BAUDRATE") ||
                    comboCanDevice.SelectedIndex == 3 && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("KVASER") && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("BAUDRATE") ||
                    comboCanDevice.SelectedIndex == 4 && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("VECTOR") && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("BAUDRATE") ||
                    comboCanDevice.SelectedIndex == 5 && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("TECHNICAENGINEERING") && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("BAUDRATE"))
                {
                    // The baud rate and channel checks below test comboCanDevice.SelectedIndex.
                    // They only match parameters that come after the CAN key in file order,
                    // because before that the index is still -1. The value is compared as exact
                    // text. An unknown value leaves the current selection unchanged.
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
                //CAN Channel
                if (comboCanDevice.SelectedIndex == 1 && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("PEAKCAN") && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().StartsWith("CHANNEL_") ||
                    comboCanDevice.SelectedIndex == 2 && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("PEAKCANBASIC") && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().StartsWith("CHANNEL_") ||
                    comboCanDevice.SelectedIndex == 3 && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("KVASER") && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().StartsWith("CHANNEL_") ||
                    comboCanDevice.SelectedIndex == 4 && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("VECTOR") && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().StartsWith("CHANNEL_") ||
                    comboCanDevice.SelectedIndex == 5 && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("TECHNICAENGINEERING") && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().StartsWith("CHANNEL_"))
                {
                    // Channel values fill the boxes in file order, not by the number in their key.
                    canChannelTxt[auxIndex].Text = Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue;
                    auxIndex++;
                }
                //CAN device ID
                if (comboCanDevice.SelectedIndex == 5 && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("TECHNICAENGINEERING") && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("CMID"))
                {
                    // CMID is stored as a decimal number from 64 to 79 and maps to combo index
                    // value minus 64. For example, "66" gives index 2, which is "66(2)". A value
                    // that is not numeric makes int.Parse throw. A value outside that range makes
                    // the SelectedIndex setter throw.
                    canDeviceIdCombo.SelectedIndex = int.Parse(Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue) - 64;
                }

                //Ethernet settings
                if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("BROADCASTFAMILY") && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("ETHERNET1"))
                {
                    // Only "IPV6", in any case, selects IPv6. Any other value falls back to IPv4.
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
                //Ethernet Eth2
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

                //Group
                if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("GROUP"))
                {
                    groupTxt.Text = Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue;
                }
            }
        }

        /// <summary>
        /// Gets the language selected OK
        /// </summary>
        /// <returns></returns>
        public string GetLanguage()
        {
            // This expects comboLang to have a selection. The combo items and languages share the
            // same index.
            return languages[comboLang.SelectedIndex];
        }

        /// <summary>
        /// Only GER, ENG, FRA and SPA are mapped. Any other code returns "".
        /// </summary>
        public string GetLanguageTxt()
        {
            string retString = "";         
            if (GetLanguage().Equals("GER"))
            {
                retString = Txt.GetText("Tk:All:GERMAN_SUBMENU");
            }
            if (GetLanguage().Equals("ENG"))
            {
                retString = Txt.GetText("Tk:All:ENGLISH_SUBMENU");
            }
            if (GetLanguage().Equals("FRA"))
            {
                retString = Txt.GetText("Tk:All:FRENCH_SUBMENU");
            }
            if (GetLanguage().Equals("SPA"))
            {
                retString = Txt.GetText("Tk:All:SPANISH_SUBMENU");
            }
            return retString;
        }

        /// <summary>
        /// React on security level changes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboUserlevel_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The item order DEFAULT, OPERATOR, SYSTEM must match the numeric values of UserLevel,
            // because the index is cast directly.
            UserLevel newLevel = (UserLevel)comboUserlevel.SelectedIndex;

            // Raising the level opens FormPassword. This handler does not set the level in that
            // branch. It resets the combo to whatever user.CurrentUserLevel holds once the dialog
            // closes. That reset fires this handler again, but the level is then not higher than
            // the current one, so it does not loop. Lowering the level needs no password.
            if (newLevel > user.CurrentUserLevel)
            {
                FormPassword p = new FormPassword(newLevel);
                p.ShowDialog();
                comboUserlevel.SelectedIndex = (int)user.CurrentUserLevel;
            }
            else
            {
                // A lowered level takes effect at once, so Cancel does not undo it.
                user.CurrentUserLevel = newLevel;
            }
        }

        /// <summary>
        /// Pregunta por el cambio de combo de CAN
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboCanDevice_SelectedIndexChanged(object sender, EventArgs e)
        {
            // This indexes the next channel box to fill, in file order.
            int auxIndex = 0;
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
                //Clear all entries
                for (int i = 0; i < MaxCANChannelsAvailable; i++)
                {
                    canChannelTxt[i].Text = string.Empty;
                }

                //Read from KlaModInt
                for (int i = 0; i < Data.GetKlaModIntConfig().KlaModIntParameters.Count; i++)
                {
                    if (comboCanDevice.SelectedIndex == 1 && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("PEAKCAN") && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("BAUDRATE") ||
                        comboCanDevice.SelectedIndex == 2 && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("PEAKCANBASIC") && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("BAUDRATE") ||
                        comboCanDevice.SelectedIndex == 3 && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("KVASER") && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("BAUDRATE") ||
                        comboCanDevice.SelectedIndex == 4 && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("VECTOR") && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("BAUDRATE") ||
                        comboCanDevice.SelectedIndex == 5 && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("TECHNICAENGINEERING") && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("BAUDRATE"))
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
                    if (comboCanDevice.SelectedIndex == 1 && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("PEAKCAN") && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().StartsWith("CHANNEL_") ||
                        comboCanDevice.SelectedIndex == 2 && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("PEAKCANBASIC") && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().StartsWith("CHANNEL_") ||
                        comboCanDevice.SelectedIndex == 3 && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("KVASER") && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().StartsWith("CHANNEL_") ||
                        comboCanDevice.SelectedIndex == 4 && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("VECTOR") && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().StartsWith("CHANNEL_") ||
                        comboCanDevice.SelectedIndex == 5 && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("TECHNICAENGINEERING") && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().StartsWith("CHANNEL_"))
                    {
                        canChannelTxt[auxIndex].Text = Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue;
                        auxIndex++;
                    }
                }
            }

            if (comboCanDevice.SelectedIndex == 5)
            {
                canDeviceIdLbl.Visible = true;
                canDeviceIdCombo.Visible = true;
                // This must come after the enabling step above. TechnicaEngineering takes its
                // settings from the device ID, so its baud rate combo stays disabled while its
                // stored baud rate is still shown.
                comboCanBaudrate.Enabled = false;

                for (int i = 0; i < Data.GetKlaModIntConfig().KlaModIntParameters.Count; i++)
                {
                    // The match uses StartsWith("CMID") here, while the constructor uses an exact
                    // key match.
                    if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("TECHNICAENGINEERING") && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().StartsWith("CMID"))
                    {
                        canDeviceIdCombo.SelectedIndex = int.Parse(Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue) - 64;
                    }
                }
            }
            else
            {
                canDeviceIdLbl.Visible = false;
                canDeviceIdCombo.Visible = false;
            }
        }

        private void autoFTDI_CheckChanged(object sender, EventArgs e)
        {
            // The two checkboxes exclude each other. Clearing the other box fires its handler,
            // which does nothing while this one is checked.
            if(autoFTDI.Checked)
            {
                autoAll.Checked = false;
                AutoSerial = "AutoFtDi";
            }
            else
            {
                // Only when both boxes are clear does the mode go back to manual ports, with the
                // port boxes enabled.
                if(!autoAll.Checked)
                {
                    AutoSerial = "";
                    for (int i = 0; i < MaxCOMAvailable; i++)
                    {
                        serialTxt[i].Enabled = true;
                    }
                }
            }
        }

        private void autoAll_CheckChanged(object sender, EventArgs e)
        {
            if (autoAll.Checked)
            {
                AutoSerial = "AutoAll";
                autoFTDI.Checked = false;
            }
            else
            {
                if(!autoFTDI.Checked)
                {
                    AutoSerial = "";
                    for (int i = 0; i < MaxCOMAvailable; i++)
                    {
                        serialTxt[i].Enabled = true;
                    }
                }
            }
        }

        /*************************
         * KeyPress functions
         * **********************/
        private void serial0Txt_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only digits and control characters get through, and control characters include
            // Backspace. The designer wires this handler to every serial box and every CAN channel
            // box.
            if (!char.IsControl(e.KeyChar)
            && !char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        private void serial1Txt_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar)
            && !char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        private void serial2Txt_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar)
            && !char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
            }
        }
        private void serial3Txt_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar)
            && !char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        private void broadcastAdapter1Txt_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Digits and dots are allowed so that dotted IPv4 text can be typed.
            if (!char.IsControl(e.KeyChar)
            && !char.IsDigit(e.KeyChar) && (e.KeyChar != '.'))
            {
                e.Handled = true;
            }
        }

        private void broadcastAddr1Txt_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar)
            && !char.IsDigit(e.KeyChar) && (e.KeyChar != '.'))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// The service field takes digits only.
        /// </summary>
        private void broadcastService1Txt_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar)
            && !char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        private void broadcastAdapter2Txt_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar)
            && !char.IsDigit(e.KeyChar) && (e.KeyChar != '.'))
            {
                e.Handled = true;
            }
        }

        private void broadcastAddr2Txt_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar)
            && !char.IsDigit(e.KeyChar) && (e.KeyChar != '.'))
            {
                e.Handled = true;
            }
        }

        private void broadcastService2Txt_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar)
            && !char.IsDigit(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        /*************************
         * Button Cancel & Ok
         * **********************/

        private void butOK_Click(object sender, EventArgs e)
        {
            string BaseDirPath = "";
            // The Ethernet1 broadcast fields are checked when connection 1 is enabled, and the
            // Ethernet2 fields when connection 2 is enabled. Returning keeps the dialog open with
            // nothing saved.
            if (!ethernet0Combo.SelectedItem.ToString().ToUpper().Equals("DISABLED") && !ethernet0Combo.SelectedItem.ToString().ToUpper().Equals("DEAKTIVIERT"))
            {
                // An empty field passes IsValidIP, so leaving a field blank is accepted.
                if(!IsValidIP(broadcastAdapter1Txt.Text) || !IsValidIP(broadcastAddr1Txt.Text))
                {
                    ErrorHandler.ShowError("Tk:ElroRel:ERR_NOT_IP");
                    return;
                }
            }
            
            if (!ethernet1Combo.SelectedItem.ToString().ToUpper().Equals("DISABLED") && !ethernet1Combo.SelectedItem.ToString().ToUpper().Equals("DEAKTIVIERT"))
            {
                if (!IsValidIP(broadcastAdapter2Txt.Text) || !IsValidIP(broadcastAddr2Txt.Text))
                {
                    ErrorHandler.ShowError("Tk:ElroRel:ERR_NOT_IP");
                    return;
                }
            }

            // Order matters here. UpdateKlaModInt only changes the in-memory parameter list. The
            // interface is stopped with Exit before the file is rewritten, then started again with
            // Init so it reads the new file. If nothing changed, the file is not written, the
            // interface is not restarted, and the dialog still closes with OK.
            if(UpdateKlaModInt())
            {
                KlaModInt.GetInstance().Exit();
                WriteNewKlaModIntFile();
                BaseDirPath = Utils.GetBaseDir();
                if(!KlaModInt.GetInstance().Init(BaseDirPath))
                {
                    ErrorHandler.ShowError("Tk:ElroRel:ERR_SERIAL");
                }
                
            }
            // Setting DialogResult tells the ShowDialog caller that the settings were confirmed.
            // The designer gives the Cancel button DialogResult.Cancel.
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Nothing is written to the file or sent to the interface on Cancel.
        /// </summary>
        private void butCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /*************************
         * Button Change
         * **********************/
        /// <summary>
        /// Pregunta por el boton Change
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void butChangePassword_Click(object sender, EventArgs e)
        {
            FormChangePassword p = new FormChangePassword();
            p.ShowDialog(this);
        }

        private bool IsValidIP(string addr)
        {
            if(addr.Equals(""))
            {
                return true;
            } 
            //create our match pattern
            string pattern = @"\b(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\b";
            //create our Regular Expression object
            Regex check = new Regex(pattern);
            //boolean variable to hold the status
            bool valid = false;
            //check to make sure an ip address was provided
            if (addr == "")
                //no address provided so return false
                valid = false;
            else
                //address provided so use the IsMatch Method
                //of the Regular Expression object
                valid = check.IsMatch(addr, 0);
            //return the results
            return valid;
        }

        private bool UpdateKlaModInt()
        {
            bool changes = false;
            // This counter must advance exactly as in the constructor so that box n matches the
            // n-th SERIAL_ key.
            int iIndex = 0;

            for (int i = 0; i < Data.GetKlaModIntConfig().KlaModIntParameters.Count; i++)
            {
                //Serial - Auto FTDI
                if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("SERIAL") && !Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.ToUpper().Equals(AutoSerial.ToUpper()))
                {
                    Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue = AutoSerial;
                    changes = true;
                }
                //Serial COM
                if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Contains("SERIAL_"))
                {
                    if (iIndex < MaxCOMAvailable)
                    {
                        if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Length >= 3)
                        {
                            // This compares the box against the stored value without its
                            // three-character prefix. Digits are saved back with the prefix "Com",
                            // so "5" becomes "Com5". Empty or blank text is saved as typed, which
                            // clears the port.
                            if (!serialTxt[iIndex].Text.Equals(Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Substring(3)))
                            {
                                if (serialTxt[iIndex].Text.Replace(" ", string.Empty).Length > 0)
                                {
                                    Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue = "Com" + serialTxt[iIndex].Text;
                                }
                                else
                                {
                                    Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue = serialTxt[iIndex].Text;
                                }
                                changes = true;
                            }
                        }
                        else
                        {
                            // A stored value shorter than three characters has no prefix to strip,
                            // so it is compared whole.
                            if (!serialTxt[iIndex].Text.Equals(Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue))
                            {
                                if (serialTxt[iIndex].Text.Replace(" ", string.Empty).Length > 0)
                                {
                                    Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue = "Com" + serialTxt[iIndex].Text;
                                }
                                else
                                {
                                    Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue = serialTxt[iIndex].Text;
                                }
                                changes = true;
                            }
                        }
                    }
                    iIndex++;
                }
                //CAN device
                if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("CAN"))
                {
                    // The first item of comboCanDevice and of the ethernet combos is localized
                    // text from Txt.GetText, so only the spellings "DISABLED" and "DEAKTIVIERT"
                    // count as disabled. If the option is disabled and the stored value is already
                    // empty, nothing is touched.
                    if ((comboCanDevice.SelectedItem.ToString().ToUpper().Equals("DISABLED") || comboCanDevice.SelectedItem.ToString().ToUpper().Equals("DEAKTIVIERT"))
                        && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Equals(""))
                    {
                        //Do nothing
                    }
                    else
                    {
                        // For a real device, the item text is stored as is, for example "PeakCan".
                        // When the option is disabled, this step may first store the localized
                        // text, and the check below then replaces it with "". A disabled device
                        // therefore always ends up stored as an empty string, which the
                        // constructor reads back as index 0.
                        if (!comboCanDevice.SelectedItem.ToString().ToUpper().Equals(Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.ToUpper()))
                        {
                            Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue = comboCanDevice.SelectedItem.ToString();
                            changes = true;
                        }
                        if ((comboCanDevice.SelectedItem.ToString().ToUpper().Equals("DISABLED") || comboCanDevice.SelectedItem.ToString().ToUpper().Equals("DEAKTIVIERT"))
                            && !Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Equals(""))
                        {
                            Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue = "";
                            changes = true;
                        }
                    }

                }
                //Network
                if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("TCP_0"))
                {
                    if ((ethernet0Combo.SelectedItem.ToString().ToUpper().Equals("DISABLED") || ethernet0Combo.SelectedItem.ToString().ToUpper().Equals("DEAKTIVIERT"))
                        && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Equals(""))
                    {
                        //Do nothing
                    }
                    else
                    {
                        if (!ethernet0Combo.SelectedItem.ToString().ToUpper().Equals(Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.ToUpper()))
                        {
                            Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue = ethernet0Combo.SelectedItem.ToString();
                            changes = true;
                        }
                        if ((ethernet0Combo.SelectedItem.ToString().ToUpper().Equals("DISABLED") || ethernet0Combo.SelectedItem.ToString().ToUpper().Equals("DEAKTIVIERT"))
                            && !Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Equals(""))
                        {
                            Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue = "";
                            changes = true;
                        }
                    }
                }
                if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("TCP_1"))
                {
                    if ((ethernet1Combo.SelectedItem.ToString().ToUpper().Equals("DISABLED") || ethernet1Combo.SelectedItem.ToString().ToUpper().Equals("DEAKTIVIERT"))
                        && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Equals(""))
                    {
                        //Do nothing
                    }
                    else
                    {
                        if (!ethernet1Combo.SelectedItem.ToString().ToUpper().Equals(Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.ToUpper()))
                        {
                            Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue = ethernet1Combo.SelectedItem.ToString();
                            changes = true;
                        }
                        if ((ethernet1Combo.SelectedItem.ToString().ToUpper().Equals("DISABLED") || ethernet1Combo.SelectedItem.ToString().ToUpper().Equals("DEAKTIVIERT"))
                            && !Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Equals(""))
                        {
                            Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue = "";
                            changes = true;
                        }
                    }
                }
                if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("TCP_2"))
                {
                    if ((ethernet2Combo.SelectedItem.ToString().ToUpper().Equals("DISABLED") || ethernet2Combo.SelectedItem.ToString().ToUpper().Equals("DEAKTIVIERT"))
                        && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Equals(""))
                    {
                        //Do nothing
                    }
                    else
                    {
                        if (!ethernet2Combo.SelectedItem.ToString().ToUpper().Equals(Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.ToUpper()))
                        {
                            Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue = ethernet2Combo.SelectedItem.ToString();
                            changes = true;
                        }
                        if ((ethernet2Combo.SelectedItem.ToString().ToUpper().Equals("DISABLED") || ethernet2Combo.SelectedItem.ToString().ToUpper().Equals("DEAKTIVIERT"))
                            && !Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Equals(""))
                        {
                            Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue = "";
                            changes = true;
                        }
                    }
                }
                if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("TCP_3"))
                {
                    if ((ethernet3Combo.SelectedItem.ToString().ToUpper().Equals("DISABLED") || ethernet3Combo.SelectedItem.ToString().ToUpper().Equals("DEAKTIVIERT"))
                        && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Equals(""))
                    {
                        //Do nothing
                    }
                    else
                    {
                        if (!ethernet3Combo.SelectedItem.ToString().ToUpper().Equals(Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.ToUpper()))
                        {
                            Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue = ethernet3Combo.SelectedItem.ToString();
                            changes = true;
                        }
                        if ((ethernet3Combo.SelectedItem.ToString().ToUpper().Equals("DISABLED") || ethernet3Combo.SelectedItem.ToString().ToUpper().Equals("DEAKTIVIERT"))
                            && !Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Equals(""))
                        {
                            Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue = "";
                            changes = true;
                        }
                    }
                }
                //CAN baudrate
                if (comboCanDevice.SelectedIndex == 1 && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("PEAKCAN") && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("BAUDRATE") ||
                    comboCanDevice.SelectedIndex == 2 && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("PEAKCANBASIC") && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("BAUDRATE") ||
                    comboCanDevice.SelectedIndex == 3 && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("KVASER") && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("BAUDRATE") ||
                    comboCanDevice.SelectedIndex == 4 && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("VECTOR") && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("BAUDRATE") ||
                    comboCanDevice.SelectedIndex == 5 && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("TECHNICAENGINEERING") && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("BAUDRATE"))
                {
                    // The baud rate is saved as the item text, from "125" to "1000". A device
                    // other than Disabled expects a baud rate to be selected here.
                    if (!Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Equals(comboCanBaudrate.SelectedItem.ToString()))
                    {
                        Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue = comboCanBaudrate.SelectedItem.ToString();
                        changes = true;
                    }

                }
                //CAN device ID
                if (comboCanDevice.SelectedIndex == 5 && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("TECHNICAENGINEERING") && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("CMID") &&
                    !Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Equals(canDeviceIdCombo.SelectedItem.ToString().Substring(0, 2)))
                {
                    Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue = canDeviceIdCombo.SelectedItem.ToString().Substring(0, 2);
                    changes = true;
                }
                //Ethernet settings
                if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("BROADCASTFAMILY") && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("ETHERNET1") && !Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Equals(familyCombo.SelectedItem.ToString()))
                {
                    // The family is saved as the item text "IPv4" or "IPv6". The constructor reads
                    // it back without regard to case.
                    Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue = familyCombo.SelectedItem.ToString();
                    changes = true;
                }
                if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("BROADCASTADAPTOR") && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("ETHERNET1") && !Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Equals(broadcastAdapter1Txt.Text))
                {
                    Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue = broadcastAdapter1Txt.Text;
                    changes = true;
                }
                if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("BROADCASTADDR") && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("ETHERNET1") && !Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Equals(broadcastAddr1Txt.Text))
                {
                    Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue = broadcastAddr1Txt.Text;
                    changes = true;
                }
                if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("BROADCASTSERVICE") && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("ETHERNET1") && !Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Equals(broadcastService1Txt.Text))
                {
                    Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue = broadcastService1Txt.Text;
                    changes = true;
                }
                //Ethernet Eth2
                if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("BROADCASTFAMILY") && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("ETHERNET2") && !Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Equals(familyEth2Combo.SelectedItem.ToString()))
                {
                    Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue = familyEth2Combo.SelectedItem.ToString();
                    changes = true;
                }
                if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("BROADCASTADAPTOR") && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("ETHERNET2") && !Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Equals(broadcastAdapter2Txt.Text))
                {
                    Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue = broadcastAdapter2Txt.Text;
                    changes = true;
                }
                if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("BROADCASTADDR") && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("ETHERNET2") && !Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Equals(broadcastAddr2Txt.Text))
                {
                    Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue = broadcastAddr2Txt.Text;
                    changes = true;
                }
                if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("BROADCASTSERVICE") && Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup.ToUpper().Equals("ETHERNET2") && !Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Equals(broadcastService2Txt.Text))
                {
                    Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue = broadcastService2Txt.Text;
                    changes = true;
                }
                //Group
                if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Equals("GROUP") && !Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue.Equals(groupTxt.Text))
                {
                    Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue = groupTxt.Text;
                    changes = true;
                }
            }

            // Here box i is written to the key CHANNEL_i, for i from 0 to 5. Loading fills the
            // boxes in file order instead. The two only agree when the file lists CHANNEL_0,
            // CHANNEL_1 and so on in that order. Keys from CHANNEL_6 upward are never written from
            // this form.
            for (int i = 0; i < MaxCANChannelsAvailable; i++)
            {
                for (int j = 0; j < Data.GetKlaModIntConfig().KlaModIntParameters.Count; j++)
                {
                    //CAN Channel
                    if (comboCanDevice.SelectedIndex == 1 && Data.GetKlaModIntConfig().KlaModIntParameters[j].ParamGroup.ToUpper().Equals("PEAKCAN") && Data.GetKlaModIntConfig().KlaModIntParameters[j].ParamKey.ToUpper().Equals("CHANNEL_" + i.ToString()) ||
                        comboCanDevice.SelectedIndex == 2 && Data.GetKlaModIntConfig().KlaModIntParameters[j].ParamGroup.ToUpper().Equals("PEAKCANBASIC") && Data.GetKlaModIntConfig().KlaModIntParameters[j].ParamKey.ToUpper().Equals("CHANNEL_" + i.ToString()) ||
                        comboCanDevice.SelectedIndex == 3 && Data.GetKlaModIntConfig().KlaModIntParameters[j].ParamGroup.ToUpper().Equals("KVASER") && Data.GetKlaModIntConfig().KlaModIntParameters[j].ParamKey.ToUpper().Equals("CHANNEL_" + i.ToString()) ||
                        comboCanDevice.SelectedIndex == 4 && Data.GetKlaModIntConfig().KlaModIntParameters[j].ParamGroup.ToUpper().Equals("VECTOR") && Data.GetKlaModIntConfig().KlaModIntParameters[j].ParamKey.ToUpper().Equals("CHANNEL_" + i.ToString()) ||
                        comboCanDevice.SelectedIndex == 5 && Data.GetKlaModIntConfig().KlaModIntParameters[j].ParamGroup.ToUpper().Equals("TECHNICAENGINEERING") && Data.GetKlaModIntConfig().KlaModIntParameters[j].ParamKey.ToUpper().Equals("CHANNEL_" + i.ToString()))
                    {
                        // An empty box saves an empty value for that channel.
                        if (canChannelTxt[i].Text != Data.GetKlaModIntConfig().KlaModIntParameters[j].ParamValue)
                        {
                            Data.GetKlaModIntConfig().KlaModIntParameters[j].ParamValue = canChannelTxt[i].Text;
                            changes = true;
                        }
                    }
                }
            }
            return changes;
        }

        /// <summary>
        /// Write to file the KlaModInt.dat file.
        /// </summary>
        private void WriteNewKlaModIntFile()
        {
            string fileName = "KlaModInt.dat";
            string currentHeader = "";
            // CompareTo returning 0 means the base directory is exactly ".". Only then is the file
            // placed under klaModIntPath, which gives ".\Config\Config\KlaModInt.dat".
            if (Utils.GetBaseDir().CompareTo(".") == 0)
            {
                fileName = Utils.GetBaseDir() + klaModIntPath + fileName;
            }
            else
            {
                fileName = Utils.GetConfigDir() + (@"Config\") + fileName;
            }
            try
            {
                // StreamWriter with only a path overwrites the file.
                System.IO.StreamWriter file = new System.IO.StreamWriter(fileName);
                for (int i = 0; i < Data.GetKlaModIntConfig().KlaModIntParameters.Count; i++)
                {
                    // A new [Group] header is written whenever the group differs from the previous
                    // parameter's group. A group whose parameters are not next to each other
                    // therefore gets its header again. Every header except the first is preceded
                    // by a blank line.
                    if (!currentHeader.Equals(Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup))
                    {
                        if (!currentHeader.Equals(""))
                        {
                            file.WriteLine();
                        }
                        file.WriteLine("[" + Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup + "]");
                        currentHeader = Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamGroup;
                    }
                    // Each line has the form "Key = Value".
                    file.WriteLine(Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey + " = " + Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamValue);
                }
                file.Close();
            }
            catch (Exception)
            {
                // The failure is reported but not rethrown, so butOK_Click still restarts the
                // interface with whatever file is on disk.
                ErrorHandler.ShowError("Tk:ElroRel:ERR_FILE_WRITE", fileName);
            }
        }
    }
}
