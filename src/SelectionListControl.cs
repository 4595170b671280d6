/*
 * User control holding one details-mode ListView that fills it, with eight columns: interface,
 * name, signature, serial number, software and hardware version, CAN id and device mode/status.
 * One full row can be selected at a time. OwnerDraw is on, so items are painted through the
 * ListView draw events.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ElroRel
{
    public class SelectionListControl : UserControl
    {
        private IContainer components;
        private ListView listView1;
        private ColumnHeader colInterface;
        private ColumnHeader colName;
        private ColumnHeader colSig;
        private ColumnHeader colSerNu;
        private ColumnHeader colSwVer;
        private ColumnHeader colHwVer;
        private ColumnHeader colCanId;
        private ColumnHeader colState;

        public SelectionListControl()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.listView1 = new System.Windows.Forms.ListView();
            this.colInterface = new System.Windows.Forms.ColumnHeader();
            this.colName = new System.Windows.Forms.ColumnHeader();
            this.colSig = new System.Windows.Forms.ColumnHeader();
            this.colSerNu = new System.Windows.Forms.ColumnHeader();
            this.colSwVer = new System.Windows.Forms.ColumnHeader();
            this.colHwVer = new System.Windows.Forms.ColumnHeader();
            this.colCanId = new System.Windows.Forms.ColumnHeader();
            this.colState = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // listView1
            // 
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colInterface,
            this.colName,
            this.colSig,
            this.colSerNu,
            this.colSwVer,
            this.colHwVer,
            this.colCanId,
            this.colState});
            this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView1.FullRowSelect = true;
            this.listView1.HideSelection = false;
            this.listView1.Location = new System.Drawing.Point(0, 0);
            this.listView1.MultiSelect = false;
            this.listView1.Name = "listView1";
            this.listView1.OwnerDraw = true;
            this.listView1.Size = new System.Drawing.Size(1038, 332);
            this.listView1.TabIndex = 1;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            // 
            // colInterface
            // 
            this.colInterface.Text = "Int";
            this.colInterface.Width = 30;
            // 
            // colName
            // 
            this.colName.Text = "Name";
            this.colName.Width = 164;
            // 
            // colSig
            // 
            this.colSig.Text = "Signatur";
            this.colSig.Width = 75;
            // 
            // colSerNu
            // 
            this.colSerNu.Text = "SerNu";
            this.colSerNu.Width = 50;
            // 
            // colSwVer
            // 
            this.colSwVer.Text = "SwVer";
            this.colSwVer.Width = 50;
            // 
            // colHwVer
            // 
            this.colHwVer.Text = "HwVer";
            this.colHwVer.Width = 50;
            // 
            // colCanId
            // 
            this.colCanId.Text = "CANId";
            this.colCanId.Width = 55;
            // 
            // colState
            // 
            this.colState.Text = "Devicemode/Status";
            this.colState.Width = 180;
            // 
            // SelectionListControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoSize = true;
            this.Controls.Add(this.listView1);
            this.Name = "SelectionListControl";
            this.Size = new System.Drawing.Size(1038, 332);
            this.ResumeLayout(false);

        }
    }
}
