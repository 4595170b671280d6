/*
 * Shows one selection parameter as a group box of radio buttons and keeps the checked button in
 * step with a device value. The constructor sizes the box and lays out the buttons in one or two
 * columns, and it sets each button's enabled state from user and display rights. UpdateValue reads
 * the value back and checks the matching button, with updateActive raised so the CheckedChanged
 * handler does not write it back. A click by the user goes through CheckedChanged, which writes
 * the chosen value. oldIntValue holds the last value read or written and is shared by both paths.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace ElroRel
{
    class SelectSingleRadioComponent : ParamComponent
    {
        const int SEL_HEIGHT = 20;
        int widthRadio = 30;
        private int height;
        private SelectParam param;
        private RadioButton[] radioButtons;
        private int oldIntValue;
        private bool updateActive;
        private int firstColParamCnt;
        private int secondColParamCnt;
        private int maxParamColumn;

        public SelectSingleRadioComponent(HelpCaller helpCaller, SelectParam param, ParamGroup paramGroup)
            : base(helpCaller)
        {
            this.param = param;
            // int.MaxValue is a start value that no selection is expected to use, so the first
            // successful read always sets the check marks.
            this.oldIntValue = int.MaxValue;
            this.updateActive = false;
            
            GetColumnParamCount();
            // maxParamColumn is 0 only when the first selection has no column 1 or 2. One row is
            // kept for the group box caption, and column layouts get one more. Example: three
            // column-1 and two column-2 selections give 20 * (3 + 2) = 100.
            if (maxParamColumn == 0)
            {
                this.height = SEL_HEIGHT * (param.Selections.Count + 1);
            }
            else
            {
                this.height = SEL_HEIGHT * (maxParamColumn + 2); 
            }
            Size = new Size(GetWidth(), height);

            GroupBox group = new GroupBox();
            group.Text = Txt.GetToken(param.DisplayName);
            group.SetBounds(3, 3, GetWidth() - 5, height - 5); 
            MouseMove += new MouseEventHandler(paramComp_MouseMove);
            Controls.Add(group);

            radioButtons = new RadioButton[param.Selections.Count];
            // y1 and y2 move down column 1 and column 2 on their own, and y is for selections with
            // no column.
            int x = 10;
            int y = 15;
            int y1 = 15;
            int y2 = 15;

            int width = 0;

            for (int i = 0; i < param.Selections.Count; i++)
            {
                // A selection outside columns 1 and 2 keeps the x of the button before it.
                if (param.Selections[i].column == 1)
                {
                    x = 10;
                }
                else if (param.Selections[i].column == 2)
                {
                    x = 150;
                }

                radioButtons[i] = new RadioButton();
                radioButtons[i].Text = Txt.GetToken(param.Selections[i].text);
                radioButtons[i].CheckedChanged += new EventHandler(CheckedChanged);
                radioButtons[i].HelpRequested += new HelpEventHandler(paramComp_HelpRequested);

                Size textSize = TextRenderer.MeasureText(radioButtons[i].Text, radioButtons[i].Font);
                if (param.Selections[i].column == 1)
                {

                    // A column-1 button gets half the component width less 10, or the text width
                    // plus the radio glyph allowance if that is larger.
                    width = GetWidth() / 2 - 10; // 1개의 컬럼에서 기본 사이즈
                    if (width < textSize.Width + widthRadio)
                    {
                        width = textSize.Width + widthRadio;
                    }
                    radioButtons[i].SetBounds(x, y1, width, SEL_HEIGHT);
                    
                }
                else if (param.Selections[i].column == 2)
                {
                    // 2개의 컬럼의 길이가 차이 보정
                    if (width < textSize.Width + widthRadio)
                    {
                        width = textSize.Width + widthRadio;
                    }
                    radioButtons[i].SetBounds(x, y2, width, SEL_HEIGHT);
                }
                else
                    radioButtons[i].SetBounds(x, y, GetWidth(), SEL_HEIGHT);


                // Selections whose text is empty still get a button, so index i stays aligned with
                // param.Selections, but the button is hidden.
                if (radioButtons[i].Text.Equals(""))
                    radioButtons[i].Visible = false;

                if (Data.GetInstance().ToolUser.isDefaultUser())     // 상위 tool에서 볼수 있는 권한만 잇을때 처리
                    radioButtons[i].Enabled = false;
                else
                {
                    // The checks run in order and the last match wins. The group setting comes
                    // first, then a parameter-level VIEW_AND_MODIFY or VIEW_ONLY overrides it.
                    if (paramGroup.Display == Types.VIEW_ONLY)
                        radioButtons[i].Enabled = false;
                    else
                        radioButtons[i].Enabled = true;

                    if(param.DisplayParam == Types.VIEW_AND_MODIFY)
                        radioButtons[i].Enabled = true;


                    if (param.DisplayParam == Types.VIEW_ONLY)       // view only일때 수정만 불가능하다.
                        radioButtons[i].Enabled = false;   
                }

                group.Controls.Add(radioButtons[i]);

                if (param.Selections[i].column == 1)
                {
                    y1 += SEL_HEIGHT;
                }
                else if (param.Selections[i].column == 2)
                {
                    y2 += SEL_HEIGHT;
                }
                
                else
                {
                    y += SEL_HEIGHT;
                }
            }
        }

        public override UserLevel GetUserLevel()
        {
            return param.UserLevel;
        }

        private void CheckedChanged(object sender, EventArgs e)
        {
            // This skips events raised while UpdateValue sets Checked from a device read.
            if (!updateActive)
            {
                for (int i = 0; i < param.Selections.Count; i++)
                {
                    // CheckedChanged fires on both the button being cleared and the one being
                    // checked. Only the checked one writes, and only when its value differs from
                    // the last one known.
                    if (radioButtons[i].Checked)
                    {
                        int value = param.Selections[i].value;
                        if (value != oldIntValue)
                        {
                            MelvatecModInt.GetInstance().WriteValue(param.Address, param.Type, (uint)value);
                            oldIntValue = value;
                        }
                    }
                }
            }
        }

        public override bool UpdateValue()
        {
            int value;

            // The reference-mode override applies only when every reference field is set and
            // ResultRefC is not empty.
            if (param.RefCGroup != null && param.RefCParam != null && param.RefCResultMatch != null && param.RefCResultNoMatch != null && 
                param.RefCMask != null && param.ResultRefC != "")
            {
                int mask = Convert.ToInt32(param.RefCMask);
                int resultValue = Convert.ToInt32(param.ResultRefC);
                
                // Any common bit counts as a match. Example: mask 4 and result 6 give 4 & 6 = 4,
                // so the RefCResultMatch rule applies.
                if ((mask & resultValue) != 0)   // 할당한 refc만큼 refc모드인지 체크
                {
                    if (param.RefCResultMatch == Types.VIEW_ONLY)
                    {
                        for (int i = 0; i < param.Selections.Count; i++)
                            radioButtons[i].Enabled = false;
                    }
                    else
                    {
                        for (int i = 0; i < param.Selections.Count; i++)
                            radioButtons[i].Enabled = !Data.GetInstance().ToolUser.isDefaultUser();
                    }
                }
                else
                {
                    if (param.RefCResultNoMatch == Types.VIEW_ONLY)
                    {
                        for (int i = 0; i < param.Selections.Count; i++)
                            radioButtons[i].Enabled = false;
                    }
                    else
                    {
                        for (int i = 0; i < param.Selections.Count; i++)
                            radioButtons[i].Enabled = !Data.GetInstance().ToolUser.isDefaultUser();
                    }
                }
            }


            // If the device value has not changed, there is nothing to refresh, and the call
            // counts as a success.
            if (!MelvatecModInt.GetInstance().DataChanged(param.Address, param.Type, 0))
                return true;

            // With updateActive raised, the Checked changes below are not written back to the
            // device. It is cleared again on both return paths.
            updateActive = true;
            if (MelvatecModInt.GetInstance().ReadValue(param.Address, param.Type, out value))
            {
                // 세팅값 바뀌었을때, 라디오 박스 체크.
                if (value != oldIntValue)
                {
                    // Every button is set, so a value that matches no selection leaves all of them
                    // unchecked.
                    for (int i = 0; i < param.Selections.Count; i++)
                    {
                        if (value == param.Selections[i].value)
                        {
                            radioButtons[i].Checked = true;
                        }
                        else
                        {
                            radioButtons[i].Checked = false;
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
                // false tells the caller that the read failed. The checks and oldIntValue are left
                // as they were.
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
        public void GetColumnParamCount()
        {
            // Counting stops at the first selection that is in neither column, so selections after
            // it are not counted.
            for (int i = 0; i < param.Selections.Count; i++)
            {
                if (param.Selections[i].column == 1)
                    firstColParamCnt += 1;

                else if (param.Selections[i].column == 2)
                    secondColParamCnt += 1;

                else
                    break;
            }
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
            else
                maxParamColumn = 0;
        }
    }
}
