namespace ElroRel
{
    partial class DBCExportForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DBCExportForm));
            this.exportBtn = new System.Windows.Forms.Button();
            this.cancelBtn = new System.Windows.Forms.Button();
            this.optPanel = new System.Windows.Forms.Panel();
            this.optGroupBox = new System.Windows.Forms.GroupBox();
            this.typePanel = new System.Windows.Forms.Panel();
            this.multiExportType_RB = new System.Windows.Forms.RadioButton();
            this.slimExportType_RB = new System.Windows.Forms.RadioButton();
            this.compressedRB = new System.Windows.Forms.RadioButton();
            this.optGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // exportBtn
            // 
            this.exportBtn.Location = new System.Drawing.Point(10, 253);
            this.exportBtn.Name = "exportBtn";
            this.exportBtn.Size = new System.Drawing.Size(113, 32);
            this.exportBtn.TabIndex = 0;
            this.exportBtn.Text = "Export";
            this.exportBtn.UseVisualStyleBackColor = true;
            this.exportBtn.Click += new System.EventHandler(this.exportBtn_Click);
            // 
            // cancelBtn
            // 
            this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelBtn.Location = new System.Drawing.Point(164, 253);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Size = new System.Drawing.Size(113, 32);
            this.cancelBtn.TabIndex = 1;
            this.cancelBtn.Text = "Cancel";
            this.cancelBtn.UseVisualStyleBackColor = true;
            // 
            // optPanel
            // 
            this.optPanel.AutoScroll = true;
            this.optPanel.Location = new System.Drawing.Point(6, 19);
            this.optPanel.Name = "optPanel";
            this.optPanel.Size = new System.Drawing.Size(255, 178);
            this.optPanel.TabIndex = 0;
            // 
            // optGroupBox
            // 
            this.optGroupBox.Controls.Add(this.optPanel);
            this.optGroupBox.Location = new System.Drawing.Point(10, 50);
            this.optGroupBox.Name = "optGroupBox";
            this.optGroupBox.Size = new System.Drawing.Size(267, 173);
            this.optGroupBox.TabIndex = 2;
            this.optGroupBox.TabStop = false;
            this.optGroupBox.Text = "Options";
            this.optGroupBox.Enter += new System.EventHandler(this.groupBox1_Enter);
            // 
            // typePanel
            // 
            this.typePanel.AutoScroll = true;
            this.typePanel.Location = new System.Drawing.Point(6, 19);
            this.typePanel.Name = "typePanel";
            this.typePanel.Size = new System.Drawing.Size(160, 178);
            this.typePanel.TabIndex = 0;
            // 
            // multiExportType_RB
            // 
            this.multiExportType_RB.AutoSize = true;
            this.multiExportType_RB.Checked = true;
            this.multiExportType_RB.Location = new System.Drawing.Point(10, 20);
            this.multiExportType_RB.Name = "multiExportType_RB";
            this.multiExportType_RB.Size = new System.Drawing.Size(81, 17);
            this.multiExportType_RB.TabIndex = 0;
            this.multiExportType_RB.TabStop = true;
            this.multiExportType_RB.Tag = "All";
            this.multiExportType_RB.Text = "Multiplexed ";
            this.multiExportType_RB.Click += new System.EventHandler(this.typesRB_Click);
            // 
            // slimExportType_RB
            // 
            this.slimExportType_RB.AutoSize = true;
            this.slimExportType_RB.Location = new System.Drawing.Point(119, 20);
            this.slimExportType_RB.Name = "slimExportType_RB";
            this.slimExportType_RB.Size = new System.Drawing.Size(47, 17);
            this.slimExportType_RB.TabIndex = 1;
            this.slimExportType_RB.Tag = "Specific";
            this.slimExportType_RB.Text = "Slim ";
            this.slimExportType_RB.Click += new System.EventHandler(this.typesRB_Click);
            // 
            // compressedRB
            // 
            this.compressedRB.AutoSize = true;
            this.compressedRB.Location = new System.Drawing.Point(194, 20);
            this.compressedRB.Name = "compressedRB";
            this.compressedRB.Size = new System.Drawing.Size(83, 17);
            this.compressedRB.TabIndex = 2;
            this.compressedRB.Tag = "Compressed";
            this.compressedRB.Text = "Compressed";
            this.compressedRB.Click += new System.EventHandler(this.typesRB_Click);
            // 
            // DBCExportForm
            // 
            this.AcceptButton = this.exportBtn;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelBtn;
            this.ClientSize = new System.Drawing.Size(288, 305);
            this.Controls.Add(this.multiExportType_RB);
            this.Controls.Add(this.slimExportType_RB);
            this.Controls.Add(this.compressedRB);
            this.Controls.Add(this.optGroupBox);
            this.Controls.Add(this.cancelBtn);
            this.Controls.Add(this.exportBtn);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "DBCExportForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Export";
            this.Load += new System.EventHandler(this.Export_Load);
            this.optGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Button exportBtn;
        private System.Windows.Forms.Button cancelBtn;
        private System.Windows.Forms.Panel optPanel;
        private System.Windows.Forms.GroupBox optGroupBox;
        private System.Windows.Forms.RadioButton multiExportType_RB;
        private System.Windows.Forms.RadioButton slimExportType_RB;
        private System.Windows.Forms.RadioButton compressedRB;
        private System.Windows.Forms.Panel typePanel;
    }
}
