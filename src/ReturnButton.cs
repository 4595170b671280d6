/*
 * Command button that returns to the device selection form when clicked and shows the "HelpReturn"
 * help key on hover or when help is requested.
 */
using System;
using System.Windows.Forms;

namespace ElroRel
{
    class ReturnButton : CommandButton
    {
        private MainForm main;
        private string help = "HelpReturn";

        public ReturnButton(MainForm main) :
            base(main, null)
        {
            this.main = main;
            HelpRequested += button_HelpRequested;
            MouseHover += button_MouseHover;
            Name = "butReturn";
            Text = Txt.GetText("Tk:ElroRel:BUTTON_RETURN");
            Enabled = true;
        }

        /// <summary>
        /// The base OnClick is not called, so handlers attached to the Click event are not raised;
        /// only the form switch runs.
        /// </summary>
        protected override void OnClick(EventArgs e) {
            main.ShowSelectDeviceForm();
        }

        private void button_HelpRequested(object sender, HelpEventArgs hlpevent) {
            main.SetHelp(help);
        }

        private void button_MouseHover(object sender, EventArgs e) {
            main.SetHelp(help);
        }
    }
}
