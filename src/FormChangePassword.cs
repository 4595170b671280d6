using System;
using System.Drawing;
using System.Windows.Forms;

namespace ElroRel
{
    /// <summary>
    /// Changes the password of the current user level, given the old one.
    /// </summary>
    class FormChangePassword : Form
    {
        private TextBox oldPasswordTxt;
        private TextBox newPasswordTxt;

        public FormChangePassword()
        {
            Label oldLabel = new Label();
            oldLabel.Location = new Point(10, 15);
            oldLabel.Size = new Size(120, 20);
            oldLabel.Text = Txt.GetText("Tk:ElroRel:OLD_PASSWORD");

            oldPasswordTxt = new TextBox();
            oldPasswordTxt.Location = new Point(140, 12);
            oldPasswordTxt.Size = new Size(140, 20);
            oldPasswordTxt.UseSystemPasswordChar = true;

            Label newLabel = new Label();
            newLabel.Location = new Point(10, 45);
            newLabel.Size = new Size(120, 20);
            newLabel.Text = Txt.GetText("Tk:ElroRel:NEW_PASSWORD");

            newPasswordTxt = new TextBox();
            newPasswordTxt.Location = new Point(140, 42);
            newPasswordTxt.Size = new Size(140, 20);
            newPasswordTxt.UseSystemPasswordChar = true;

            Controls.Add(oldLabel);
            Controls.Add(oldPasswordTxt);
            Controls.Add(newLabel);
            Controls.Add(newPasswordTxt);
            FormPassword.AddDialogButtons(this, 80, butOK_Click);
            ClientSize = new Size(290, 115);
            Text = Txt.GetText("Tk:DBCCreator:USER_SETTINGS_PASS");
        }

        private void butOK_Click(object sender, EventArgs e)
        {
            if (Data.GetInstance().ToolUser.ChangePassword(oldPasswordTxt.Text, newPasswordTxt.Text))
            {
                MessageBox.Show(Txt.GetText("Tk:ElroRel:PASSWORD_CHANGED"), Txt.GetText("Tk:ElroRel:FEEDBACK"),
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                DialogResult = DialogResult.OK;
            }
            else
            {
                MessageBox.Show(Txt.GetText("Tk:ElroRel:ERR_PASSWORD"), Txt.GetText("Tk:All:ERROR_TITLE"),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                DialogResult = DialogResult.Cancel;
            }
            Close();
        }
    }
}
