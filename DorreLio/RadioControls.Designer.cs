namespace DorreLio
{
    partial class RadioControls
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;


        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.gbRadio = new System.Windows.Forms.GroupBox();
            this.cbLocalEcho = new System.Windows.Forms.CheckBox();
            this.cbVox = new System.Windows.Forms.CheckBox();
            this.cbDuplexMode = new System.Windows.Forms.ComboBox();
            this.lDuplexMode = new System.Windows.Forms.Label();
            this.cbRadioType = new System.Windows.Forms.ComboBox();
            this.lRadioType = new System.Windows.Forms.Label();
            this.lLatitudeUOM = new System.Windows.Forms.Label();
            this.lLongitudeUOM = new System.Windows.Forms.Label();
            this.lAltitudeUOM = new System.Windows.Forms.Label();
            this.lAltitude = new System.Windows.Forms.Label();
            this.tbAltitude = new System.Windows.Forms.TextBox();
            this.tbLongitude = new System.Windows.Forms.TextBox();
            this.tbLatitude = new System.Windows.Forms.TextBox();
            this.lLongitude = new System.Windows.Forms.Label();
            this.lLatitude = new System.Windows.Forms.Label();
            this.tbCallsign = new System.Windows.Forms.TextBox();
            this.lCallsign = new System.Windows.Forms.Label();
            this.lMhz = new System.Windows.Forms.Label();
            this.bTransmit = new System.Windows.Forms.Button();
            this.tbFrequency = new System.Windows.Forms.TextBox();
            this.lStatusValue = new System.Windows.Forms.Label();
            this.lFrequency = new System.Windows.Forms.Label();
            this.lStatus = new System.Windows.Forms.Label();
            this.bSet = new System.Windows.Forms.Button();
            this.rbRightEar = new System.Windows.Forms.RadioButton();
            this.rbBothEars = new System.Windows.Forms.RadioButton();
            this.rbLeft = new System.Windows.Forms.RadioButton();
            this.lBalance = new System.Windows.Forms.Label();
            this.lBindingValue = new System.Windows.Forms.Label();
            this.lPushToTalkBinding = new System.Windows.Forms.Label();
            this.gbRadio.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbRadio
            // 
            this.gbRadio.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
            this.gbRadio.BackColor = System.Drawing.SystemColors.Control;
            this.gbRadio.Controls.Add(this.cbLocalEcho);
            this.gbRadio.Controls.Add(this.cbVox);
            this.gbRadio.Controls.Add(this.cbDuplexMode);
            this.gbRadio.Controls.Add(this.lDuplexMode);
            this.gbRadio.Controls.Add(this.cbRadioType);
            this.gbRadio.Controls.Add(this.lRadioType);
            this.gbRadio.Controls.Add(this.lLatitudeUOM);
            this.gbRadio.Controls.Add(this.lLongitudeUOM);
            this.gbRadio.Controls.Add(this.lAltitudeUOM);
            this.gbRadio.Controls.Add(this.lAltitude);
            this.gbRadio.Controls.Add(this.tbAltitude);
            this.gbRadio.Controls.Add(this.tbLongitude);
            this.gbRadio.Controls.Add(this.tbLatitude);
            this.gbRadio.Controls.Add(this.lLongitude);
            this.gbRadio.Controls.Add(this.lLatitude);
            this.gbRadio.Controls.Add(this.tbCallsign);
            this.gbRadio.Controls.Add(this.lCallsign);
            this.gbRadio.Controls.Add(this.lMhz);
            this.gbRadio.Controls.Add(this.bTransmit);
            this.gbRadio.Controls.Add(this.tbFrequency);
            this.gbRadio.Controls.Add(this.lStatusValue);
            this.gbRadio.Controls.Add(this.lFrequency);
            this.gbRadio.Controls.Add(this.lStatus);
            this.gbRadio.Controls.Add(this.bSet);
            this.gbRadio.Controls.Add(this.rbRightEar);
            this.gbRadio.Controls.Add(this.rbBothEars);
            this.gbRadio.Controls.Add(this.rbLeft);
            this.gbRadio.Controls.Add(this.lBalance);
            this.gbRadio.Controls.Add(this.lBindingValue);
            this.gbRadio.Controls.Add(this.lPushToTalkBinding);
            this.gbRadio.ForeColor = System.Drawing.SystemColors.ControlText;
            this.gbRadio.Location = new System.Drawing.Point(3, 3);
            this.gbRadio.Name = "gbRadio";
            this.gbRadio.Size = new System.Drawing.Size(382, 339);
            this.gbRadio.TabIndex = 1;
            this.gbRadio.TabStop = false;
            this.gbRadio.Text = "Radio";
            // 
            // cbLocalEcho
            // 
            this.cbLocalEcho.Location = new System.Drawing.Point(10, 128);
            this.cbLocalEcho.Name = "cbLocalEcho";
            this.cbLocalEcho.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.cbLocalEcho.Size = new System.Drawing.Size(158, 23);
            this.cbLocalEcho.TabIndex = 32;
            this.cbLocalEcho.Text = ":Echo";
            this.cbLocalEcho.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cbLocalEcho.UseVisualStyleBackColor = true;
            this.cbLocalEcho.CheckedChanged += new System.EventHandler(this.cbLocalEcho_CheckedChanged);
            // 
            // cbVox
            // 
            this.cbVox.Location = new System.Drawing.Point(290, 128);
            this.cbVox.Name = "cbVox";
            this.cbVox.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.cbVox.Size = new System.Drawing.Size(72, 19);
            this.cbVox.TabIndex = 31;
            this.cbVox.Text = "VOX";
            this.cbVox.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cbVox.UseVisualStyleBackColor = true;
            this.cbVox.Visible = false;
            this.cbVox.CheckedChanged += new System.EventHandler(this.cbVox_CheckedChanged);
            // 
            // cbDuplexMode
            // 
            this.cbDuplexMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDuplexMode.FormattingEnabled = true;
            this.cbDuplexMode.Location = new System.Drawing.Point(154, 218);
            this.cbDuplexMode.Name = "cbDuplexMode";
            this.cbDuplexMode.Size = new System.Drawing.Size(121, 23);
            this.cbDuplexMode.Sorted = true;
            this.cbDuplexMode.TabIndex = 30;
            this.cbDuplexMode.SelectedIndexChanged += new System.EventHandler(this.cbDuplexMode_SelectedIndexChanged);
            // 
            // lDuplexMode
            // 
            this.lDuplexMode.AutoSize = true;
            this.lDuplexMode.Location = new System.Drawing.Point(10, 221);
            this.lDuplexMode.Name = "lDuplexMode";
            this.lDuplexMode.Size = new System.Drawing.Size(80, 15);
            this.lDuplexMode.TabIndex = 29;
            this.lDuplexMode.Text = "Duplex mode:";
            // 
            // cbRadioType
            // 
            this.cbRadioType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbRadioType.FormattingEnabled = true;
            this.cbRadioType.Location = new System.Drawing.Point(155, 186);
            this.cbRadioType.Name = "cbRadioType";
            this.cbRadioType.Size = new System.Drawing.Size(121, 23);
            this.cbRadioType.Sorted = true;
            this.cbRadioType.TabIndex = 28;
            this.cbRadioType.SelectedIndexChanged += new System.EventHandler(this.cbRadioType_SelectedIndexChanged);
            // 
            // lRadioType
            // 
            this.lRadioType.AutoSize = true;
            this.lRadioType.Location = new System.Drawing.Point(10, 189);
            this.lRadioType.Name = "lRadioType";
            this.lRadioType.Size = new System.Drawing.Size(35, 15);
            this.lRadioType.TabIndex = 27;
            this.lRadioType.Text = "Type:";
            // 
            // lLatitudeUOM
            // 
            this.lLatitudeUOM.AutoSize = true;
            this.lLatitudeUOM.Location = new System.Drawing.Point(239, 250);
            this.lLatitudeUOM.Name = "lLatitudeUOM";
            this.lLatitudeUOM.Size = new System.Drawing.Size(57, 15);
            this.lLatitudeUOM.TabIndex = 26;
            this.lLatitudeUOM.Text = "(decimal)";
            // 
            // lLongitudeUOM
            // 
            this.lLongitudeUOM.AutoSize = true;
            this.lLongitudeUOM.Location = new System.Drawing.Point(239, 279);
            this.lLongitudeUOM.Name = "lLongitudeUOM";
            this.lLongitudeUOM.Size = new System.Drawing.Size(57, 15);
            this.lLongitudeUOM.TabIndex = 25;
            this.lLongitudeUOM.Text = "(decimal)";
            //
            // lAltitudeUOM
            // 
            this.lAltitudeUOM.AutoSize = true;
            this.lAltitudeUOM.Location = new System.Drawing.Point(240, 308);
            this.lAltitudeUOM.Name = "lAltitudeUOM";
            this.lAltitudeUOM.Size = new System.Drawing.Size(23, 15);
            this.lAltitudeUOM.TabIndex = 24;
            this.lAltitudeUOM.Text = "(ft)";
            // 
            // lAltitude
            // 
            this.lAltitude.AutoSize = true;
            this.lAltitude.Location = new System.Drawing.Point(10, 308);
            this.lAltitude.Name = "lAltitude";
            this.lAltitude.Size = new System.Drawing.Size(52, 15);
            this.lAltitude.TabIndex = 23;
            this.lAltitude.Text = "Altitude:";
            // 
            // tbAltitude
            // 
            this.tbAltitude.Location = new System.Drawing.Point(155, 305);
            this.tbAltitude.Name = "tbAltitude";
            this.tbAltitude.Size = new System.Drawing.Size(79, 23);
            this.tbAltitude.TabIndex = 22;
            this.tbAltitude.Validating += new System.ComponentModel.CancelEventHandler(this.tbAltitude_Validating);
            // 
            // tbLongitude
            // 
            this.tbLongitude.Location = new System.Drawing.Point(154, 276);
            this.tbLongitude.Name = "tbLongitude";
            this.tbLongitude.Size = new System.Drawing.Size(79, 23);
            this.tbLongitude.TabIndex = 21;
            this.tbLongitude.Validating += new System.ComponentModel.CancelEventHandler(this.tbLongitude_Validating);
            // 
            // tbLatitude
            // 
            this.tbLatitude.Location = new System.Drawing.Point(154, 247);
            this.tbLatitude.Name = "tbLatitude";
            this.tbLatitude.Size = new System.Drawing.Size(79, 23);
            this.tbLatitude.TabIndex = 20;
            this.tbLatitude.Validating += new System.ComponentModel.CancelEventHandler(this.tbLatitude_Validating);
            // 
            // lLongitude
            // 
            this.lLongitude.AutoSize = true;
            this.lLongitude.Location = new System.Drawing.Point(10, 279);
            this.lLongitude.Name = "lLongitude";
            this.lLongitude.Size = new System.Drawing.Size(64, 15);
            this.lLongitude.TabIndex = 19;
            this.lLongitude.Text = "Longitude:";
            // 
            // lLatitude
            // 
            this.lLatitude.AutoSize = true;
            this.lLatitude.Location = new System.Drawing.Point(10, 250);
            this.lLatitude.Name = "lLatitude";
            this.lLatitude.Size = new System.Drawing.Size(53, 15);
            this.lLatitude.TabIndex = 18;
            this.lLatitude.Text = "Latitude:";
            // 
            // tbCallsign
            // 
            this.tbCallsign.Location = new System.Drawing.Point(154, 154);
            this.tbCallsign.Name = "tbCallsign";
            this.tbCallsign.Size = new System.Drawing.Size(120, 23);
            this.tbCallsign.TabIndex = 17;
            this.tbCallsign.Validating += new System.ComponentModel.CancelEventHandler(this.tbCallsign_Validating);
            // 
            // lCallsign
            // 
            this.lCallsign.AutoSize = true;
            this.lCallsign.Location = new System.Drawing.Point(9, 157);
            this.lCallsign.Name = "lCallsign";
            this.lCallsign.Size = new System.Drawing.Size(52, 15);
            this.lCallsign.TabIndex = 16;
            this.lCallsign.Text = "Callsign:";
            // 
            // lMhz
            // 
            this.lMhz.AutoSize = true;
            this.lMhz.Location = new System.Drawing.Point(211, 102);
            this.lMhz.Name = "lMhz";
            this.lMhz.Size = new System.Drawing.Size(30, 15);
            this.lMhz.TabIndex = 15;
            this.lMhz.Text = "Mhz";
            // 
            // bTransmit
            // 
            this.bTransmit.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.bTransmit.Enabled = false;
            this.bTransmit.Location = new System.Drawing.Point(314, 305);
            this.bTransmit.Name = "bTransmit";
            this.bTransmit.Size = new System.Drawing.Size(62, 23);
            this.bTransmit.TabIndex = 14;
            this.bTransmit.Text = "Transmit";
            this.bTransmit.UseVisualStyleBackColor = true;
            this.bTransmit.Click += new System.EventHandler(this.bTransmit_Click);
            this.bTransmit.MouseDown += bTransmit_MouseDown;
            // 
            // tbFrequency
            // 
            this.tbFrequency.Location = new System.Drawing.Point(155, 99);
            this.tbFrequency.Name = "tbFrequency";
            this.tbFrequency.Size = new System.Drawing.Size(50, 23);
            this.tbFrequency.TabIndex = 13;
            this.tbFrequency.Text = "000.000";
            this.tbFrequency.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbFrequency_KeyDown);
            this.tbFrequency.Validating += new System.ComponentModel.CancelEventHandler(this.tbFrequency_Validating);

            // 
            // lStatusValue
            // 
            this.lStatusValue.AutoSize = true;
            this.lStatusValue.Location = new System.Drawing.Point(155, 78);
            this.lStatusValue.Name = "lStatusValue";
            this.lStatusValue.Size = new System.Drawing.Size(79, 15);
            this.lStatusValue.TabIndex = 12;
            this.lStatusValue.Text = "Disconnected";
            // 
            // lFrequency
            // 
            this.lFrequency.AutoSize = true;
            this.lFrequency.Location = new System.Drawing.Point(10, 102);
            this.lFrequency.Name = "lFrequency";
            this.lFrequency.Size = new System.Drawing.Size(65, 15);
            this.lFrequency.TabIndex = 11;
            this.lFrequency.Text = "Frequency:";
            // 
            // lStatus
            // 
            this.lStatus.AutoSize = true;
            this.lStatus.Location = new System.Drawing.Point(10, 78);
            this.lStatus.Name = "lStatus";
            this.lStatus.Size = new System.Drawing.Size(42, 15);
            this.lStatus.TabIndex = 10;
            this.lStatus.Text = "Status:";
            // 
            // bSet
            // 
            this.bSet.Location = new System.Drawing.Point(155, 25);
            this.bSet.Name = "bSet";
            this.bSet.Size = new System.Drawing.Size(37, 23);
            this.bSet.TabIndex = 9;
            this.bSet.Text = "set";
            this.bSet.UseVisualStyleBackColor = true;
            this.bSet.Click += new System.EventHandler(this.bSet_Click);
            // 
            // rbRightEar
            // 
            this.rbRightEar.AutoSize = true;
            this.rbRightEar.Location = new System.Drawing.Point(304, 52);
            this.rbRightEar.Name = "rbRightEar";
            this.rbRightEar.Size = new System.Drawing.Size(72, 19);
            this.rbRightEar.TabIndex = 8;
            this.rbRightEar.TabStop = true;
            this.rbRightEar.Text = "Right ear";
            this.rbRightEar.UseVisualStyleBackColor = true;
            this.rbRightEar.CheckedChanged += new System.EventHandler(this.rbLeft_CheckedChanged);
            // 
            // rbBothEars
            // 
            this.rbBothEars.AutoSize = true;
            this.rbBothEars.Location = new System.Drawing.Point(224, 50);
            this.rbBothEars.Name = "rbBothEars";
            this.rbBothEars.Size = new System.Drawing.Size(74, 19);
            this.rbBothEars.TabIndex = 7;
            this.rbBothEars.TabStop = true;
            this.rbBothEars.Text = "Both ears";
            this.rbBothEars.UseVisualStyleBackColor = true;
            this.rbBothEars.CheckedChanged += new System.EventHandler(this.rbLeft_CheckedChanged);
            // 
            // rbLeft
            // 
            this.rbLeft.AutoSize = true;
            this.rbLeft.Location = new System.Drawing.Point(154, 50);
            this.rbLeft.Name = "rbLeft";
            this.rbLeft.Size = new System.Drawing.Size(64, 19);
            this.rbLeft.TabIndex = 6;
            this.rbLeft.TabStop = true;
            this.rbLeft.Text = "Left ear";
            this.rbLeft.UseVisualStyleBackColor = true;
            this.rbLeft.CheckedChanged += new System.EventHandler(this.rbLeft_CheckedChanged);
            // 
            // lBalance
            // 
            this.lBalance.AutoSize = true;
            this.lBalance.Location = new System.Drawing.Point(10, 52);
            this.lBalance.Name = "lBalance";
            this.lBalance.Size = new System.Drawing.Size(51, 15);
            this.lBalance.TabIndex = 5;
            this.lBalance.Text = "Balance:";
            // 
            // lBindingValue
            // 
            this.lBindingValue.BackColor = System.Drawing.SystemColors.Control;
            this.lBindingValue.Location = new System.Drawing.Point(198, 29);
            this.lBindingValue.Name = "lBindingValue";
            this.lBindingValue.Size = new System.Drawing.Size(178, 20);
            this.lBindingValue.TabIndex = 4;
            this.lBindingValue.Text = "<value>";
            // 
            // lPushToTalkBinding
            // 
            this.lPushToTalkBinding.AutoSize = true;
            this.lPushToTalkBinding.Location = new System.Drawing.Point(10, 29);
            this.lPushToTalkBinding.Name = "lPushToTalkBinding";
            this.lPushToTalkBinding.Size = new System.Drawing.Size(124, 15);
            this.lPushToTalkBinding.TabIndex = 3;
            this.lPushToTalkBinding.Text = "Push-To-Talk binding:";
            // 
            // RadioControls
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.gbRadio);
            this.Name = "RadioControls";
            this.Size = new System.Drawing.Size(392, 351);
            this.gbRadio.ResumeLayout(false);
            this.gbRadio.PerformLayout();
            this.ResumeLayout(false);

        }

        

        #endregion

        private System.Windows.Forms.Label lBindingValue;
        private System.Windows.Forms.Label lPushToTalkBinding;
        private System.Windows.Forms.Label lStatus;
        private System.Windows.Forms.Label lFrequency;
        private System.Windows.Forms.RadioButton rbRightEar;
        private System.Windows.Forms.RadioButton rbBothEars;
        private System.Windows.Forms.RadioButton rbLeft;
        private System.Windows.Forms.Label lBalance;
        private System.Windows.Forms.Button bSet;
        private System.Windows.Forms.Button bTransmit;
        private System.Windows.Forms.TextBox tbFrequency;
        private System.Windows.Forms.Label lMhz;
        private System.Windows.Forms.Label lStatusValue;
        private System.Windows.Forms.TextBox tbLongitude;
        private System.Windows.Forms.TextBox tbLatitude;
        private System.Windows.Forms.Label lLongitude;
        private System.Windows.Forms.Label lLatitude;
        private System.Windows.Forms.TextBox tbCallsign;
        private System.Windows.Forms.Label lCallsign;
        private System.Windows.Forms.Label lAltitudeUOM;
        private System.Windows.Forms.Label lAltitude;
        private System.Windows.Forms.TextBox tbAltitude;
        private System.Windows.Forms.Label lLatitudeUOM;
        private System.Windows.Forms.Label lLongitudeUOM;
        private System.Windows.Forms.Label lRadioType;
        private System.Windows.Forms.ComboBox cbRadioType;
        private System.Windows.Forms.Label lDuplexMode;
        private System.Windows.Forms.ComboBox cbDuplexMode;
        private System.Windows.Forms.GroupBox gbRadio;
        private System.Windows.Forms.CheckBox cbVox;
        private System.Windows.Forms.CheckBox cbLocalEcho;
    }
}
