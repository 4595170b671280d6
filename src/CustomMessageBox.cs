/*
 * Provides a fixed-size dialog with a text label and three buttons whose captions the caller
 * supplies. Clicking a button records Yes, No or Ignore and closes the form. The choice is kept in
 * a private field rather than in the form's DialogResult, so callers show the form and afterwards
 * read the answer through ReadResult.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ElroRel
{
    public class CustomMessageBox : Form
    {
        private DialogResult result;
        private Label message = new Label();
        private Button b1 = new Button(), b2 = new Button(), b3 = new Button();

        /// <summary>
        /// Leaves the form empty: no label or buttons are added, and ReadResult returns the default
        /// value.
        /// </summary>
        public CustomMessageBox()
        {
        }
        public CustomMessageBox(string title, string body, string button1, string button2, string button3)
        {
            this.ClientSize = new System.Drawing.Size(490, 150);
            this.Text = title;
            b1.Location = new System.Drawing.Point(45, 112);
            b1.Size = new System.Drawing.Size(100, 23);
            b1.Text = button1;
            b1.BackColor = Control.DefaultBackColor;
            b3.AutoSize = true;
            b2.Location = new System.Drawing.Point(190, 112);
            b2.Size = new System.Drawing.Size(100, 23);
            b2.Text = button2;
            b2.BackColor = Control.DefaultBackColor;
            b3.AutoSize = true;
            b3.Location = new System.Drawing.Point(335, 112);
            b3.Size = new System.Drawing.Size(100, 23);
            b3.Text = button3;
            b3.BackColor = Control.DefaultBackColor;
            b3.AutoSize = true;

            message.Location = new System.Drawing.Point(10, 10);
            // The label covers 450 by 140 of the 490 by 150 client area with AutoSize off, so
            // longer text is clipped and the buttons at y 112 overlap its lower part.
            message.SetBounds(10, 10, 450, 140);
            message.Text = body;
            message.Font = Control.DefaultFont;
            message.AutoSize = false;
            this.ShowIcon = false;
            b1.Click += new EventHandler(btn_Click);
            b2.Click += new EventHandler(btn_Click);
            b3.Click += new EventHandler(btn_Click);
            this.Controls.Add(b1);
            this.Controls.Add(b2);
            this.Controls.Add(b3);
            this.Controls.Add(message);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
        }
        /// <summary>
        /// b1 maps to Yes, b2 to No, and any other sender, which here can only be b3, to Ignore.
        /// </summary>
        private void btn_Click(object sender, EventArgs e)
        {
            if (sender == b1)
            {
                this.result = DialogResult.Yes;
            }
            else if (sender == b2)
            {
                this.result = DialogResult.No;
            }
            else
            {
                this.result = DialogResult.Ignore;
            }
            this.Close();
        }
        /// <summary>
        /// Returns DialogResult.None, the enum's default, when the form closed without a button
        /// click, for example through its close box.
        /// </summary>
        public DialogResult ReadResult()
        {
            return this.result;
        }
    }
}
