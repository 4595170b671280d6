/*
 * Defines a button tied to one command: on click it asks for confirmation where the command needs
 * it, then sends the command's value through the MelvatecModInt singleton and reports the outcome
 * through ErrorHandler with key CMD_EXEC or ERR_CMD. Two protected values, 51974 and 64, first
 * write the PC's current time into the device, finding each time field by name in the shared
 * configuration's parameter list, before any command goes out. Hovering or a help request passes
 * the command's help text to the HelpCaller. The button starts disabled when the shared Data user
 * is the default user.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ini;
namespace ElroRel
{
    class CommandButton:Button
    {
        /// <summary>
        /// Receives this command's help text on hover or help request.
        /// </summary>
        private HelpCaller helpCaller;
        private Command command;
        internal Command Command
        {
            get { return command; }
        }

        /// <summary>
        /// The enabled state is decided once here from the current user; a later change of Data's
        /// ToolUser does not re-enable the button in this code.
        /// </summary>
        public CommandButton(HelpCaller helpCaller, Command command)
        {
            this.command = command;
            this.helpCaller = helpCaller;
            this.HelpRequested += button_HelpRequested;
            this.MouseHover += button_MouseHover;

            if (Data.GetInstance().ToolUser.isDefaultUser())
            {
                this.Enabled = false;
            }
        }

        protected override void OnClick(EventArgs e)
        {
            // Value 51974 with a protect token asks once, with Cancel as default, then writes the
            // clock and sends command 64 before this command's own value; value 64 is handled in
            // the next branch with the opposite order.
            if (command.Protect != null && command.Value == 51974)
            {
                var message = Txt.GetToken(command.Protect) + " ";
                // German text shows the timestamp day first and any other language month first,
                // e.g. 5 March reads 05/03 or 03/05; the '/' in a .NET format pattern becomes the
                // current culture's date separator.
                if (Txt.GetCurrentLanguage().Equals("GER"))
                    message += Txt.GetToken("Tk:SetTimeWarning") + " " + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + ".\n\n";
                else
                    message += Txt.GetToken("Tk:SetTimeWarning") + " " + DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss") + ".\n\n";
                message += Txt.GetToken("Tk:SetTimeWarningQuestion");
                if (MessageBox.Show(message, Txt.GetToken("Tk:TITLE_WARN"), MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.OK)
                {
                    // All fields come from one DateTime.Now read, so they belong to the same
                    // instant, which can be later than the timestamp shown in the dialog if the
                    // user waits before confirming.
                    List<Param> parameters = Data.GetConfig().Parameters;
                    var time = DateTime.Now;
                    var dateTimeValueSecond = time.Second;
                    var dateTimeValueMinutes = time.Minute;
                    var dateTimeValueHour = time.Hour;
                    // DayOfWeek counts Sunday as 0, so the value written runs from 1 for Sunday to
                    // 7 for Saturday.
                    var dateTimeValueDay = (int)time.DayOfWeek + 1;
                    var dateTimeValueDate = time.Day;
                    var dateTimeValueMonth = time.Month;
                    // Only the last two digits are kept, e.g. 2024 gives 24, which the step below
                    // turns into 0x24 = 36.
                    var dateTimeValueYear = time.Year % 100;

                    // Fields absent from the list are skipped; the loop stops at the first YEAR
                    // entry, so a time field listed after YEAR in the configuration is not
                    // written.
                    for (int i = 0; i < parameters.Count; i++)
                    {
                        if (parameters[i].Name.Equals("SEC"))
                        {
                            // Reading the decimal digits as hex puts two digits in one byte: 45
                            // seconds becomes the string "45", parsed as 0x45 = 69, which is the
                            // value written.
                            dateTimeValueSecond = Convert.ToInt32(dateTimeValueSecond.ToString(), 16);
                            MelvatecModInt.GetInstance().WriteValue(parameters[i].Address, parameters[i].Type, (uint)dateTimeValueSecond);
                        }
                        else if (parameters[i].Name.Equals("MIN"))
                        {
                            dateTimeValueMinutes = Convert.ToInt32(dateTimeValueMinutes.ToString(), 16);
                            MelvatecModInt.GetInstance().WriteValue(parameters[i].Address, parameters[i].Type, (uint)dateTimeValueMinutes);
                        }
                        else if (parameters[i].Name.Equals("HOURS"))
                        {
                            dateTimeValueHour = Convert.ToInt32(dateTimeValueHour.ToString(), 16);
                            MelvatecModInt.GetInstance().WriteValue(parameters[i].Address, parameters[i].Type, (uint)dateTimeValueHour);
                        }
                        else if (parameters[i].Name.Equals("DAY"))
                        {
                            dateTimeValueDay = Convert.ToInt32(dateTimeValueDay.ToString(), 16);
                            MelvatecModInt.GetInstance().WriteValue(parameters[i].Address, parameters[i].Type, (uint)dateTimeValueDay);
                        }
                        else if (parameters[i].Name.Equals("DATE"))
                        {
                            dateTimeValueDate = Convert.ToInt32(dateTimeValueDate.ToString(), 16);
                            MelvatecModInt.GetInstance().WriteValue(parameters[i].Address, parameters[i].Type, (uint)dateTimeValueDate);
                        }
                        else if (parameters[i].Name.Equals("MONTH"))
                        {
                            dateTimeValueMonth = Convert.ToInt32(dateTimeValueMonth.ToString(), 16);
                            MelvatecModInt.GetInstance().WriteValue(parameters[i].Address, parameters[i].Type, (uint)dateTimeValueMonth);
                        }
                        else if (parameters[i].Name.Equals("YEAR"))
                        {
                            dateTimeValueYear = Convert.ToInt32(dateTimeValueYear.ToString(), 16);
                            MelvatecModInt.GetInstance().WriteValue(parameters[i].Address, parameters[i].Type, (uint)dateTimeValueYear);
                            break;
                        }
                    }

                    // Results of the writes are not checked; command 64 must succeed before this
                    // command's value is sent, and a failure at either step reports ERR_CMD with
                    // the command's name.
                    if (MelvatecModInt.GetInstance().SendCommand(64u))
                    {
                        if (MelvatecModInt.GetInstance().SendCommand(command.Value))
                            ErrorHandler.ShowError("CMD_EXEC", Txt.GetToken(command.Name));
                        else
                            ErrorHandler.ShowError("ERR_CMD", Txt.GetToken(command.Name));
                    }
                    else
                        ErrorHandler.ShowError("ERR_CMD", Txt.GetToken(command.Name));
                    return;
                }
                // Both exits, and Cancel, return here so the general send at the end of the method
                // does not send this command again.
                return;
            }
            else if (command.Protect != null && command.Value == 64)
            {
                // Value 64 with a protect token needs two OK answers in a row; for the two module
                // names tested below the first message leaves out the format warning token.
                var message = "";
                if (Txt.GetCurrentLanguage().Equals("GER"))
                    if (MelvatecModInt.GetInstance().GetModuleName().Equals("Evlalio-Logger") || MelvatecModInt.GetInstance().GetModuleName().Equals("Charge-Monitor"))
                        message = Txt.GetToken(command.Protect) + " " + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + ".";
                    else
                        message = Txt.GetToken(command.Protect) + " " + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") +
                                    ".\n" + Txt.GetToken("Tk:SetTimeWarningFormat");
                else
                    if (MelvatecModInt.GetInstance().GetModuleName().Equals("Evlalio-Logger") || MelvatecModInt.GetInstance().GetModuleName().Equals("Charge-Monitor"))
                    message = Txt.GetToken(command.Protect) + " " + DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss") + ".";
                else
                    message = Txt.GetToken(command.Protect) + " " + DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss") +
                                ".\n" + Txt.GetToken("Tk:SetTimeWarningFormat");

                if (MessageBox.Show(message, Txt.GetToken("Tk:TITLE_WARN"), MessageBoxButtons.OKCancel,
                    MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.OK)
                {
                    // The second dialog asks the final question; Cancel in either dialog returns
                    // without writing anything.
                    if (MessageBox.Show(Txt.GetToken("Tk:SetTimeWarningQuestion"), Txt.GetToken("Tk:TITLE_WARN"), MessageBoxButtons.OKCancel,
                    MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.OK)
                    {
                        List<Param> parameters = Data.GetConfig().Parameters;
                        var time = DateTime.Now;
                        var dateTimeValueSecond = time.Second;
                        var dateTimeValueMinutes = time.Minute;
                        var dateTimeValueHour = time.Hour;
                        var dateTimeValueDay = (int)time.DayOfWeek + 1;
                        var dateTimeValueDate = time.Day;
                        var dateTimeValueMonth = time.Month;
                        var dateTimeValueYear = time.Year % 100;

                        for (int i = 0; i < parameters.Count; i++)
                        {
                            if (parameters[i].Name.Equals("SEC"))
                            {
                                dateTimeValueSecond = Convert.ToInt32(dateTimeValueSecond.ToString(), 16);
                                MelvatecModInt.GetInstance().WriteValue(parameters[i].Address, parameters[i].Type, (uint)dateTimeValueSecond);
                            }
                            else if (parameters[i].Name.Equals("MIN"))
                            {
                                dateTimeValueMinutes = Convert.ToInt32(dateTimeValueMinutes.ToString(), 16);
                                MelvatecModInt.GetInstance().WriteValue(parameters[i].Address, parameters[i].Type, (uint)dateTimeValueMinutes);
                            }
                            else if (parameters[i].Name.Equals("HOURS"))
                            {
                                dateTimeValueHour = Convert.ToInt32(dateTimeValueHour.ToString(), 16);
                                MelvatecModInt.GetInstance().WriteValue(parameters[i].Address, parameters[i].Type, (uint)dateTimeValueHour);
                            }
                            else if (parameters[i].Name.Equals("DAY"))
                            {
                                dateTimeValueDay = Convert.ToInt32(dateTimeValueDay.ToString(), 16);
                                MelvatecModInt.GetInstance().WriteValue(parameters[i].Address, parameters[i].Type, (uint)dateTimeValueDay);
                            }
                            else if (parameters[i].Name.Equals("DATE"))
                            {
                                dateTimeValueDate = Convert.ToInt32(dateTimeValueDate.ToString(), 16);
                                MelvatecModInt.GetInstance().WriteValue(parameters[i].Address, parameters[i].Type, (uint)dateTimeValueDate);
                            }
                            else if (parameters[i].Name.Equals("MONTH"))
                            {
                                dateTimeValueMonth = Convert.ToInt32(dateTimeValueMonth.ToString(), 16);
                                MelvatecModInt.GetInstance().WriteValue(parameters[i].Address, parameters[i].Type, (uint)dateTimeValueMonth);
                            }
                            else if (parameters[i].Name.Equals("YEAR"))
                            {
                                dateTimeValueYear = Convert.ToInt32(dateTimeValueYear.ToString(), 16);
                                MelvatecModInt.GetInstance().WriteValue(parameters[i].Address, parameters[i].Type, (uint)dateTimeValueYear);
                                break;
                            }
                        }
                        // This command's value is sent first and 16 only if that succeeds, the
                        // reverse of the order used for 51974.
                        if (MelvatecModInt.GetInstance().SendCommand(command.Value))
                            if (MelvatecModInt.GetInstance().SendCommand(16u))
                                ErrorHandler.ShowError("CMD_EXEC", Txt.GetToken(command.Name));
                            else
                                ErrorHandler.ShowError("ERR_CMD", Txt.GetToken(command.Name));
                        else
                            ErrorHandler.ShowError("ERR_CMD", Txt.GetToken(command.Name));
                        return;
                    }
                    return;
                }
                return;
            }
            else
            {
                // Any other protected command needs one OK on its own protect text; the dialog
                // defaults to Cancel, so pressing Enter aborts.
                if (command.Protect != null && MessageBox.Show(Txt.GetToken(command.Protect),
                    Txt.GetToken("Tk:TITLE_WARN"), MessageBoxButtons.OKCancel,
                    MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.OK)
                {
                    return;
                }
            }

            // Only an unprotected 45063 gets this extra warning, read with GetText rather than
            // GetToken; a protected 45063 was already confirmed above and skips it.
            if (command.Protect == null && command.Value == 45063)
                if (MessageBox.Show(Txt.GetText("Tk:ElroRel:WARN_BOOT"),
                    Txt.GetToken("Tk:TITLE_WARN"), MessageBoxButtons.OKCancel,
                    MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.OK)
                {
                    return;
                }

            // Every command that passed the checks above ends here, and the return value of
            // SendCommand alone picks the CMD_EXEC or ERR_CMD report.
            if (MelvatecModInt.GetInstance().SendCommand(command.Value))
                ErrorHandler.ShowError("CMD_EXEC", Txt.GetToken(command.Name));
            else
                ErrorHandler.ShowError("ERR_CMD", Txt.GetToken(command.Name));
        }

        /// <summary>
        /// Both handlers do the same thing: a help request or a hover replaces the help held by
        /// helpCaller with this command's help text, and with no command nothing changes.
        /// </summary>
        private void button_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            if (command != null)
            {
                helpCaller.SetHelp(command.Help);
            }
        }
        private void button_MouseHover(object sender, EventArgs e)
        {
            if (command != null)
            {
                helpCaller.SetHelp(command.Help);
            }
        }
    }
}
