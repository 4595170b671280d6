using System;
using System.Drawing;
using System.Windows.Forms;

namespace ElroRel
{
    /// <summary>
    /// Drop-down for a parameter that takes one of the values of its VALUES list; item i shows
    /// Values[i].
    /// </summary>
    class EnumParamComponent : ParamComponent
    {
        private int height = 60;
        private EnumParam param;
        private ComboBox comboBox;
        private int oldIntValue;
        private bool updateActive;  // get value at update

        public EnumParamComponent(HelpCaller helpCaller, EnumParam param)
            : base(helpCaller)
        {
            this.param = param;
            oldIntValue = int.MaxValue;
            updateActive = false;
            Size = new Size(GetWidth(), height);
            GroupBox groupBox = new GroupBox();
            groupBox.Text = Txt.GetToken(param.DisplayName);
            groupBox.SetBounds(3, 3, GetWidth() - 5, height - 5);
            MouseMove += paramComp_MouseMove;
            this.Controls.Add(groupBox);
            comboBox = new ComboBox();
            comboBox.SetBounds(10, 20, GetWidth() - 20 - 5, height / 2);
            comboBox.DropDownStyle = ComboBoxStyle.DropDownList; // disables text editing
            comboBox.SelectedValueChanged += CheckedChanged;
            comboBox.HelpRequested += paramComp_HelpRequested;
            groupBox.Controls.Add(comboBox);

            for (int i = 0; i < param.Values.Length; i++)
            {
                comboBox.Items.Add(param.Values[i].ToString());
            }

            // Default users get a disabled box, as does a parameter shown view only.
            comboBox.Enabled = !Data.GetInstance().ToolUser.isDefaultUser() && param.DisplayParam != Types.VIEW_ONLY;
        }

        public override UserLevel GetUserLevel()
        {
            return param.UserLevel;
        }

        /// <summary>
        /// Skipped while UpdateValue selects the device value, so a refresh is not written back.
        /// </summary>
        private void CheckedChanged(Object sender, EventArgs e)
        {
            if (!updateActive && comboBox.SelectedIndex >= 0)
            {
                int value = param.Values[comboBox.SelectedIndex];
                if (value != oldIntValue)
                {
                    MelvatecModInt.GetInstance().WriteValue(param.Address, param.Type, (uint)value);
                    oldIntValue = value;
                }
            }
        }

        public override bool UpdateValue()
        {
            int value;

            if (!MelvatecModInt.GetInstance().DataChanged(param.Address, param.Type, 0))
            {
                return true; // no change ==> nothing to do
            }

            updateActive = true;
            bool read = MelvatecModInt.GetInstance().ReadValue(param.Address, param.Type, out value);
            if (read && value != oldIntValue)
            {
                comboBox.SelectedIndex = Array.IndexOf(param.Values, value);
                oldIntValue = value;
            }
            updateActive = false;
            return read;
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
