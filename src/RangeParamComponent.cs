/*
 * Text box editor for one numeric or string parameter. The constructor builds one of two layouts,
 * a label beside a short box or a titled group box around a wide box for long strings, and sets
 * the enabled state from the user, the group and the parameter display settings. A value is sent
 * when focus leaves the box: SendValue parses and range-checks it, writes it through
 * MelvatecModInt and turns the box red on failure. UpdateValue reads the value back and redraws
 * only when it differs from the cached copy. It does nothing while the update flag is cleared by
 * typing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace ElroRel
{
    class RangeParamComponent : ParamComponent
    {
        /// <summary>
        /// Panel height for the short layout; the long-string layout adds MARGIN to it.
        /// </summary>
        private const int SEL_HEIGHT = 37;
        /// <summary>
        /// String parameters whose Size is larger than this get the wide group-box layout.
        /// </summary>
        private const int CHAR_SIZE = 12;
        private int charSize;
        private int height;
        private RangeParam param;
        private Label label1;
        private TextBox textBox1;
        private GroupBox groupBox;
        /// <summary>
        /// Text the box held when it gained focus; Escape puts it back.
        /// </summary>
        private string oldValue;
        /// <summary>
        /// Cached last shown values. The int and float caches start at MaxValue, so the first
        /// successful read almost always differs and gets displayed.
        /// </summary>
        private int oldIntValue;
        private float oldFloatValue;
        private string oldStringValue;
        /// <summary>
        /// Cleared while the user types digits, so UpdateValue cannot overwrite a half-typed entry;
        /// set again after a successful send, Enter or Escape.
        /// </summary>
        private bool update;

        public RangeParamComponent(HelpCaller helpCaller, RangeParam param, ParamGroup paramGroup)
            : base(helpCaller)
        {
            this.param = param;
            oldIntValue = int.MaxValue;
            oldFloatValue = float.MaxValue;
            oldStringValue = "";
            label1 = new Label();
            textBox1 = new TextBox();
            // For strings Size is the buffer length. For example, Size 20 is more than 12, so the
            // wide layout is used and the height becomes 37 + 10 = 47.
            charSize = Convert.ToInt32(param.Size);

            // In the wide layout neither control is added to the panel here. The text box goes
            // into the group box further down, and the group box title replaces the label.
            if (param.Type == ParamType.KD_STRING && charSize > CHAR_SIZE)
            {
                height = SEL_HEIGHT + MARGIN;
                Size = new Size(GetWidth(), height);
            }
            else
            {
                this.Controls.Add(textBox1);
                this.Controls.Add(label1);
                height = SEL_HEIGHT;
                Size = new Size(GetWidth(), height); // 30 + 7 hinzugefügt 
            }
            Location = new System.Drawing.Point(3, 3);
            Name = "ParamCompPanel";
            MouseMove += paramComp_MouseMove;
            TabIndex = 0;

            // label1
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(3, 12);
            label1.Name = "ParamLabel";
            label1.Size = new System.Drawing.Size(labelWidth, 13);
            label1.TabIndex = 0;
            label1.Text = Txt.GetToken(param.DisplayName);
            label1.HelpRequested += paramComp_HelpRequested;
            
            // textbox1
            oldValue = "";
            if (param.Type == ParamType.KD_STRING && charSize > CHAR_SIZE)
            {
                //Text-Parameter mit größerem Bereich
                textBox1.Location = new Point(10, 15);
                textBox1.Size = new Size(GetWidth() - 20, 13); // 20 --> um die Breite des Klammern abzuziehen
                // MaxLength is 32 in the wide layout and 23 in the short one; the named module
                // strings below override it.
                textBox1.MaxLength = 32;
            }
            else
            {
                textBox1.Location = new Point(3 + labelWidth, 10);
                textBox1.Size = new Size(80, 20);
                textBox1.MaxLength = 23;
            }
            if (param.Type == ParamType.KD_STRING)
            {
                if (param.Name == "MOD1" || param.Name == "MOD2" || param.Name == "MOD3" || param.Name == "MOD4" ||
                    param.Name == "MOD5" || param.Name == "MOD6" || param.Name == "MOD7" || param.Name == "MOD8" ||
                    param.Name == "MODSUM1" || param.Name == "MODSUM2")
                {
                    // For example, Size 16 gives MaxLength 15, which leaves room for the
                    // terminator that SendValue appends.
                    textBox1.MaxLength = charSize - 1; // -1 wegen \0 in der Logik
                }
            }
            textBox1.Name = "ParamTextBox";
            textBox1.TabIndex = 1;
            textBox1.Enter += OnEnter;
            textBox1.Leave += OnLeave;  
            textBox1.KeyDown += OnKeyDown;
            textBox1.HelpRequested += paramComp_HelpRequested;

            if (param.Type == ParamType.KD_STRING && charSize > CHAR_SIZE)
            {
                groupBox = new GroupBox();
                groupBox.Text = Txt.GetToken(param.DisplayName);
                groupBox.SetBounds(3, 3, GetWidth() - 5, height - 5);
                groupBox.Controls.Add(textBox1);
                this.Controls.Add(groupBox);
            }

            // Order of precedence: the default user is always read-only. Otherwise the group's
            // Display sets a base state, and the parameter's own DisplayParam of VIEW_AND_MODIFY
            // or VIEW_ONLY overrides it.
            if (Data.GetInstance().ToolUser.isDefaultUser())
            {
                textBox1.Enabled = false;
            }
            else
            {
                // set display with paramgroups
                if (paramGroup.Display == Types.VIEW_ONLY)
                {
                    textBox1.Enabled = false;
                }
                else
                {
                    textBox1.Enabled = true;
                }
                // set display with param 
                if (param.DisplayParam == Types.VIEW_AND_MODIFY)
                {
                    textBox1.Enabled = true;
                }
                if (param.DisplayParam == Types.VIEW_ONLY)
                {
                    textBox1.Enabled = false;
                }
            }
            // Starts true so the first UpdateValue can fill the box.
            update = true;
        }





        public override UserLevel GetUserLevel()
        {
            return param.UserLevel;
        }
        
        /// <summary>
        /// The handler is attached to KeyDown, so the cast to KeyEventArgs holds.
        /// </summary>
        private void OnKeyDown(object sender, EventArgs e) {
            KeyEventArgs evt = (KeyEventArgs)e;

            switch (evt.KeyCode)
            {
                case Keys.Escape:
                    // The old text is back before focus moves, so OnLeave writes it and not the
                    // edited one.
                    textBox1.Text = oldValue;
                    textBox1.Parent.Focus();
                    update = true;
                    break;
                case Keys.Enter:
                    update = true;
                    // Moving focus away raises Leave, so OnLeave sends the typed value.
                    textBox1.Parent.Focus();
                    break;
                case Keys.D0:
                case Keys.D1:
                case Keys.D2:
                case Keys.D3:
                case Keys.D4:
                case Keys.D5:
                case Keys.D6:
                case Keys.D7:
                case Keys.D8:
                case Keys.D9:
                case Keys.NumPad0:
                case Keys.NumPad1:
                case Keys.NumPad2:
                case Keys.NumPad3:
                case Keys.NumPad4:
                case Keys.NumPad5:
                case Keys.NumPad6:
                case Keys.NumPad7:
                case Keys.NumPad8:
                case Keys.NumPad9:
                case Keys.Decimal:
                    // Only these digit and decimal keys clear the flag; any other key leaves
                    // polling active.
                    if (update)
                    {
                        update = false;
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns true when a value was written. Numeric text must not be empty and must parse
        /// within Min..Max through Utils. Otherwise control falls through to the red marking and
        /// false is returned. Strings are always written.
        /// </summary>
        private bool SendValue() {
            string valueStr = textBox1.Text;
            // value changed
            if (param.Type != ParamType.KD_STRING) {
                if (valueStr.Length > 0) {
                    if (param.Type == ParamType.KD_FLOAT) {
                        var value = 0f;
                        if (Utils.ParseFloat(valueStr, param.Min, param.Max, out value, true)) {
							MelvatecModInt.GetInstance().WriteValueFloat(param.Address, param.Type, value);
							textBox1.BackColor = Color.White;
                            ErrorHandler.ClearError();
                            return true;
                        }
                    }
                    else {
                        var value = 0;
						if (Utils.ParseInt(valueStr, param.Min, param.Max, out value, true)) {
							MelvatecModInt.GetInstance().WriteValue(param.Address, param.Type, (uint)value);
							textBox1.BackColor = Color.White;
                            ErrorHandler.ClearError();
                            return true;
                        }
                    }
                }
            }
            else {
                // A NUL terminator is appended, and param.Size is passed as the length.
                valueStr = valueStr + '\x0';
                MelvatecModInt.GetInstance().WriteStringValue(param.Address, param.Type, valueStr, Convert.ToInt32(param.Size));
				textBox1.BackColor = Color.White;
				ErrorHandler.ClearError();
				return true;
			}
			// Reached for empty text and for numeric input that fails to parse or is out of range.
			// The error is not cleared here, so it stays until a later good send or read.
			textBox1.BackColor = Color.IndianRed;
			return false;
		}

		private void OnEnter(object sender, EventArgs e) {
			oldValue = textBox1.Text;
		}

        private void OnLeave(Object sender, EventArgs e) {
            var valueStr = textBox1.Text;

            // On failure the typed text is kept and focus goes back to the box, so the user has to
            // correct it. Clearing update stops polling from replacing the text meanwhile.
            if (SendValue()) {
                update = true;
            } else {
                textBox1.Text = valueStr;
                textBox1.Focus();
                update = false;
            }
            // Makes the next integer read differ from the cache, so the box is rewritten with the
            // device's value and format even when it equals the value just sent. This only happens
            // when DataChanged reports a change. The float and string caches are not touched.
            oldIntValue = oldIntValue - 1; // forced update
        }

        public override int GetHeight()
        {
            return height;
        }

        /// <summary>
        /// Returns false only when a read fails. It returns true when update is false, when the
        /// data is unchanged, or after a redraw.
        /// </summary>
        public override bool UpdateValue() {
            if (update) {
                #region unterschiedliche Darstellung bei Parametereigenschaften
                int value;
                string stringValue;
                // The reference rule applies only when all its settings are present and ResultRefC
                // is not empty. Mask AND result picks the case: non-zero uses RefCResultMatch,
                // zero uses RefCResultNoMatch. VIEW_ONLY disables the box; otherwise it is enabled
                // unless the user is the default user. For example, mask 4 and result 6 give 4, a
                // match.
                if (param.RefCGroup != null && param.RefCParam != null && param.RefCResultMatch != null &&
                    param.RefCResultNoMatch != null && param.RefCMask != null && param.ResultRefC != "")
                {
                    var refCMask = Convert.ToInt32(param.RefCMask);
                    var refCResult = Convert.ToInt32(param.ResultRefC);
                    if ((refCMask & refCResult) != 0)
                    {
                        if (param.RefCResultMatch == Types.VIEW_ONLY)
                        {
                            textBox1.Enabled = false;
                        }
                        else
                        {
                            textBox1.Enabled = !Data.GetInstance().ToolUser.isDefaultUser();
                        }
                    }
                    else if (param.RefCResultNoMatch == Types.VIEW_ONLY)
                    {
                        textBox1.Enabled = false;
                    }
                    else
                    {
                        textBox1.Enabled = !Data.GetInstance().ToolUser.isDefaultUser();
                    }
                } // ende Fallunterscheidungen
                #endregion


                // The enabled state above is refreshed even when the data has not changed.
                if (!MelvatecModInt.GetInstance().DataChanged(param.Address, param.Type, Convert.ToInt32(param.Size))) {
                    return true; // no change ==> nothing to do
                }

                if (param.Type != ParamType.KD_STRING && param.Type != ParamType.KD_FLOAT) {
                    if (MelvatecModInt.GetInstance().ReadValue(param.Address, param.Type, out value)) {
                        if (value != oldIntValue) {
                            // The padding follows the type width: CHAR/UCHAR to 2 digits, INT/UINT
                            // to 4, LONG/ULONG to 8. For example, 10 as KD_INT shows as 0x000A.
                            if (param.Format == DisplayFormat.FORMAT_HEX) {
                                switch (param.Type) {
                                    case ParamType.KD_CHAR:
                                    case ParamType.KD_UCHAR:
                                        textBox1.Text = "0x" + value.ToString("X").PadLeft(2, '0');
                                        break;
                                    case ParamType.KD_INT:
                                    case ParamType.KD_UINT:
                                        textBox1.Text = "0x" + value.ToString("X").PadLeft(4, '0');
                                        break;
                                    case ParamType.KD_LONG:
                                    case ParamType.KD_ULONG:
                                        textBox1.Text = "0x" + value.ToString("X").PadLeft(8, '0');
                                        break;
                                    default:
                                        textBox1.Text = "0x" + value.ToString("X");
                                        break;
                                }
                            }
                            else {
                                // The value is cast to the parameter's width so the sign shows
                                // correctly. For example, 65535 shows as -1 for KD_INT and as
                                // 65535 for KD_UINT; 200 shows as -56 for KD_CHAR.
                                switch (param.Type) {
                                    case ParamType.KD_CHAR:
                                        sbyte sbyteVal = (sbyte)value;
                                        textBox1.Text = string.Format("{0}", sbyteVal);
                                        break;
                                    case ParamType.KD_INT:
                                        Int16 int16Val = (Int16)value;
                                        textBox1.Text = string.Format("{0}", int16Val);
                                        break;
                                    case ParamType.KD_LONG:
                                        Int32 int32Val = value;
                                        textBox1.Text = string.Format("{0}", int32Val);
                                        break;
                                    case ParamType.KD_ULONG:
                                        UInt32 uint32Val = (UInt32)value;
                                        textBox1.Text = string.Format("{0}", uint32Val);
                                        break;
                                    case ParamType.KD_UINT:
                                        UInt16 uint16Val = (UInt16)value;
                                        textBox1.Text = string.Format("{0}", uint16Val);
                                        break;
                                    case ParamType.KD_UCHAR:
                                        byte ucharVal = (byte)value;
                                        textBox1.Text = string.Format("{0}", ucharVal);
                                        break;
                                    default:
                                        textBox1.Text = string.Format("{0}", value);
                                        break;
                                }
                            }

                            // White and a cleared error only when the box was red from a failed
                            // send, so an error raised elsewhere is not cleared needlessly.
                            if (textBox1.BackColor != Color.White) {
                               textBox1.BackColor = Color.White;
                               ErrorHandler.ClearError();
                            }
                            oldIntValue = value;
                        }
                        return true;
                    }
                    else {
                        return false;
                    }
                }
                else if (param.Type == ParamType.KD_STRING) {
                    if (MelvatecModInt.GetInstance().ReadStringValue(param.Address, param.Type, out stringValue, Convert.ToInt32(param.Size))) {
                        if (!stringValue.Equals(oldStringValue)) {
                            textBox1.Text = stringValue;
                            if (textBox1.BackColor != Color.White) {
                                textBox1.BackColor = Color.White;
                                ErrorHandler.ClearError();
                            }
                            oldStringValue = stringValue;
                        }
                        return true;
                    }
                    else {
                        return false;
                    }
                }
                else {
                    // Remaining case: KD_FLOAT.
                    float floatValue;
                    if (MelvatecModInt.GetInstance().ReadValueFloat(param.Address, param.Type, out floatValue)) {
                        if (floatValue != oldFloatValue) {
                            textBox1.Text = Convert.ToString(floatValue);
                            if (textBox1.BackColor != Color.White) {
                                textBox1.BackColor = Color.White;
                                ErrorHandler.ClearError();
                            }
                            oldFloatValue = floatValue;
                        }
                        return true;
                    }
                    else {
                        return false;
                    }
                }
            }
            // While the user is typing, nothing is read and success is reported.
            return true;
        }

        public override Param GetParam() {
            return param;
        }
    }
}
