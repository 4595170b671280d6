namespace ElroRel
{
    partial class DatFilesUpdateForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.updateProgressTxt = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // updateProgressTxt
            // 
            this.updateProgressTxt.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.updateProgressTxt.Location = new System.Drawing.Point(0, 2);
            this.updateProgressTxt.Name = "updateProgressTxt";
            this.updateProgressTxt.Size = new System.Drawing.Size(800, 448);
            this.updateProgressTxt.TabIndex = 0;
            this.updateProgressTxt.Text = "";
            // 
            // DatFilesUpdateForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Controls.Add(this.updateProgressTxt);
            this.Name = "DatFilesUpdateForm";
            this.Text = "Update Dat Files";
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.RichTextBox updateProgressTxt;
    }
}
