/*
 * Drop-down list editing a parameter that takes exactly one of several values. With an empty
 * display name it is a bare 37-pixel combo box; otherwise the box sits in a titled 60-pixel group
 * box. Choosing an item writes that selection's value. UpdateValue rebuilds the item texts from
 * reference results, applies the reference enable rule and selects the item matching the read
 * value, with updateActive suppressing the write-back.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ElroRel
{
    class SelectSingleComboComponent : ParamComponent
    {
        private const int height_no_title = 37;
        private const int margin = 10;
        private int height = 60;
        private SelectParam param;
        private ComboBox comboBox;
        private int oldIntValue;
        private bool updateActive;  // get value at update

        public SelectSingleComboComponent(HelpCaller helpCaller, SelectParam param, ParamGroup paramGroup)
            : base(helpCaller)
        {
            this.param = param;
            oldIntValue = int.MaxValue;
            updateActive = false;
            // An empty display name means there is no title, so no group box is created.
            if (param.DisplayName == "")
            {
                height = height_no_title;
                Size = new Size(GetWidth(), height);
                MouseMove += paramComp_MouseMove;
                comboBox = new ComboBox();
                comboBox.SetBounds(3, 10, GetWidth() - 5, height);
                comboBox.DropDownStyle = ComboBoxStyle.DropDownList; // disables text editing
                Controls.Add(comboBox); // comboBox is not in a groupBox
            }
            else
            {
                Size = new Size(GetWidth(), height);
                GroupBox groupBox = new GroupBox();
                groupBox.Text = Txt.GetToken(param.DisplayName);
                groupBox.SetBounds(3, 3, GetWidth() - 5, height - 5);
                MouseMove += paramComp_MouseMove;
                this.Controls.Add(groupBox);
                comboBox = new ComboBox();
                // Sits inside the group box below its title; height / 2 gives 30.
                comboBox.SetBounds(10, margin + 10, GetWidth() - 20 - 5, height / 2);
                comboBox.DropDownStyle = ComboBoxStyle.DropDownList; // disables text editing
                groupBox.Controls.Add(comboBox); // comboBox is in a groupBox
            }


            // One handler each for the whole box, not one per item.
            comboBox.SelectedValueChanged += CheckedChanged;
            comboBox.HelpRequested += paramComp_HelpRequested;
            // The enable rules run inside the item loop, so with no selections they never run and
            // the box keeps its default enabled state.
            for (int i = 0; i < param.Selections.Count; i++)
            {
                comboBox.Items.Add(Txt.GetToken(param.Selections[i].text));

                if (Data.GetInstance().ToolUser.isDefaultUser())
                {
                    comboBox.Enabled = false;
                }
                else
                {
                    // set display with paramgroups
                    if (paramGroup.Display == Types.VIEW_ONLY)
                    {
                        comboBox.Enabled = false;
                    }
                    else
                    {
                        comboBox.Enabled = true;
                    }

                    // set display with param 
                    if (param.DisplayParam == Types.VIEW_AND_MODIFY)
                    {
                        comboBox.Enabled = true;
                    }
                    if (param.DisplayParam == Types.VIEW_ONLY)
                    {
                        comboBox.Enabled = false;
                    }
                }
            }
        }

        public override UserLevel GetUserLevel()
        {
            return param.UserLevel;
        }

        private void CheckedChanged(Object sender, EventArgs e)
        {
            if (!updateActive)
            {
                // SelectedIndex is -1 when nothing is selected, and then nothing is written.
                int selectedIndex = comboBox.SelectedIndex;
                if (selectedIndex >= 0)
                {
                    int value = param.Selections[selectedIndex].value;
                    // Choosing the value already cached does not write it again. oldIntValue is
                    // updated here as well as in UpdateValue.
                    if (value != oldIntValue) // verhindert Senden des Wertes bei Reaktivierung der Combobox
                    {
						MelvatecModInt.GetInstance().WriteValue(param.Address, param.Type, (uint)value);
						oldIntValue = value;
                    }
                }
            }
        }

        /**
         * Updatefunktion fuer Parameterauswahlbox fuer OemCompesationMode Darstellung
         * um die Auswahle-Texte mit entsprechenden Map-Informationen im Singlemode darzustellen
         */
        public override bool UpdateValue()
        {
            int value;
            string selectText = null;
            // Runs on every call, before the change check. Each item is rebuilt from its original
            // selection text, so earlier replacements never pile up.
            for (int i = 0; i < param.Selections.Count; i++)
            {
                if (param.RefAGroup != null && param.RefAParam != null && param.RefBGroup != null && param.RefBParam != null)
                {
                    selectText = param.Selections[i].text;
                    // For example, "@RefA@ Mode" with ResultRefA "3" becomes "3: Mode".
                    selectText = selectText.Replace("@RefA@", param.ResultRefA+":");
                    selectText = selectText.Replace("@RefB@", param.ResultRefB + ":");
                    comboBox.Items[i] = Txt.GetToken(selectText);
                }
            }
            #region unterschiedliche Darstellung bei Parametereigenschaften
            // Same reference rule as the other editors: mask AND result chooses between
            // RefCResultMatch and RefCResultNoMatch, and VIEW_ONLY disables the box.
            if (param.RefCGroup != null && param.RefCParam != null && param.RefCResultMatch != null &&
                param.RefCResultNoMatch != null && param.RefCMask != null && param.ResultRefC != "")
            {
                var refCMask = Convert.ToInt32(param.RefCMask);
                var refCResult = Convert.ToInt32(param.ResultRefC);
                if ((refCMask & refCResult) != 0)
                {
                    if (param.RefCResultMatch == Types.VIEW_ONLY)
                    {
                        comboBox.Enabled = false;
                    }
                    else
                    {
                        comboBox.Enabled = !Data.GetInstance().ToolUser.isDefaultUser();
                    }
                }
                else if (param.RefCResultNoMatch == Types.VIEW_ONLY)
                {
                    comboBox.Enabled = false;
                }
                else
                {
                    comboBox.Enabled = !Data.GetInstance().ToolUser.isDefaultUser();
                }
            }
            #endregion


            // Size 0 is passed for this integer selection.
            if (!MelvatecModInt.GetInstance().DataChanged(param.Address, param.Type, 0))
            {
                return true; // no change ==> nothing to do
            }

            // Guards the SelectedIndex change below so CheckedChanged does not write the read
            // value back.
            updateActive = true;
            if (MelvatecModInt.GetInstance().ReadValue(param.Address, param.Type, out value))
            {
                if (value != oldIntValue)
                {
                    // When no selection matches, the current item stays selected, but the cache
                    // still takes the new value. With duplicate values the last match wins.
                    for (int i = 0; i < param.Selections.Count; i++)
                    {
                        if (value == param.Selections[i].value)
                        {
                            comboBox.SelectedIndex = i;
                        }
                    }

                    oldIntValue = value;
                }
                updateActive = false;
                return true;
            }
            else
            {
                updateActive = false;
                return false;
            }
        }
        public override int GetHeight()
        {
            return height;
        }
        public override Param GetParam()
        {
            return param;
        }
    }
}
