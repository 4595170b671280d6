/*
 * Reads "name=hex" mask entries from KlaSettings and builds option controls in optPanel, each
 * tagged with its hex mask string. exportType picks the base mask. The value "A2L" selects a
 * layout of two combo boxes plus check boxes; otherwise the checked type radio button picks which
 * entries become radio buttons or check boxes. Click handlers keep several partial masks up to
 * date. exportBtn_Click ORs those masks into typeMask, sets DialogResult.OK and closes, and the
 * caller then reads the result through GetOptionMask.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ElroRel
{
    public partial class DBCExportForm : Form
    {
        /// <summary>
        /// Appended to "Mask_" to find the base mask entry; the value "A2L" switches BuildGroupBox
        /// to the combo-box layout.
        /// </summary>
        string exportType;
        /// <summary>
        /// Starts as the base mask loaded in Export_Load and becomes the final ORed result in
        /// exportBtn_Click.
        /// </summary>
        UInt32 typeMask = 0;
        /// <summary>
        /// Bits of checked option check boxes; for multiplexed export, exportBtn_Click overwrites
        /// it with the radio mask.
        /// </summary>
        UInt32 optionMask = 0;
        /// <summary>
        /// Mask of the selected value radio button, preset from the "Value32" entry whenever the
        /// panel is built.
        /// </summary>
        UInt32 optionMaskRB = 0;
        /// <summary>
        /// Mask of the selected A2L compression item; stays zero if the combo has no items.
        /// </summary>
        UInt32 optionMaskA2LComp = 0;
        UInt32 optionMaskA2LVer = 0;

        /// <summary>
        /// Value of the two-part entry whose second part matches the multiplexed button's Tag;
        /// OR-ed in only for multiplexed export.
        /// </summary>
        UInt32 msgAll = 0;
        bool a2lSelected = false;

        /// <summary>
        /// Every "Mask_" settings entry, split into name and value strings in Export_Load.
        /// </summary>
        List<Mask> maskStruct = new List<Mask>();
        /// <summary>
        /// Name/mask pairs behind the compression combo items, looked up by the selected item's
        /// text.
        /// </summary>
        List<A2LOptions> listOfOptions = new List<A2LOptions>();
        List<A2LOptions> listOfVersion = new List<A2LOptions>();

        /// <summary>
        /// One settings entry split at '='; the value stays a hex string until a handler converts
        /// it.
        /// </summary>
        private struct Mask
        {
            public string MaskName;
            public string MaskValue;
        }

        public DBCExportForm(string exportType)
        {
            this.exportType = exportType;
            InitializeComponent();
        }

        private void Export_Load(object sender, EventArgs e)
        {

            Mask tempMask;

            List<string> masksL = KlaSettings.GetInstance().GetMultipleMasks("Mask_");
            for (int i = 0; i < masksL.Count; i++)
            {
                // An entry without '=' makes keyValues[1] throw IndexOutOfRangeException.
                string[] keyValues = masksL[i].Split('=');
                tempMask = new Mask();
                tempMask.MaskName = keyValues[0].Trim();
                tempMask.MaskValue = keyValues[1].Trim();
                maskStruct.Add(tempMask);
            }

            // Only the first returned entry is used, and its value is parsed as hexadecimal, so
            // "100" gives 256.
            masksL = KlaSettings.GetInstance().GetMultipleMasks("Mask_"+exportType);
            if(masksL.Count>=1)
            {
                string[] keyValues = masksL[0].Split('=');
                typeMask = Convert.ToUInt32(keyValues[1].Trim(), 16);
            }


           
            // Hiding the three type radio buttons means only the A2L branch of BuildGroupBox can
            // run for this form.
            if(exportType.Equals("A2L"))
            {
                a2lSelected = true;
                multiExportType_RB.Visible = false;
                slimExportType_RB.Visible = false;
                compressedRB.Visible = false;
                


            }
            BuildGroupBox();
            Console.WriteLine("Export_Load");

        }

        void BuildGroupBox()
        {

            // Discards the previous controls, because BuildGroupBox runs again each time the
            // export type changes.
            optPanel.Controls.Clear();
           
            if (a2lSelected)
            {
                optGroupBox.Location = new System.Drawing.Point(10, 10);
                // Check boxes are placed at ctop * 50, so starting at 2 puts the first one at
                // y=100, below the combos at y=0 and y=50.
                int ctop = 2;
                ComboBox compressionOpts = new ComboBox();
                compressionOpts.Location = new System.Drawing.Point(10, 0);
                compressionOpts.DropDownStyle = ComboBoxStyle.DropDownList;
                compressionOpts.SelectedIndexChanged += optionsCB_Comp_Click;

                ComboBox versionOpts = new ComboBox();
                versionOpts.Location = new System.Drawing.Point(10, 50);
                versionOpts.DropDownStyle = ComboBoxStyle.DropDownList;
                versionOpts.SelectedIndexChanged += optionsCB_Ver_Click;
                
                optPanel.Controls.Add(compressionOpts);
                optPanel.Controls.Add(versionOpts);

                for (int i = 0; i < maskStruct.Count; i++)
                {
                    // Only names with more than three '_' parts are used here; part 2 selects
                    // "Comp", "Ver" or "Opt", and part 3 is the label shown.
                    string[] keyValues = maskStruct[i].MaskName.Split('_');
                    if (keyValues.Length > 3)
                    {

                        if (keyValues[2].Equals("Comp"))
                        {
                            listOfOptions.Add(new A2LOptions(keyValues[3], maskStruct[i].MaskValue));
                            compressionOpts.Items.Add(keyValues[3]);
                        }
                        if (keyValues[2].Equals("Ver"))
                        {
                            listOfVersion.Add(new A2LOptions(keyValues[3], maskStruct[i].MaskValue));
                            versionOpts.Items.Add(keyValues[3]);
                        }
                        if (keyValues[2].Equals("Opt"))
                        {
                            CheckBox cb = new CheckBox();
                            cb.Tag = maskStruct[i].MaskValue;
                            cb.Text = keyValues[3];
                            cb.AutoSize = true;
                            cb.Location = new System.Drawing.Point(10, ctop * 50);
                            cb.Click += new System.EventHandler(optionsCB_Click);
                            optPanel.Controls.Add(cb);
                            ctop++;
                        }
                    }
                    
                }
                // Setting SelectedIndex to 0 raises SelectedIndexChanged, so the first item's mask
                // is loaded without a user click; an empty combo is disabled instead.
                if (compressionOpts.Items.Count<=0)
                    compressionOpts.Enabled = false;
                else
                    compressionOpts.SelectedIndex = 0;

                if (versionOpts.Items.Count <= 0)
                    versionOpts.Enabled = false;
                else
                    versionOpts.SelectedIndex = 0;

                return;
            }


            // Multiplexed: only entries whose second part equals this button's Tag are used.
            if (multiExportType_RB.Checked)
            {
                int top = 0;
                for (int i = 0; i < maskStruct.Count; i++)
                {
                    string[] keyValues = maskStruct[i].MaskName.Split('_');
                    // A two-part name supplies msgAll; names with three or more parts become value
                    // radio buttons.
                    if(keyValues.Length==2 && keyValues[1].Equals(multiExportType_RB.Tag.ToString()))
                    {
                       msgAll = Convert.ToUInt32(maskStruct[i].MaskValue,16);
                    }

                    if (keyValues.Length > 2 && keyValues[1].Equals(multiExportType_RB.Tag.ToString()))
                    {
                        RadioButton rb = new RadioButton();
                        rb.Tag = maskStruct[i].MaskValue;
                        switch (keyValues[2])
                        {
                            // "Value32" is checked by default and its mask loaded, so optionMaskRB
                            // is valid even if the user clicks nothing.
                            case "Value32":
                                rb.Text = "32-Bit "+exportType+"-File (Standard)";
                                rb.Checked = true;
                                optionMaskRB = Convert.ToUInt32(maskStruct[i].MaskValue, 16);
                                break;
                            case "Value24":
                                rb.Text = "24-Bit " + exportType + "-File";
                                break;
                            default:
                                rb.Text = keyValues[2];
                                break;
                        }
                        rb.AutoSize = true;
                        // Each radio button takes one 20-pixel row, counted by top.
                        rb.Location = new System.Drawing.Point(10, top * 20);
                        rb.Click += new System.EventHandler(valuesRB_Click);
                        optPanel.Controls.Add(rb);
                        top++;
                    }
                }
                return;
            }

            // Slim: matching entries whose third part contains "Value" become radio buttons, and
            // the rest become option check boxes in the same column.
            if (slimExportType_RB.Checked)
            {
                int ctop = 0;
                for (int i = 0; i < maskStruct.Count; i++)
                {
                    string[] keyValues = maskStruct[i].MaskName.Split('_');
                 
                    if (keyValues.Length > 2 && keyValues[1].Equals(slimExportType_RB.Tag.ToString()))
                    {
                        if (keyValues[2].Contains("Value"))
                        {
                            RadioButton rb = new RadioButton();
                            rb.Tag = maskStruct[i].MaskValue;
                            switch (keyValues[2])
                            {
                                case "Value32":
                                    rb.Text = "32-Bit " + exportType + "-File (Standard)";
                                    rb.Checked = true;
                                    optionMaskRB = Convert.ToUInt32(maskStruct[i].MaskValue, 16);
                                    break;
                                case "Value24":
                                    rb.Text = "24-Bit " + exportType + "-File";
                                    break;
                                default:
                                    rb.Text = keyValues[2];
                                    break;
                            }


                            rb.AutoSize = true;
                            rb.Location = new System.Drawing.Point(10, ctop * 20);
                            rb.Click += new System.EventHandler(valuesRB_Click);
                            optPanel.Controls.Add(rb);
                            ctop++;
                        }
                        else
                        {
                            CheckBox cb = new CheckBox();
                            cb.Tag = maskStruct[i].MaskValue;
                            cb.Text = keyValues[2];
                            cb.AutoSize = true;
                            cb.Location = new System.Drawing.Point(10, ctop * 20);
                            // A "ModInfo" check box advances ctop twice, leaving an empty 20-pixel
                            // row below it.
                            if(keyValues[2].Contains("ModInfo"))
                               ctop++;
                            cb.Click += new System.EventHandler(optionsCB_Click);
                            optPanel.Controls.Add(cb);
                            ctop++;
                        }
                        
                    }
                }
                return;
            }

            // Compressed: every matching entry becomes a radio button, with "Value16" labelled as
            // the 16-bit variant.
            if (compressedRB.Checked)
            {
                int ctop = 0;
                for (int i = 0; i < maskStruct.Count; i++)
                {
                    string[] keyValues = maskStruct[i].MaskName.Split('_');
                    if (keyValues.Length > 2 && keyValues[1].Equals(compressedRB.Tag.ToString()))
                    {
                        RadioButton rb = new RadioButton();
                        rb.Tag = maskStruct[i].MaskValue;
                        
                        switch (keyValues[2])
                        {
                            case "Value32":
                                rb.Text = "32-Bit compressed " + exportType + "-File (Standard)";
                                rb.Checked = true;
                                optionMaskRB = Convert.ToUInt32(maskStruct[i].MaskValue, 16);
                                break;
                            case "Value16":
                                rb.Text = "16-Bit compressed " + exportType + "-File";
                                break;
                            default:
                                rb.Text = keyValues[2];
                                break;
                        }
                        rb.AutoSize = true;
                        rb.Location = new System.Drawing.Point(10, ctop * 20);
                        rb.Click += new System.EventHandler(valuesRB_Click);
                        optPanel.Controls.Add(rb);
                        ctop++;
                    }
                }
                return;
            }
        }

        private void groupBox1_Enter(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The Tag is a hex string: checking ORs it in and unchecking clears its bits, e.g.
        /// optionMask 0x3 with tag "2" unchecked gives 0x1.
        /// </summary>
        private void optionsCB_Click(object sender, EventArgs e)
        {
            if (((CheckBox)sender).Checked)
            {
                Console.WriteLine("Checked CB: "+optionMask.ToString("X"));
                optionMask = optionMask | Convert.ToUInt32(((CheckBox)sender).Tag.ToString(), 16);
                Console.WriteLine("Checked CB: " + optionMask.ToString("X"));
            }
            else
            {
                Console.WriteLine("Unhecked CB: " + optionMask.ToString("X"));
                optionMask = optionMask & ~Convert.ToUInt32(((CheckBox)sender).Tag.ToString(), 16);
                Console.WriteLine("Unhecked CB: " + optionMask.ToString("X"));
            }
        }
        /// <summary>
        /// If several entries share the selected text, the last one's mask wins; with no match the
        /// previous mask is kept.
        /// </summary>
        private void optionsCB_Comp_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < listOfOptions.Count; i++)
            {
                if (listOfOptions[i].name.Equals(((ComboBox)sender).SelectedItem.ToString()))
                    optionMaskA2LComp = Convert.ToUInt32(listOfOptions[i].mask, 16);

            }
            Console.WriteLine(((ComboBox)sender).SelectedItem.ToString());
        }
        /// <summary>
        /// Same lookup as the compression handler, over listOfVersion into optionMaskA2LVer.
        /// </summary>
        private void optionsCB_Ver_Click(object sender, EventArgs e)
        {

            for (int i = 0; i < listOfVersion.Count; i++)
            {
                if (listOfVersion[i].name.Equals(((ComboBox)sender).SelectedItem.ToString()))
                    optionMaskA2LVer = Convert.ToUInt32(listOfVersion[i].mask, 16);

            }
            Console.WriteLine(((ComboBox)sender).SelectedItem.ToString());
        }
       

        /// <summary>
        /// Acts only on the newly checked button, so the value is replaced rather than accumulated,
        /// because all value radio buttons sit in optPanel and exclude each other.
        /// </summary>
        private void valuesRB_Click(object sender, EventArgs e)
        {
            if (((RadioButton)sender).Checked)
            {
                optionMaskRB = Convert.ToUInt32(((RadioButton)sender).Tag.ToString(), 16);
            }
        }

        /// <summary>
        /// Resets the option masks because the controls that set them are discarded; BuildGroupBox
        /// then presets optionMaskRB again from "Value32".
        /// </summary>
        private void typesRB_Click(object sender, EventArgs e)
        {
            if (((RadioButton)sender).Checked)
            {
                optionMask = 0;
                optionMaskRB = 0;
                BuildGroupBox();
                Console.WriteLine(((RadioButton)sender).Tag.ToString());
            }

        }

        private void exportBtn_Click(object sender, EventArgs e)
        {
            // For multiplexed export, msgAll and the radio mask are combined and then replace
            // optionMask, so the check box bits are dropped in this case.
            if (multiExportType_RB.Checked && !a2lSelected)
            {
                optionMaskRB = optionMaskRB | msgAll;
                optionMask = optionMaskRB;

            }

            // Slim and compressed export add the radio mask to the base mask; the later OR at the
            // else branch repeats this with no extra effect.
            if (slimExportType_RB.Checked)
            {
                typeMask = typeMask | optionMaskRB;

            }
            if (compressedRB.Checked)
            {
                typeMask = typeMask | optionMaskRB;

            }

            // Example for slim: base 0x100, radio 0x20 and check boxes 0x4 give 0x124.
            typeMask = typeMask | optionMask;

            // A2L export adds the two combo masks instead of any radio mask.
            if(a2lSelected)
            {
                typeMask = typeMask | optionMaskA2LComp;
                typeMask = typeMask | optionMaskA2LVer;
            }
            else
            {
                typeMask = typeMask | optionMaskRB;
            }

            // Setting DialogResult to OK is what lets a ShowDialog caller tell Export apart from
            // Cancel.
            this.DialogResult = DialogResult.OK;
            Close();
        }


        /// <summary>
        /// After Cancel this returns the base mask loaded in Export_Load, without any option bits.
        /// </summary>
        public UInt32 GetOptionMask()
        {
            return typeMask;
        }


    }
}
