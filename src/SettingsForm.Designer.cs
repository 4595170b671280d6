namespace ElroRel
{
    partial class SettingsForm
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

        private void InitializeComponent()
        {
            int nSerial = 0;
            System.ComponentModel.ComponentResourceManager resources;
            int yPos;
            for (int i = 0; i < Data.GetKlaModIntConfig().KlaModIntParameters.Count; i++)
            {
                if (Data.GetKlaModIntConfig().KlaModIntParameters[i].ParamKey.ToUpper().Contains("SERIAL_"))
                {
                    nSerial++;
                }
            }
            if (nSerial > MaxCOMAvailable) // larger than 10
            {
                nSerial = MaxCOMAvailable;
            }
            resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsForm));
            this.butCancel = new System.Windows.Forms.Button();
            this.butOK = new System.Windows.Forms.Button();
            this.comboUserlevel = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.butChangePassword = new System.Windows.Forms.Button();
            this.label = new System.Windows.Forms.Label();
            this.comboLang = new System.Windows.Forms.ComboBox();
            this.autoFTDI = new System.Windows.Forms.CheckBox();
            this.autoAll = new System.Windows.Forms.CheckBox();
            this.serialLbl = new System.Collections.Generic.List<System.Windows.Forms.Label>();
            this.serialTxt = new System.Collections.Generic.List<System.Windows.Forms.TextBox>();
            this.canDeviceLbl = new System.Windows.Forms.Label();
            this.canBaudrateLbl = new System.Windows.Forms.Label();
            this.comboCanDevice = new System.Windows.Forms.ComboBox();
            this.comboCanBaudrate = new System.Windows.Forms.ComboBox();
            this.canChannelLbl = new System.Collections.Generic.List<System.Windows.Forms.Label>();
            this.canChannelTxt = new System.Collections.Generic.List<System.Windows.Forms.TextBox>();
            this.canDeviceIdLbl = new System.Windows.Forms.Label();
            this.canDeviceIdCombo = new System.Windows.Forms.ComboBox();
            this.connection0Lbl = new System.Windows.Forms.Label();
            this.connection1Lbl = new System.Windows.Forms.Label();
            this.connection2Lbl = new System.Windows.Forms.Label();
            this.connection3Lbl = new System.Windows.Forms.Label();
            this.ethernet0Combo = new System.Windows.Forms.ComboBox();
            this.ethernet1Combo = new System.Windows.Forms.ComboBox();
            this.ethernet2Combo = new System.Windows.Forms.ComboBox();
            this.ethernet3Combo = new System.Windows.Forms.ComboBox();
            this.mainConfigGroupBox = new System.Windows.Forms.GroupBox();
            this.buttonsGroupBox = new System.Windows.Forms.GroupBox();
            this.serialGroupBox = new System.Windows.Forms.GroupBox();
            this.canGroupBox = new System.Windows.Forms.GroupBox();
            this.ethernetGroupBox = new System.Windows.Forms.GroupBox();
            this.groupTxt = new System.Windows.Forms.TextBox();
            this.groupLbl = new System.Windows.Forms.Label();
            this.ethernet1GroupBox = new System.Windows.Forms.GroupBox();
            this.familyLbl = new System.Windows.Forms.Label();
            this.broadcastAdapter1Lbl = new System.Windows.Forms.Label();
            this.broadcastAddr1Lbl = new System.Windows.Forms.Label();
            this.broadcastService1Lbl = new System.Windows.Forms.Label();
            this.familyCombo = new System.Windows.Forms.ComboBox();
            this.broadcastAdapter1Txt = new System.Windows.Forms.TextBox();
            this.broadcastAddr1Txt = new System.Windows.Forms.TextBox();
            this.broadcastService1Txt = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.broadcastAddr2Txt = new System.Windows.Forms.TextBox();
            this.broadcastAddr2Lbl = new System.Windows.Forms.Label();
            this.familyEth2Lbl = new System.Windows.Forms.Label();
            this.broadcastAdapter2Lbl = new System.Windows.Forms.Label();
            this.broadcastService2Lbl = new System.Windows.Forms.Label();
            this.familyEth2Combo = new System.Windows.Forms.ComboBox();
            this.broadcastService2Txt = new System.Windows.Forms.TextBox();
            this.broadcastAdapter2Txt = new System.Windows.Forms.TextBox();
            this.mainConfigGroupBox.SuspendLayout();
            this.buttonsGroupBox.SuspendLayout();
            this.serialGroupBox.SuspendLayout();
            this.canGroupBox.SuspendLayout();
            this.ethernetGroupBox.SuspendLayout();
            this.ethernet1GroupBox.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // butCancel
            // 
            this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.butCancel.Location = new System.Drawing.Point(355, 19);
            this.butCancel.Name = "butCancel";
            this.butCancel.Size = new System.Drawing.Size(135, 23);
            this.butCancel.TabIndex = 3;
            this.butCancel.Text = Txt.GetText("Tk:All:BUTTON_CANCEL");
            this.butCancel.UseVisualStyleBackColor = true;
            this.butCancel.Click += new System.EventHandler(this.butCancel_Click);
            // 
            // butOK
            // 
            this.butOK.Location = new System.Drawing.Point(210, 19);
            this.butOK.Name = "butOK";
            this.butOK.Size = new System.Drawing.Size(135, 23);
            this.butOK.TabIndex = 2;
            this.butOK.Text = "OK";
            this.butOK.UseVisualStyleBackColor = true;
            this.butOK.Click += new System.EventHandler(this.butOK_Click);
            // 
            // comboUserlevel
            // 
            this.comboUserlevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboUserlevel.FormattingEnabled = true;
            this.comboUserlevel.Location = new System.Drawing.Point(86, 23);
            this.comboUserlevel.Name = "comboUserlevel";
            this.comboUserlevel.Size = new System.Drawing.Size(150, 21);
            this.comboUserlevel.TabIndex = 0;
            this.comboUserlevel.SelectedIndexChanged += new System.EventHandler(this.comboUserlevel_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 26);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(57, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "User level:";
            // 
            // butChangePassword
            // 
            this.butChangePassword.Location = new System.Drawing.Point(249, 23);
            this.butChangePassword.Name = "butChangePassword";
            this.butChangePassword.Size = new System.Drawing.Size(78, 46);
            this.butChangePassword.TabIndex = 1;
            this.butChangePassword.Text = Txt.GetText("Tk:DBCCreator:USER_SETTINGS_PASS");
            this.butChangePassword.UseVisualStyleBackColor = true;
            this.butChangePassword.Click += new System.EventHandler(this.butChangePassword_Click);
            // 
            // label
            // 
            this.label.AutoSize = true;
            this.label.Location = new System.Drawing.Point(12, 51);
            this.label.Name = "label";
            this.label.Size = new System.Drawing.Size(58, 13);
            this.label.TabIndex = 5;
            this.label.Text = Txt.GetText("Tk:All:LANGUAGE_MENU");
            // 
            // comboLang
            // 
            this.comboLang.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboLang.FormattingEnabled = true;
            this.comboLang.Location = new System.Drawing.Point(86, 48);
            this.comboLang.Name = "comboLang";
            this.comboLang.Size = new System.Drawing.Size(150, 21);
            this.comboLang.TabIndex = 6;
            // 
            // autoFTDI
            // 
            this.autoFTDI.Location = new System.Drawing.Point(86, 19);
            this.autoFTDI.Name = "autoFTDI";
            this.autoFTDI.Size = new System.Drawing.Size(86, 24);
            this.autoFTDI.TabIndex = 0;
            this.autoFTDI.Text = "Auto FTDI";
            this.autoFTDI.CheckedChanged += new System.EventHandler(this.autoFTDI_CheckChanged);
            // 
            // autoAll
            // 
            this.autoAll.Location = new System.Drawing.Point(178, 19);
            this.autoAll.Name = "autoAll";
            this.autoAll.Size = new System.Drawing.Size(104, 24);
            this.autoAll.TabIndex = 0;
            this.autoAll.Text = "Auto All";
            this.autoAll.CheckedChanged += new System.EventHandler(this.autoAll_CheckChanged);
            // 
            // serialLbl
            // 
            yPos = 46;
            for (int i = 0; i < MaxCOMAvailable; i++)
            {
                this.auxSerialLbl = new System.Windows.Forms.Label();
                this.auxSerialLbl.Location = new System.Drawing.Point(11, yPos);
                this.auxSerialLbl.Name = "serialLbl_" + i.ToString();
                this.auxSerialLbl.Size = new System.Drawing.Size(55, 23);
                this.auxSerialLbl.TabIndex = 0;
                this.auxSerialLbl.Text = "COM:";
                this.auxSerialLbl.Visible = false;
                this.serialLbl.Add(this.auxSerialLbl);
                yPos += 23;
            }
            // 
            // serialTxt
            // 
            yPos = 43;
            for (int i = 0; i < MaxCOMAvailable; i++)
            {
                this.auxSerialTxt = new System.Windows.Forms.TextBox();
                this.auxSerialTxt.Location = new System.Drawing.Point(86, yPos);
                this.auxSerialTxt.Name = "serialTxt_" + i.ToString();
                this.auxSerialTxt.Size = new System.Drawing.Size(150, 20);
                this.auxSerialTxt.TabIndex = 0;
                this.auxSerialTxt.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.serial0Txt_KeyPress);
                this.auxSerialTxt.Visible = false;
                this.serialTxt.Add(this.auxSerialTxt);
                yPos += 23;
            }
            // 
            // canDeviceLbl
            // 
            this.canDeviceLbl.Location = new System.Drawing.Point(12, 24);
            this.canDeviceLbl.Name = "canDeviceLbl";
            this.canDeviceLbl.Size = new System.Drawing.Size(74, 23);
            this.canDeviceLbl.TabIndex = 0;
            this.canDeviceLbl.Text = Txt.GetText("Tk:DBCCreator:TREE_MENU_DEVICE");
            // 
            // canBaudrateLbl
            // 
            this.canBaudrateLbl.Location = new System.Drawing.Point(12, 47);
            this.canBaudrateLbl.Name = "canBaudrateLbl";
            this.canBaudrateLbl.Size = new System.Drawing.Size(69, 23);
            this.canBaudrateLbl.TabIndex = 0;
            this.canBaudrateLbl.Text = "Baudrate";
            // 
            // comboCanDevice
            // 
            this.comboCanDevice.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboCanDevice.Items.AddRange(new object[] { Txt.GetText("Tk:ElroRel:Disabled"), "PeakCan", "PeakCanBasic", "Kvaser", "Vector", "TechnicaEngineering" });
            this.comboCanDevice.Location = new System.Drawing.Point(86, 21);
            this.comboCanDevice.Name = "comboCanDevice";
            this.comboCanDevice.Size = new System.Drawing.Size(150, 21);
            this.comboCanDevice.TabIndex = 0;
            this.comboCanDevice.SelectedIndexChanged += new System.EventHandler(this.comboCanDevice_SelectedIndexChanged);
            // 
            // comboCanBaudrate
            // 
            this.comboCanBaudrate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboCanBaudrate.Items.AddRange(new object[] { "125", "250", "500", "1000" });
            this.comboCanBaudrate.Location = new System.Drawing.Point(86, 44);
            this.comboCanBaudrate.Name = "comboCanBaudrate";
            this.comboCanBaudrate.Size = new System.Drawing.Size(150, 21);
            this.comboCanBaudrate.TabIndex = 0;
            // 
            // canDeviceIdLbl
            // 
            this.canDeviceIdLbl.Location = new System.Drawing.Point(242, 24);
            this.canDeviceIdLbl.Name = "canDeviceIdLbl";
            this.canDeviceIdLbl.Size = new System.Drawing.Size(25, 21);
            this.canDeviceIdLbl.TabIndex = 0;
            this.canDeviceIdLbl.Text = "ID:";
            // 
            // canDeviceIdCombo
            // 
            this.canDeviceIdCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.canDeviceIdCombo.Location = new System.Drawing.Point(269, 21);
            this.canDeviceIdCombo.Name = "canDeviceIdCombo";
            this.canDeviceIdCombo.Size = new System.Drawing.Size(50, 21);
            this.canDeviceIdCombo.TabIndex = 0;
            this.canDeviceIdCombo.Items.AddRange(new object[] { "64(0)", "65(1)", "66(2)", "67(3)", "68(4)", "69(5)", "70(6)", "71(7)", "72(8)", "73(9)", "74(A)", "75(B)", "76(C)", "77(D)", "78(E)", "79(F)" });
            this.canDeviceIdCombo.Visible = false;
            // 
            // canChannelLbl
            // 
            yPos = 76;
            for (int i = 0; i < MaxCANChannelsAvailable; i++)
            {
                this.auxCanChannelLbl = new System.Windows.Forms.Label();
                this.auxCanChannelLbl.Location = new System.Drawing.Point(11, yPos);
                this.auxCanChannelLbl.Name = "canChannelCheckBox_" + i.ToString();
                this.auxCanChannelLbl.Size = new System.Drawing.Size(75, 23);
                this.auxCanChannelLbl.TabIndex = 0;
                this.auxCanChannelLbl.Visible = true;
                this.auxCanChannelLbl.Text = "CAN" + i.ToString() + " ID:";
                this.canChannelLbl.Add(this.auxCanChannelLbl);
                yPos += 23;
            }
            // 
            // canChannelTxt
            // 
            yPos = 73;
            for (int i = 0; i < MaxCANChannelsAvailable; i++)
            {
                this.auxCanChannelTxt = new System.Windows.Forms.TextBox();
                this.auxCanChannelTxt.Location = new System.Drawing.Point(86, yPos);
                this.auxCanChannelTxt.Name = "canChannelTxt_" + i.ToString();
                this.auxCanChannelTxt.Size = new System.Drawing.Size(150, 20);
                this.auxCanChannelTxt.TabIndex = 0;
                this.auxCanChannelTxt.Visible = true;
                this.auxCanChannelTxt.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.serial0Txt_KeyPress);
                this.canChannelTxt.Add(this.auxCanChannelTxt);
                yPos += 23;
            }
            // 
            // connection0Lbl
            // 
            this.connection0Lbl.Location = new System.Drawing.Point(6, 26);
            this.connection0Lbl.Name = "connection0Lbl";
            this.connection0Lbl.Size = new System.Drawing.Size(73, 23);
            this.connection0Lbl.TabIndex = 0;
            this.connection0Lbl.Text = "Connection 1:";
            // 
            // connection1Lbl
            // 
            this.connection1Lbl.Location = new System.Drawing.Point(6, 49);
            this.connection1Lbl.Name = "connection1Lbl";
            this.connection1Lbl.Size = new System.Drawing.Size(73, 23);
            this.connection1Lbl.TabIndex = 1;
            this.connection1Lbl.Text = "Connection 2:";
            // 
            // connection2Lbl
            // 
            this.connection2Lbl.Location = new System.Drawing.Point(6, 72);
            this.connection2Lbl.Name = "connection2Lbl";
            this.connection2Lbl.Size = new System.Drawing.Size(73, 23);
            this.connection2Lbl.TabIndex = 2;
            this.connection2Lbl.Text = "Connection 3:";
            // 
            // connection3Lbl
            // 
            this.connection3Lbl.Location = new System.Drawing.Point(6, 95);
            this.connection3Lbl.Name = "connection3Lbl";
            this.connection3Lbl.Size = new System.Drawing.Size(73, 23);
            this.connection3Lbl.TabIndex = 3;
            this.connection3Lbl.Text = "Connection 4:";
            // 
            // ethernet0Combo
            // 
            this.ethernet0Combo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ethernet0Combo.Items.AddRange(new object[] { Txt.GetText("Tk:ElroRel:Disabled"), "Ethernet1", "Ethernet2" });
            this.ethernet0Combo.Location = new System.Drawing.Point(123, 18);
            this.ethernet0Combo.Name = "ethernet0Combo";
            this.ethernet0Combo.Size = new System.Drawing.Size(150, 21);
            this.ethernet0Combo.TabIndex = 4;
            // 
            // ethernet1Combo
            // 
            this.ethernet1Combo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ethernet1Combo.Items.AddRange(new object[] { Txt.GetText("Tk:ElroRel:Disabled"), "Ethernet1", "Ethernet2" });
            this.ethernet1Combo.Location = new System.Drawing.Point(123, 43);
            this.ethernet1Combo.Name = "ethernet1Combo";
            this.ethernet1Combo.Size = new System.Drawing.Size(150, 21);
            this.ethernet1Combo.TabIndex = 5;
            // 
            // ethernet2Combo
            // 
            this.ethernet2Combo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ethernet2Combo.Items.AddRange(new object[] { Txt.GetText("Tk:ElroRel:Disabled"), "Ethernet1", "Ethernet2" });
            this.ethernet2Combo.Location = new System.Drawing.Point(85, 69);
            this.ethernet2Combo.Name = "ethernet2Combo";
            this.ethernet2Combo.Size = new System.Drawing.Size(150, 21);
            this.ethernet2Combo.TabIndex = 6;
            // 
            // ethernet3Combo
            // 
            this.ethernet3Combo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ethernet3Combo.Items.AddRange(new object[] { Txt.GetText("Tk:ElroRel:Disabled"), "Ethernet1", "Ethernet2" });
            this.ethernet3Combo.Location = new System.Drawing.Point(85, 92);
            this.ethernet3Combo.Name = "ethernet3Combo";
            this.ethernet3Combo.Size = new System.Drawing.Size(150, 21);
            this.ethernet3Combo.TabIndex = 7;
            // 
            // mainConfigGroupBox
            // 
            this.mainConfigGroupBox.Controls.Add(this.comboLang);
            this.mainConfigGroupBox.Controls.Add(this.label);
            this.mainConfigGroupBox.Controls.Add(this.label1);
            this.mainConfigGroupBox.Controls.Add(this.comboUserlevel);
            this.mainConfigGroupBox.Controls.Add(this.butChangePassword);
            this.mainConfigGroupBox.Location = new System.Drawing.Point(5, 5);
            this.mainConfigGroupBox.Name = "mainConfigGroupBox";
            this.mainConfigGroupBox.Size = new System.Drawing.Size(333, 78);
            this.mainConfigGroupBox.TabIndex = 0;
            this.mainConfigGroupBox.TabStop = false;
            // 
            // buttonsGroupBox
            // 
            this.buttonsGroupBox.Controls.Add(this.butOK);
            this.buttonsGroupBox.Controls.Add(this.butCancel);
            this.buttonsGroupBox.Location = new System.Drawing.Point(5, 610);
            this.buttonsGroupBox.Name = "buttonsGroupBox";
            this.buttonsGroupBox.Size = new System.Drawing.Size(672, 50);
            this.buttonsGroupBox.TabIndex = 0;
            this.buttonsGroupBox.TabStop = false;
            // 
            // serialGroupBox
            // 
            this.serialGroupBox.Controls.Add(this.autoFTDI);
            this.serialGroupBox.Controls.Add(this.autoAll);
            for (int i = 0; i < MaxCOMAvailable; i++)
            {
                this.serialGroupBox.Controls.Add(this.serialLbl[i]);
            }
            for (int i = 0; i < MaxCOMAvailable; i++)
            {
                this.serialGroupBox.Controls.Add(this.serialTxt[i]);
            }
            this.serialGroupBox.Location = new System.Drawing.Point(5, 86);
            this.serialGroupBox.Name = "serialGroupBox";
            this.serialGroupBox.Size = new System.Drawing.Size(333, 53 + nSerial * 23 + 5);
            this.serialGroupBox.TabIndex = 0;
            this.serialGroupBox.TabStop = false;
            this.serialGroupBox.Text = "Serial";
            // 
            // canGroupBox
            // 
            this.canGroupBox.Controls.Add(this.canDeviceLbl);
            this.canGroupBox.Controls.Add(this.canBaudrateLbl);
            this.canGroupBox.Controls.Add(this.comboCanDevice);
            this.canGroupBox.Controls.Add(this.comboCanBaudrate);
            this.canGroupBox.Controls.Add(this.canDeviceIdLbl);
            this.canGroupBox.Controls.Add(this.canDeviceIdCombo);
            this.canGroupBox.Location = new System.Drawing.Point(5, 53 + nSerial * 23 + 95);
            this.canGroupBox.Name = "canGroupBox";
            this.canGroupBox.Size = new System.Drawing.Size(333, 225);
            this.canGroupBox.TabIndex = 1;
            this.canGroupBox.TabStop = false;
            this.canGroupBox.Text = "CAN";
            for (int i = 0; i < MaxCANChannelsAvailable; i++)
            {
                this.canGroupBox.Controls.Add(this.canChannelLbl[i]);
            }
            for (int i = 0; i < MaxCANChannelsAvailable; i++)
            {
                this.canGroupBox.Controls.Add(this.canChannelTxt[i]);
            }
            // 
            // ethernetGroupBox
            // 
            this.ethernetGroupBox.Controls.Add(this.groupTxt);
            this.ethernetGroupBox.Controls.Add(this.groupLbl);
            this.ethernetGroupBox.Controls.Add(this.connection0Lbl);
            this.ethernetGroupBox.Controls.Add(this.connection1Lbl);
            this.ethernetGroupBox.Controls.Add(this.connection2Lbl);
            this.ethernetGroupBox.Controls.Add(this.connection3Lbl);
            this.ethernetGroupBox.Controls.Add(this.ethernet0Combo);
            this.ethernetGroupBox.Controls.Add(this.ethernet1Combo);
            this.ethernetGroupBox.Controls.Add(this.ethernet2Combo);
            this.ethernetGroupBox.Controls.Add(this.ethernet3Combo);
            this.ethernetGroupBox.Location = new System.Drawing.Point(344, 5);
            this.ethernetGroupBox.Name = "ethernetGroupBox";
            this.ethernetGroupBox.Size = new System.Drawing.Size(333, 100);
            this.ethernetGroupBox.TabIndex = 2;
            this.ethernetGroupBox.TabStop = false;
            this.ethernetGroupBox.Text = "Ethernet";
            // 
            // groupTxt
            // 
            this.groupTxt.Location = new System.Drawing.Point(123, 69);
            this.groupTxt.Name = "groupTxt";
            this.groupTxt.Size = new System.Drawing.Size(150, 20);
            this.groupTxt.TabIndex = 9;
            // 
            // groupLbl
            // 
            this.groupLbl.Location = new System.Drawing.Point(6, 72);
            this.groupLbl.Name = "groupLbl";
            this.groupLbl.Size = new System.Drawing.Size(63, 23);
            this.groupLbl.TabIndex = 8;
            this.groupLbl.Text = "Group:";
            // 
            // ethernet1GroupBox
            // 
            this.ethernet1GroupBox.Controls.Add(this.familyLbl);
            this.ethernet1GroupBox.Controls.Add(this.broadcastAdapter1Lbl);
            this.ethernet1GroupBox.Controls.Add(this.broadcastAddr1Lbl);
            this.ethernet1GroupBox.Controls.Add(this.broadcastService1Lbl);
            this.ethernet1GroupBox.Controls.Add(this.familyCombo);
            this.ethernet1GroupBox.Controls.Add(this.broadcastAdapter1Txt);
            this.ethernet1GroupBox.Controls.Add(this.broadcastAddr1Txt);
            this.ethernet1GroupBox.Controls.Add(this.broadcastService1Txt);
            this.ethernet1GroupBox.Location = new System.Drawing.Point(344, 111);
            this.ethernet1GroupBox.Name = "ethernet1GroupBox";
            this.ethernet1GroupBox.Size = new System.Drawing.Size(333, 126);
            this.ethernet1GroupBox.TabIndex = 3;
            this.ethernet1GroupBox.TabStop = false;
            this.ethernet1GroupBox.Text = "Ethernet1";
            // 
            // familyLbl
            // 
            this.familyLbl.Location = new System.Drawing.Point(6, 26);
            this.familyLbl.Name = "familyLbl";
            this.familyLbl.Size = new System.Drawing.Size(63, 23);
            this.familyLbl.TabIndex = 0;
            this.familyLbl.Text = "Family:";
            // 
            // broadcastAdapter1Lbl
            // 
            this.broadcastAdapter1Lbl.Location = new System.Drawing.Point(6, 49);
            this.broadcastAdapter1Lbl.Name = "ipv4Lbl";
            this.broadcastAdapter1Lbl.Size = new System.Drawing.Size(100, 23);
            this.broadcastAdapter1Lbl.TabIndex = 1;
            this.broadcastAdapter1Lbl.Text = "Broadcast Adpter:";
            // 
            // broadcastAddr1Lbl
            // 
            this.broadcastAddr1Lbl.Location = new System.Drawing.Point(6, 72);
            this.broadcastAddr1Lbl.Name = "ipv6Lbl";
            this.broadcastAddr1Lbl.Size = new System.Drawing.Size(100, 23);
            this.broadcastAddr1Lbl.TabIndex = 3;
            this.broadcastAddr1Lbl.Text = "Broadcast Addr.:";
            // 
            // broadcastService1Lbl
            // 
            this.broadcastService1Lbl.Location = new System.Drawing.Point(6, 93);
            this.broadcastService1Lbl.Name = "broadPortLbl";
            this.broadcastService1Lbl.Size = new System.Drawing.Size(100, 23);
            this.broadcastService1Lbl.TabIndex = 4;
            this.broadcastService1Lbl.Text = "Broadcast Service:";
            // 
            // familyCombo
            // 
            this.familyCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.familyCombo.Items.AddRange(new object[] { "IPv4", "IPv6" });
            this.familyCombo.Location = new System.Drawing.Point(123, 23);
            this.familyCombo.Name = "familyCombo";
            this.familyCombo.Size = new System.Drawing.Size(150, 21);
            this.familyCombo.TabIndex = 4;
            // 
            // broadcastAdapter1Txt
            // 
            this.broadcastAdapter1Txt.Location = new System.Drawing.Point(123, 46);
            this.broadcastAdapter1Txt.Name = "ipv4Txt";
            this.broadcastAdapter1Txt.Size = new System.Drawing.Size(150, 20);
            this.broadcastAdapter1Txt.TabIndex = 7;
            this.broadcastAdapter1Txt.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.broadcastAdapter1Txt_KeyPress);
            // 
            // broadcastAddr1Txt
            // 
            this.broadcastAddr1Txt.Location = new System.Drawing.Point(123, 66);
            this.broadcastAddr1Txt.Name = "ipv6Txt";
            this.broadcastAddr1Txt.Size = new System.Drawing.Size(150, 20);
            this.broadcastAddr1Txt.TabIndex = 9;
            this.broadcastAddr1Txt.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.broadcastAddr1Txt_KeyPress);
            // 
            // broadcastService1Txt
            // 
            this.broadcastService1Txt.Location = new System.Drawing.Point(123, 90);
            this.broadcastService1Txt.Name = "broadPortTxt";
            this.broadcastService1Txt.Size = new System.Drawing.Size(150, 20);
            this.broadcastService1Txt.TabIndex = 10;
            this.broadcastService1Txt.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.broadcastService1Txt_KeyPress);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.broadcastAddr2Txt);
            this.groupBox1.Controls.Add(this.broadcastAddr2Lbl);
            this.groupBox1.Controls.Add(this.familyEth2Lbl);
            this.groupBox1.Controls.Add(this.broadcastAdapter2Lbl);
            this.groupBox1.Controls.Add(this.broadcastService2Lbl);
            this.groupBox1.Controls.Add(this.familyEth2Combo);
            this.groupBox1.Controls.Add(this.broadcastService2Txt);
            this.groupBox1.Controls.Add(this.broadcastAdapter2Txt);
            this.groupBox1.Location = new System.Drawing.Point(344, 243);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(333, 126);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Ethernet2";
            // 
            // broadcastAddr2Txt
            // 
            this.broadcastAddr2Txt.Location = new System.Drawing.Point(123, 66);
            this.broadcastAddr2Txt.Name = "ipv6Eth2Txt";
            this.broadcastAddr2Txt.Size = new System.Drawing.Size(150, 20);
            this.broadcastAddr2Txt.TabIndex = 9;
            this.broadcastAddr2Txt.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.broadcastAddr2Txt_KeyPress);
            // 
            // broadcastAddr2Lbl
            // 
            this.broadcastAddr2Lbl.Location = new System.Drawing.Point(6, 72);
            this.broadcastAddr2Lbl.Name = "ipv6Eth2Lbl";
            this.broadcastAddr2Lbl.Size = new System.Drawing.Size(100, 23);
            this.broadcastAddr2Lbl.TabIndex = 5;
            this.broadcastAddr2Lbl.Text = "Broadcast Addr.:";
            // 
            // familyEth2Lbl
            // 
            this.familyEth2Lbl.Location = new System.Drawing.Point(6, 26);
            this.familyEth2Lbl.Name = "familyEth2Lbl";
            this.familyEth2Lbl.Size = new System.Drawing.Size(84, 23);
            this.familyEth2Lbl.TabIndex = 0;
            this.familyEth2Lbl.Text = "Family:";
            // 
            // broadcastAdapter2Lbl
            // 
            this.broadcastAdapter2Lbl.Location = new System.Drawing.Point(6, 49);
            this.broadcastAdapter2Lbl.Name = "ipv4Eth2Lbl";
            this.broadcastAdapter2Lbl.Size = new System.Drawing.Size(100, 23);
            this.broadcastAdapter2Lbl.TabIndex = 1;
            this.broadcastAdapter2Lbl.Text = "Broadcast Adpter:";
            // 
            // broadcastService2Lbl
            // 
            this.broadcastService2Lbl.Location = new System.Drawing.Point(6, 95);
            this.broadcastService2Lbl.Name = "broadPortEth2Lbl";
            this.broadcastService2Lbl.Size = new System.Drawing.Size(100, 23);
            this.broadcastService2Lbl.TabIndex = 3;
            this.broadcastService2Lbl.Text = "Broadcast Service:";
            // 
            // familyEth2Combo
            // 
            this.familyEth2Combo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.familyEth2Combo.Items.AddRange(new object[] { "IPv4", "IPv6" });
            this.familyEth2Combo.Location = new System.Drawing.Point(123, 23);
            this.familyEth2Combo.Name = "familyEth2Combo";
            this.familyEth2Combo.Size = new System.Drawing.Size(150, 21);
            this.familyEth2Combo.TabIndex = 4;
            // 
            // broadcastService2Txt
            // 
            this.broadcastService2Txt.Location = new System.Drawing.Point(123, 92);
            this.broadcastService2Txt.Name = "broadPortEth2Txt";
            this.broadcastService2Txt.Size = new System.Drawing.Size(150, 20);
            this.broadcastService2Txt.TabIndex = 10;
            this.broadcastService2Txt.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.broadcastService2Txt_KeyPress);
            // 
            // broadcastAdapter2Txt
            // 
            this.broadcastAdapter2Txt.Location = new System.Drawing.Point(123, 46);
            this.broadcastAdapter2Txt.Name = "ipv4Eth2Txt";
            this.broadcastAdapter2Txt.Size = new System.Drawing.Size(150, 20);
            this.broadcastAdapter2Txt.TabIndex = 7;
            this.broadcastAdapter2Txt.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.broadcastAdapter2Txt_KeyPress);
            this.connection2Lbl.Visible = false;
            this.connection3Lbl.Visible = false;
            this.ethernet2Combo.Visible = false;
            this.ethernet3Combo.Visible = false;
            // 
            // SettingsForm
            // 
            this.AcceptButton = this.butOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.butCancel;
            this.ClientSize = new System.Drawing.Size(684, 670);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.ethernet1GroupBox);
            this.Controls.Add(this.buttonsGroupBox);
            this.Controls.Add(this.mainConfigGroupBox);
            this.Controls.Add(this.serialGroupBox);
            this.Controls.Add(this.canGroupBox);
            this.Controls.Add(this.ethernetGroupBox);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "SettingsForm";
            this.Text = Txt.GetText("Tk:ElroRel:MENU_SETTINGS");
            this.mainConfigGroupBox.ResumeLayout(false);
            this.mainConfigGroupBox.PerformLayout();
            this.buttonsGroupBox.ResumeLayout(false);
            this.serialGroupBox.ResumeLayout(false);
            this.serialGroupBox.PerformLayout();
            this.canGroupBox.ResumeLayout(false);
            this.ethernetGroupBox.ResumeLayout(false);
            this.ethernetGroupBox.PerformLayout();
            this.ethernet1GroupBox.ResumeLayout(false);
            this.ethernet1GroupBox.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox mainConfigGroupBox;
        private System.Windows.Forms.GroupBox buttonsGroupBox;
        private System.Windows.Forms.GroupBox serialGroupBox;
        private System.Windows.Forms.GroupBox canGroupBox;
        private System.Windows.Forms.GroupBox ethernetGroupBox;
        private System.Windows.Forms.CheckBox autoFTDI;
        private System.Windows.Forms.CheckBox autoAll;
        private System.Collections.Generic.List<System.Windows.Forms.Label> serialLbl;
        private System.Collections.Generic.List<System.Windows.Forms.TextBox> serialTxt;
        private System.Windows.Forms.Label auxSerialLbl;
        private System.Windows.Forms.TextBox auxSerialTxt;
        private System.Windows.Forms.Label canDeviceLbl;
        private System.Windows.Forms.Label canBaudrateLbl;
        private System.Windows.Forms.ComboBox comboCanDevice;
        private System.Windows.Forms.ComboBox comboCanBaudrate;
        private System.Windows.Forms.Label auxCanChannelLbl;
        private System.Windows.Forms.TextBox auxCanChannelTxt;
        private System.Collections.Generic.List<System.Windows.Forms.Label> canChannelLbl;
        private System.Collections.Generic.List<System.Windows.Forms.TextBox> canChannelTxt;
        private System.Windows.Forms.Label canDeviceIdLbl;
        private System.Windows.Forms.ComboBox canDeviceIdCombo;
        private System.Windows.Forms.Button butCancel;
        private System.Windows.Forms.Button butOK;
        private System.Windows.Forms.ComboBox comboUserlevel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button butChangePassword;
        private System.Windows.Forms.Label label;
        private System.Windows.Forms.ComboBox comboLang;
        private System.Windows.Forms.Label connection0Lbl;
        private System.Windows.Forms.Label connection1Lbl;
        private System.Windows.Forms.Label connection2Lbl;
        private System.Windows.Forms.Label connection3Lbl;
        private System.Windows.Forms.ComboBox ethernet0Combo;
        private System.Windows.Forms.ComboBox ethernet1Combo;
        private System.Windows.Forms.ComboBox ethernet2Combo;
        private System.Windows.Forms.ComboBox ethernet3Combo;
        private System.Windows.Forms.GroupBox ethernet1GroupBox;
        private System.Windows.Forms.Label familyLbl;
        private System.Windows.Forms.Label broadcastAdapter1Lbl;
        private System.Windows.Forms.Label broadcastAddr1Lbl;
        private System.Windows.Forms.Label broadcastService1Lbl;
        private System.Windows.Forms.ComboBox familyCombo;
        private System.Windows.Forms.TextBox broadcastAdapter1Txt;
        private System.Windows.Forms.TextBox broadcastAddr1Txt;
        private System.Windows.Forms.TextBox broadcastService1Txt;
        private System.Windows.Forms.TextBox groupTxt;
        private System.Windows.Forms.Label groupLbl;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label familyEth2Lbl;
        private System.Windows.Forms.Label broadcastAdapter2Lbl;
        private System.Windows.Forms.Label broadcastService2Lbl;
        private System.Windows.Forms.TextBox broadcastAdapter2Txt;
        private System.Windows.Forms.TextBox broadcastService2Txt;
        private System.Windows.Forms.ComboBox familyEth2Combo;
        private System.Windows.Forms.TextBox broadcastAddr2Txt;
        private System.Windows.Forms.Label broadcastAddr2Lbl;
    }
}
