/*
 * Group of check boxes that edits a bit-mask parameter, where each selection stands for the bits
 * in its value. Boxes are placed in column 1 or 2 by their column field, or in one full-width
 * list. GetColumnParamCount sizes the panel from the longer column. Each checkbox change writes
 * the OR of all checked values. UpdateValue reads the mask back and ticks every box whose bits are
 * all set, with updateActive suppressing the write-back those ticks would cause.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace ElroRel
{
    class SelectMultiParamComponent : ParamComponent
    {
        private const int SEL_HEIGHT = 20;
        private int height;
        private SelectParam param;
        private CheckBox[] checkBoxes;
        private int oldIntValue;
        private int firstColParamCnt; // Parameter in der erste Spalte fuer GroupBox Colums-Darstellung
        private int secondColParamCnt; // Parameter in der zweite Spalte fuer GroupBox Colums-Darstellung
        private int maxParamColumn; // maximaler ParamCount
        private bool updateActive;  // get value at update
        /// <summary>
        /// Extra width added to the measured text for the check glyph.
        /// </summary>
        private int widthCheckBox = 30;

        public SelectMultiParamComponent(HelpCaller helpCaller, SelectParam param, ParamGroup paramGroup)
            : base(helpCaller)
        {
            this.param = param;
            oldIntValue = int.MaxValue;
            updateActive = false;
            // Must run before the height is computed, because it fills maxParamColumn.
            GetColumnParamCount();
            if (maxParamColumn == 0)
            {
                // Single-list case: one row per selection plus one for the group title. For
                // example, 4 selections give 20 * 5 = 100.
                height = SEL_HEIGHT * (param.Selections.Count + 1);
            }
            else
            {
                // Two-column case: for example, 3 boxes in column 1 and 2 in column 2 give 20 * (3
                // + 2) = 100.
                height = SEL_HEIGHT * (maxParamColumn + 2);
            }
            Size = new Size(GetWidth(), height);

            GroupBox groupBox = new GroupBox();
            groupBox.Text = Txt.GetToken(param.DisplayName);
            groupBox.SetBounds(3, 3, GetWidth() - 5, height - 5);

            this.Controls.Add(groupBox);
            MouseMove += paramComp_MouseMove;
            
            checkBoxes = new CheckBox[param.Selections.Count];

            // y tracks column 1, checkboxPosRow2 tracks column 2 and checkboxPosRow tracks entries
            // in neither column. x changes only for columns 1 and 2, so other entries keep the
            // last x (10 at the start).
            int x = 10;
            int y = 15;
            int checkboxPosRow = 15;
            int checkboxPosRow2 = 15;
            int checkboxSize = 0;
            for (int i = 0; i < param.Selections.Count; i++)
            {
                if (param.Selections[i].column == 1)
                {
                    x = 10;
                }
                else if (param.Selections[i].column == 2)
                {
                    x = 150;
                }

                checkBoxes[i] = new CheckBox();
                checkBoxes[i].Text = Txt.GetToken(param.Selections[i].text);
                checkBoxes[i].CheckedChanged += CheckedChanged;
                checkBoxes[i].HelpRequested += paramComp_HelpRequested;
                //get checkbox with measured
                Size sizeCheckBox = TextRenderer.MeasureText(checkBoxes[i].Text, checkBoxes[i].Font);

                if (param.Selections[i].column == 1)
                {
                    // Width is the measured text plus 30 for the box glyph. Full-width entries use
                    // the panel width instead.
                    checkboxSize = sizeCheckBox.Width + widthCheckBox;
                    checkBoxes[i].SetBounds(x, y, checkboxSize, SEL_HEIGHT);
                }
                else if (param.Selections[i].column == 2)
                {
                    checkboxSize = sizeCheckBox.Width + widthCheckBox;
                    checkBoxes[i].SetBounds(x, checkboxPosRow2, checkboxSize, SEL_HEIGHT);
                }
                else
                {
                    checkBoxes[i].SetBounds(x, checkboxPosRow, GetWidth(), SEL_HEIGHT);
                }

                // A hidden box still advances its row position below, so it leaves a gap.
                if (checkBoxes[i].Text.Equals("")) // checkbox is not visible when checkboxt-Text is empty
                {
                    checkBoxes[i].Visible = false;
                }

                // Same enable precedence as the other editors: default user, then the group's
                // Display, then the parameter's DisplayParam.
                if (Data.GetInstance().ToolUser.isDefaultUser())
                {
                    checkBoxes[i].Enabled = false;
                }
                else
                {
                    // set display with paramgroups
                    if (paramGroup.Display == Types.VIEW_ONLY)
                    {
                        checkBoxes[i].Enabled = false;
                    }
                    else
                    {
                        checkBoxes[i].Enabled = true;
                    }

                    // set display with param 
                    if (param.DisplayParam == Types.VIEW_AND_MODIFY)
                    {
                        checkBoxes[i].Enabled = true;
                    }
                    if (param.DisplayParam == Types.VIEW_ONLY)
                    {
                        checkBoxes[i].Enabled = false;
                    }
                }

                groupBox.Controls.Add(checkBoxes[i]);
                if (param.Selections[i].column == 1)
                {
                    y += SEL_HEIGHT;
                }
                else if (param.Selections[i].column == 2)
                {
                    checkboxPosRow2 += SEL_HEIGHT;
                }
                else // all CheckBoxes in a column
                {
                    checkboxPosRow += SEL_HEIGHT;
                }
            } // rof
        }

        public override UserLevel GetUserLevel()
        {
            return param.UserLevel;
        }

        private void CheckedChanged(Object sender, EventArgs e)
        {
            // Changes made by UpdateValue while updateActive is set are ignored, so a read value
            // is not written straight back.
            if (!updateActive)
            {
                int value = 0;

                for (int i = 0; i < param.Selections.Count; i++)
                {
                    if (checkBoxes[i].Checked)
                    {
                        // For example, boxes with values 1 and 4 checked give 5. Unchecking a box
                        // also triggers a write of the new OR.
                        value = value | param.Selections[i].value;
                    }
                }
				MelvatecModInt.GetInstance().WriteValue(param.Address, param.Type, (uint)value);
			}


        }

        public override int GetHeight()
        {
            return height;
        }

        public override bool UpdateValue()
        {
            int value;

            #region unterschiedliche Darstellung bei Parametereigenschaften
            if (param.RefCGroup != null && param.RefCParam != null && param.RefCResultMatch != null &&
                param.RefCResultNoMatch != null && param.RefCMask != null && param.ResultRefC != "")
            {
                var refCMask = Convert.ToInt32(param.RefCMask);
                var refCResult = Convert.ToInt32(param.ResultRefC);
                if ((refCMask & refCResult) != 0)
                {
                    if (param.RefCResultMatch == Types.VIEW_ONLY)
                    {
                        for (int i = 0; i < param.Selections.Count; i++)
                        {
                            checkBoxes[i].Enabled = false;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < param.Selections.Count; i++)
                        {
                            checkBoxes[i].Enabled = !Data.GetInstance().ToolUser.isDefaultUser();
                        }
                    }
                }
                else if (param.RefCResultNoMatch == Types.VIEW_ONLY)
                {
                    for (int i = 0; i < param.Selections.Count; i++)
                    {
                        checkBoxes[i].Enabled = false;
                    }
                }
                else
                {
                    for (int i = 0; i < param.Selections.Count; i++)
                    {
                        checkBoxes[i].Enabled = !Data.GetInstance().ToolUser.isDefaultUser();
                    }
                }
            }
            #endregion



            // Size 0 is passed, unlike the text editor, which passes param.Size.
            if (!MelvatecModInt.GetInstance().DataChanged(param.Address, param.Type, 0))
            {
                return true; // no change ==> nothing to do
            }

            // Set before the read and cleared on both the success and failure paths, so
            // CheckedChanged stays off only during this update.
            updateActive = true;
            if (MelvatecModInt.GetInstance().ReadValue(param.Address, param.Type, out value))
            {
                if (value != oldIntValue)
                {
                    for (int i = 0; i < param.Selections.Count; i++)
                    {
                        // A box is ticked only when all its bits are set. With value 5, a
                        // selection of 4 is ticked (5 & 4 = 4), but a selection of 6 is not (5 & 6
                        // = 4). A selection value of 0 is always ticked.
                        if ((value & param.Selections[i].value) == param.Selections[i].value)
                        {
                            checkBoxes[i].Checked = true;
                        }
                        else
                        {
                            checkBoxes[i].Checked = false;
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

        public override Param GetParam()
        {
            return param;
        }

        /**
         * Fuer GroupBox Column-Darstellung Parameter-Anzahl der jeweiligen Spalte bestimmen
         */
        public void GetColumnParamCount()
        {

            // Counting stops at the first selection outside columns 1 and 2, so only the leading
            // run of column entries is counted. The counts add to the fields, which start at 0.
            for (int i = 0; i < param.Selections.Count; i++)
            {
                if (param.Selections[i].column == 1)
                {
                    firstColParamCnt++;
                }
                else if (param.Selections[i].column == 2)
                {
                    secondColParamCnt++;
                }
                else
                {
                    break;
                }
            }

            // maxParamColumn becomes the larger count. It is 0 only when both counts are 0, for
            // example when the first selection has neither column, which selects the single-list
            // layout.
            if (firstColParamCnt > secondColParamCnt)
            {
                maxParamColumn = firstColParamCnt;
            }
            else if (firstColParamCnt < secondColParamCnt)
            {
                maxParamColumn = secondColParamCnt;
            }
            else if (firstColParamCnt == secondColParamCnt)
            {
                maxParamColumn = secondColParamCnt;
            }
            else // dont use 2 Columns
            {
                maxParamColumn = 0;
            }
        }
    }
}
