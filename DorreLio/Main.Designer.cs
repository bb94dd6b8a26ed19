namespace DorreLio
{
    partial class Main
    {
        private System.ComponentModel.IContainer components = null;

        #region UI generator code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Main));
            pbHeader = new PictureBox();
            pbFooter = new PictureBox();
            bAddRadio = new Button();
            bDeleteRadio = new Button();
            tcGeneral = new TabControl();
            tbGeneral = new TabPage();
            gbCommunicationServer = new GroupBox();
            bRemoveServer = new Button();
            bAddServer = new Button();
            tbIPAddress = new TextBox();
            cbCommunicationServer = new ComboBox();
            lServer = new Label();
            tbPort = new TextBox();
            lServerPort = new Label();
            lServerIP = new Label();
            gpAudioSettings = new GroupBox();
            cbSpeaker = new ComboBox();
            cbMicrophone = new ComboBox();
            lSpeaker = new Label();
            lMicrophone = new Label();
            tpRadios = new TabPage();
            flpRadios = new FlowLayoutPanel();
            label1 = new Label();
            cbProfile = new ComboBox();
            bRemoveProfile = new Button();
            bAddProfile = new Button();
            tpDIS = new TabPage();
            lLicenseDoesNotIncludeDIS = new Label();
            cbDIScountry = new ComboBox();
            lCountry = new Label();
            nudRadioNumber = new NumericUpDown();
            lRadioNumber = new Label();
            nudExerciseID = new NumericUpDown();
            nudEntityID = new NumericUpDown();
            nudApplicationID = new NumericUpDown();
            nudSiteID = new NumericUpDown();
            lExercise = new Label();
            lEntity = new Label();
            lApplication = new Label();
            lSite = new Label();
            cbDISenabled = new CheckBox();
            tbSettings = new TabPage();
            gbLicense = new GroupBox();
            bInstallLicense = new Button();
            groupBox1 = new GroupBox();
            tbVOXthreshold = new TrackBar();
            tbVOXstopDelay = new TrackBar();
            lVOXthreshold = new Label();
            lVOXstopDelay = new Label();
            gbGain = new GroupBox();
            tbInputGain = new TrackBar();
            bTest = new Button();
            tbOutputGain = new TrackBar();
            lMicGain = new Label();
            label2 = new Label();
            cbLoglevel = new ComboBox();
            lLogLevel = new Label();
            tbLog = new TabPage();
            lbLog = new ListBox();
            bpHelp = new TabPage();
            lVersionValue = new Label();
            lVersionText = new Label();
            llHelpLinkOffline = new LinkLabel();
            llHelpLink = new LinkLabel();
            bDisconnect = new Button();
            bConnect = new Button();
            lDCSconnection = new Label();
            lDCSconnectionStatusValue = new Label();
            ((System.ComponentModel.ISupportInitialize)pbHeader).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pbFooter).BeginInit();
            tcGeneral.SuspendLayout();
            tbGeneral.SuspendLayout();
            gbCommunicationServer.SuspendLayout();
            gpAudioSettings.SuspendLayout();
            tpRadios.SuspendLayout();
            tpDIS.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)nudRadioNumber).BeginInit();
            ((System.ComponentModel.ISupportInitialize)nudExerciseID).BeginInit();
            ((System.ComponentModel.ISupportInitialize)nudEntityID).BeginInit();
            ((System.ComponentModel.ISupportInitialize)nudApplicationID).BeginInit();
            ((System.ComponentModel.ISupportInitialize)nudSiteID).BeginInit();
            tbSettings.SuspendLayout();
            gbLicense.SuspendLayout();
            groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)tbVOXthreshold).BeginInit();
            ((System.ComponentModel.ISupportInitialize)tbVOXstopDelay).BeginInit();
            gbGain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)tbInputGain).BeginInit();
            ((System.ComponentModel.ISupportInitialize)tbOutputGain).BeginInit();
            tbLog.SuspendLayout();
            bpHelp.SuspendLayout();
            SuspendLayout();
            // 
            // pbHeader
            // 
            pbHeader.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            pbHeader.BackColor = Color.FromArgb(25, 30, 41);
            pbHeader.Image = Properties.Resources.SELDEZO_BANNER;
            pbHeader.Location = new Point(-1, -1);
            pbHeader.Name = "pbHeader";
            pbHeader.Size = new Size(605, 22);
            pbHeader.SizeMode = PictureBoxSizeMode.Zoom;
            pbHeader.TabIndex = 0;
            pbHeader.TabStop = false;
            // 
            // pbFooter
            // 
            pbFooter.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            pbFooter.BackColor = Color.FromArgb(25, 30, 41);
            pbFooter.Image = Properties.Resources.SELDEZO_BANNER;
            pbFooter.Location = new Point(-1, 446);
            pbFooter.Name = "pbFooter";
            pbFooter.Size = new Size(605, 22);
            pbFooter.SizeMode = PictureBoxSizeMode.Zoom;
            pbFooter.TabIndex = 1;
            pbFooter.TabStop = false;
            // 
            // bAddRadio
            // 
            bAddRadio.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            bAddRadio.Location = new Point(9, 324);
            bAddRadio.Name = "bAddRadio";
            bAddRadio.Size = new Size(23, 23);
            bAddRadio.TabIndex = 13;
            bAddRadio.Text = "+";
            bAddRadio.UseVisualStyleBackColor = true;
            bAddRadio.Click += bAddRadio_Click;
            // 
            // bDeleteRadio
            // 
            bDeleteRadio.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            bDeleteRadio.Location = new Point(38, 324);
            bDeleteRadio.Name = "bDeleteRadio";
            bDeleteRadio.Size = new Size(23, 23);
            bDeleteRadio.TabIndex = 14;
            bDeleteRadio.Text = "-";
            bDeleteRadio.UseVisualStyleBackColor = true;
            bDeleteRadio.Click += bDeleteRadio_Click;
            // 
            // tcGeneral
            // 
            tcGeneral.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tcGeneral.Controls.Add(tbGeneral);
            tcGeneral.Controls.Add(tpRadios);
            tcGeneral.Controls.Add(tpDIS);
            tcGeneral.Controls.Add(tbSettings);
            tcGeneral.Controls.Add(tbLog);
            tcGeneral.Controls.Add(bpHelp);
            tcGeneral.Location = new Point(-1, 27);
            tcGeneral.Name = "tcGeneral";
            tcGeneral.SelectedIndex = 0;
            tcGeneral.Size = new Size(598, 381);
            tcGeneral.TabIndex = 15;
            tcGeneral.SelectedIndexChanged += tcGeneral_SelectedIndexChanged;
            // 
            // tbGeneral
            // 
            tbGeneral.BackColor = SystemColors.Control;
            tbGeneral.Controls.Add(gbCommunicationServer);
            tbGeneral.Controls.Add(gpAudioSettings);
            tbGeneral.Location = new Point(4, 24);
            tbGeneral.Name = "tbGeneral";
            tbGeneral.Padding = new Padding(3);
            tbGeneral.Size = new Size(590, 353);
            tbGeneral.TabIndex = 0;
            tbGeneral.Text = "General";
            // 
            // gbCommunicationServer
            // 
            gbCommunicationServer.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            gbCommunicationServer.Controls.Add(bRemoveServer);
            gbCommunicationServer.Controls.Add(bAddServer);
            gbCommunicationServer.Controls.Add(tbIPAddress);
            gbCommunicationServer.Controls.Add(cbCommunicationServer);
            gbCommunicationServer.Controls.Add(lServer);
            gbCommunicationServer.Controls.Add(tbPort);
            gbCommunicationServer.Controls.Add(lServerPort);
            gbCommunicationServer.Controls.Add(lServerIP);
            gbCommunicationServer.Location = new Point(10, 108);
            gbCommunicationServer.Name = "gbCommunicationServer";
            gbCommunicationServer.Size = new Size(574, 116);
            gbCommunicationServer.TabIndex = 7;
            gbCommunicationServer.TabStop = false;
            gbCommunicationServer.Text = "Communication server";
            // 
            // bRemoveServer
            // 
            bRemoveServer.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            bRemoveServer.Location = new Point(537, 20);
            bRemoveServer.Name = "bRemoveServer";
            bRemoveServer.Size = new Size(23, 23);
            bRemoveServer.TabIndex = 11;
            bRemoveServer.Text = "-";
            bRemoveServer.UseVisualStyleBackColor = true;
            bRemoveServer.Click += bRemoveServer_Click;
            // 
            // bAddServer
            // 
            bAddServer.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            bAddServer.Location = new Point(508, 20);
            bAddServer.Name = "bAddServer";
            bAddServer.Size = new Size(23, 23);
            bAddServer.TabIndex = 10;
            bAddServer.Text = "+";
            bAddServer.UseVisualStyleBackColor = true;
            bAddServer.Click += bAddServer_Click;
            // 
            // tbIPAddress
            // 
            tbIPAddress.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tbIPAddress.Enabled = false;
            tbIPAddress.Location = new Point(127, 51);
            tbIPAddress.Name = "tbIPAddress";
            tbIPAddress.Size = new Size(433, 23);
            tbIPAddress.TabIndex = 9;
            // 
            // cbCommunicationServer
            // 
            cbCommunicationServer.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cbCommunicationServer.DropDownStyle = ComboBoxStyle.DropDownList;
            cbCommunicationServer.FormattingEnabled = true;
            cbCommunicationServer.Location = new Point(108, 21);
            cbCommunicationServer.Name = "cbCommunicationServer";
            cbCommunicationServer.Size = new Size(394, 23);
            cbCommunicationServer.Sorted = true;
            cbCommunicationServer.TabIndex = 6;
            cbCommunicationServer.SelectedIndexChanged += cbCommunicationServer_SelectedIndexChanged;
            // 
            // lServer
            // 
            lServer.AutoSize = true;
            lServer.Location = new Point(6, 24);
            lServer.Name = "lServer";
            lServer.Size = new Size(42, 15);
            lServer.TabIndex = 5;
            lServer.Text = "Server:";
            // 
            // tbPort
            // 
            tbPort.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tbPort.Enabled = false;
            tbPort.Location = new Point(127, 81);
            tbPort.Name = "tbPort";
            tbPort.Size = new Size(433, 23);
            tbPort.TabIndex = 4;
            // 
            // lServerPort
            // 
            lServerPort.AutoSize = true;
            lServerPort.Location = new Point(16, 84);
            lServerPort.Name = "lServerPort";
            lServerPort.Size = new Size(32, 15);
            lServerPort.TabIndex = 3;
            lServerPort.Text = "Port:";
            // 
            // lServerIP
            // 
            lServerIP.AutoSize = true;
            lServerIP.Location = new Point(16, 54);
            lServerIP.Name = "lServerIP";
            lServerIP.Size = new Size(65, 15);
            lServerIP.TabIndex = 1;
            lServerIP.Text = "IP Address:";
            // 
            // gpAudioSettings
            // 
            gpAudioSettings.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            gpAudioSettings.Controls.Add(cbSpeaker);
            gpAudioSettings.Controls.Add(cbMicrophone);
            gpAudioSettings.Controls.Add(lSpeaker);
            gpAudioSettings.Controls.Add(lMicrophone);
            gpAudioSettings.Location = new Point(10, 6);
            gpAudioSettings.Name = "gpAudioSettings";
            gpAudioSettings.Size = new Size(574, 96);
            gpAudioSettings.TabIndex = 6;
            gpAudioSettings.TabStop = false;
            gpAudioSettings.Text = "Audio Settings";
            // 
            // cbSpeaker
            // 
            cbSpeaker.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cbSpeaker.DropDownStyle = ComboBoxStyle.DropDownList;
            cbSpeaker.FormattingEnabled = true;
            cbSpeaker.Location = new Point(108, 58);
            cbSpeaker.Name = "cbSpeaker";
            cbSpeaker.Size = new Size(452, 23);
            cbSpeaker.Sorted = true;
            cbSpeaker.TabIndex = 3;
            cbSpeaker.SelectedIndexChanged += cbSpeaker_SelectedIndexChanged;
            // 
            // cbMicrophone
            // 
            cbMicrophone.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cbMicrophone.DropDownStyle = ComboBoxStyle.DropDownList;
            cbMicrophone.FormattingEnabled = true;
            cbMicrophone.Location = new Point(108, 29);
            cbMicrophone.Name = "cbMicrophone";
            cbMicrophone.Size = new Size(452, 23);
            cbMicrophone.Sorted = true;
            cbMicrophone.TabIndex = 2;
            cbMicrophone.SelectedIndexChanged += cbMicrophone_SelectedIndexChanged;
            // 
            // lSpeaker
            // 
            lSpeaker.AutoSize = true;
            lSpeaker.Location = new Point(6, 61);
            lSpeaker.Name = "lSpeaker";
            lSpeaker.Size = new Size(51, 15);
            lSpeaker.TabIndex = 1;
            lSpeaker.Text = "Speaker:";
            // 
            // lMicrophone
            // 
            lMicrophone.AutoSize = true;
            lMicrophone.Location = new Point(6, 32);
            lMicrophone.Name = "lMicrophone";
            lMicrophone.Size = new Size(75, 15);
            lMicrophone.TabIndex = 0;
            lMicrophone.Text = "Microphone:";
            // 
            // tpRadios
            // 
            tpRadios.BackColor = SystemColors.Control;
            tpRadios.Controls.Add(flpRadios);
            tpRadios.Controls.Add(bDeleteRadio);
            tpRadios.Controls.Add(label1);
            tpRadios.Controls.Add(bAddRadio);
            tpRadios.Controls.Add(cbProfile);
            tpRadios.Controls.Add(bRemoveProfile);
            tpRadios.Controls.Add(bAddProfile);
            tpRadios.Location = new Point(4, 24);
            tpRadios.Name = "tpRadios";
            tpRadios.Padding = new Padding(3);
            tpRadios.Size = new Size(590, 353);
            tpRadios.TabIndex = 1;
            tpRadios.Text = "Radio's";
            // 
            // flpRadios
            // 
            flpRadios.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            flpRadios.AutoScroll = true;
            flpRadios.Location = new Point(6, 35);
            flpRadios.Name = "flpRadios";
            flpRadios.Size = new Size(535, 283);
            flpRadios.TabIndex = 17;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(6, 10);
            label1.Name = "label1";
            label1.Size = new Size(44, 15);
            label1.TabIndex = 16;
            label1.Text = "Profile:";
            // 
            // cbProfile
            // 
            cbProfile.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cbProfile.DropDownStyle = ComboBoxStyle.DropDownList;
            cbProfile.FormattingEnabled = true;
            cbProfile.Location = new Point(56, 7);
            cbProfile.Name = "cbProfile";
            cbProfile.Size = new Size(428, 23);
            cbProfile.Sorted = true;
            cbProfile.TabIndex = 15;
            cbProfile.SelectedIndexChanged += cbProfile_SelectedIndexChanged;
            // 
            // bRemoveProfile
            // 
            bRemoveProfile.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            bRemoveProfile.Location = new Point(518, 6);
            bRemoveProfile.Name = "bRemoveProfile";
            bRemoveProfile.Size = new Size(23, 23);
            bRemoveProfile.TabIndex = 14;
            bRemoveProfile.Text = "-";
            bRemoveProfile.UseVisualStyleBackColor = true;
            bRemoveProfile.Click += bRemoveProfile_Click;
            // 
            // bAddProfile
            // 
            bAddProfile.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            bAddProfile.Location = new Point(490, 6);
            bAddProfile.Name = "bAddProfile";
            bAddProfile.Size = new Size(23, 23);
            bAddProfile.TabIndex = 13;
            bAddProfile.Text = "+";
            bAddProfile.UseVisualStyleBackColor = true;
            bAddProfile.Click += bAddProfile_Click;
            // 
            // tpDIS
            // 
            tpDIS.BackColor = SystemColors.Control;
            tpDIS.Controls.Add(lLicenseDoesNotIncludeDIS);
            tpDIS.Controls.Add(cbDIScountry);
            tpDIS.Controls.Add(lCountry);
            tpDIS.Controls.Add(nudRadioNumber);
            tpDIS.Controls.Add(lRadioNumber);
            tpDIS.Controls.Add(nudExerciseID);
            tpDIS.Controls.Add(nudEntityID);
            tpDIS.Controls.Add(nudApplicationID);
            tpDIS.Controls.Add(nudSiteID);
            tpDIS.Controls.Add(lExercise);
            tpDIS.Controls.Add(lEntity);
            tpDIS.Controls.Add(lApplication);
            tpDIS.Controls.Add(lSite);
            tpDIS.Controls.Add(cbDISenabled);
            tpDIS.Location = new Point(4, 24);
            tpDIS.Name = "tpDIS";
            tpDIS.Padding = new Padding(3);
            tpDIS.Size = new Size(590, 353);
            tpDIS.TabIndex = 2;
            tpDIS.Text = "DIS";
            // 
            // lLicenseDoesNotIncludeDIS
            // 
            lLicenseDoesNotIncludeDIS.AccessibleDescription = "";
            lLicenseDoesNotIncludeDIS.AutoSize = true;
            lLicenseDoesNotIncludeDIS.ForeColor = Color.Red;
            lLicenseDoesNotIncludeDIS.Location = new Point(10, 194);
            lLicenseDoesNotIncludeDIS.Name = "lLicenseDoesNotIncludeDIS";
            lLicenseDoesNotIncludeDIS.Size = new Size(343, 15);
            lLicenseDoesNotIncludeDIS.TabIndex = 13;
            lLicenseDoesNotIncludeDIS.Text = "Your license does not include Distributed Interactive Simulation.";
            // 
            // cbDIScountry
            // 
            cbDIScountry.DropDownStyle = ComboBoxStyle.DropDownList;
            cbDIScountry.FormattingEnabled = true;
            cbDIScountry.Location = new Point(354, 39);
            cbDIScountry.Name = "cbDIScountry";
            cbDIScountry.Size = new Size(121, 23);
            cbDIScountry.TabIndex = 12;
            cbDIScountry.SelectedIndexChanged += cbDIScountry_SelectedIndexChanged;
            // 
            // lCountry
            // 
            lCountry.AccessibleDescription = "";
            lCountry.AutoSize = true;
            lCountry.Location = new Point(260, 42);
            lCountry.Name = "lCountry";
            lCountry.Size = new Size(53, 15);
            lCountry.TabIndex = 11;
            lCountry.Text = "Country:";
            // 
            // nudRadioNumber
            // 
            nudRadioNumber.Location = new Point(146, 156);
            nudRadioNumber.Maximum = new decimal(new int[] { 127, 0, 0, 0 });
            nudRadioNumber.Name = "nudRadioNumber";
            nudRadioNumber.Size = new Size(38, 23);
            nudRadioNumber.TabIndex = 10;
            nudRadioNumber.ValueChanged += nudRadioNumber_ValueChanged;
            // 
            // lRadioNumber
            // 
            lRadioNumber.AccessibleDescription = "";
            lRadioNumber.AutoSize = true;
            lRadioNumber.Location = new Point(9, 158);
            lRadioNumber.Name = "lRadioNumber";
            lRadioNumber.Size = new Size(87, 15);
            lRadioNumber.TabIndex = 9;
            lRadioNumber.Text = "Radio Number:";
            // 
            // nudExerciseID
            // 
            nudExerciseID.Location = new Point(146, 127);
            nudExerciseID.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            nudExerciseID.Name = "nudExerciseID";
            nudExerciseID.Size = new Size(38, 23);
            nudExerciseID.TabIndex = 8;
            nudExerciseID.ValueChanged += nudExerciseID_ValueChanged;
            // 
            // nudEntityID
            // 
            nudEntityID.Location = new Point(146, 98);
            nudEntityID.Maximum = new decimal(new int[] { 65533, 0, 0, 0 });
            nudEntityID.Name = "nudEntityID";
            nudEntityID.Size = new Size(38, 23);
            nudEntityID.TabIndex = 7;
            nudEntityID.ValueChanged += nudEntityID_ValueChanged;
            // 
            // nudApplicationID
            // 
            nudApplicationID.Location = new Point(146, 69);
            nudApplicationID.Maximum = new decimal(new int[] { 65534, 0, 0, 0 });
            nudApplicationID.Name = "nudApplicationID";
            nudApplicationID.Size = new Size(38, 23);
            nudApplicationID.TabIndex = 6;
            nudApplicationID.ValueChanged += nudApplicationID_ValueChanged;
            // 
            // nudSiteID
            // 
            nudSiteID.Location = new Point(146, 40);
            nudSiteID.Maximum = new decimal(new int[] { 65534, 0, 0, 0 });
            nudSiteID.Name = "nudSiteID";
            nudSiteID.Size = new Size(38, 23);
            nudSiteID.TabIndex = 5;
            nudSiteID.ValueChanged += nudSiteID_ValueChanged;
            // 
            // lExercise
            // 
            lExercise.AutoSize = true;
            lExercise.Location = new Point(9, 129);
            lExercise.Name = "lExercise";
            lExercise.Size = new Size(68, 15);
            lExercise.TabIndex = 4;
            lExercise.Text = "Excercise ID";
            // 
            // lEntity
            // 
            lEntity.AutoSize = true;
            lEntity.Location = new Point(10, 100);
            lEntity.Name = "lEntity";
            lEntity.Size = new Size(54, 15);
            lEntity.TabIndex = 3;
            lEntity.Text = "Entity ID:";
            // 
            // lApplication
            // 
            lApplication.AutoSize = true;
            lApplication.Location = new Point(9, 71);
            lApplication.Name = "lApplication";
            lApplication.Size = new Size(85, 15);
            lApplication.TabIndex = 2;
            lApplication.Text = "Application ID:";
            // 
            // lSite
            // 
            lSite.AutoSize = true;
            lSite.Location = new Point(10, 42);
            lSite.Name = "lSite";
            lSite.Size = new Size(43, 15);
            lSite.TabIndex = 1;
            lSite.Text = "Site ID:";
            // 
            // cbDISenabled
            // 
            cbDISenabled.Location = new Point(10, 15);
            cbDISenabled.Name = "cbDISenabled";
            cbDISenabled.RightToLeft = RightToLeft.Yes;
            cbDISenabled.Size = new Size(148, 19);
            cbDISenabled.TabIndex = 0;
            cbDISenabled.Text = "DIS enabled";
            cbDISenabled.TextAlign = ContentAlignment.MiddleRight;
            cbDISenabled.UseVisualStyleBackColor = true;
            cbDISenabled.CheckedChanged += cbDISenabled_CheckedChanged;
            // 
            // tbSettings
            // 
            tbSettings.BackColor = SystemColors.Control;
            tbSettings.Controls.Add(gbLicense);
            tbSettings.Controls.Add(groupBox1);
            tbSettings.Controls.Add(gbGain);
            tbSettings.Controls.Add(cbLoglevel);
            tbSettings.Controls.Add(lLogLevel);
            tbSettings.Location = new Point(4, 24);
            tbSettings.Name = "tbSettings";
            tbSettings.Padding = new Padding(3);
            tbSettings.Size = new Size(590, 353);
            tbSettings.TabIndex = 4;
            tbSettings.Text = "Settings";
            // 
            // gbLicense
            // 
            gbLicense.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            gbLicense.Controls.Add(bInstallLicense);
            gbLicense.Location = new Point(9, 163);
            gbLicense.Name = "gbLicense";
            gbLicense.Size = new Size(575, 58);
            gbLicense.TabIndex = 12;
            gbLicense.TabStop = false;
            // 
            // bInstallLicense
            // 
            bInstallLicense.AutoSize = true;
            bInstallLicense.Location = new Point(11, 22);
            bInstallLicense.Name = "bInstallLicense";
            bInstallLicense.Size = new Size(99, 25);
            bInstallLicense.TabIndex = 0;
            bInstallLicense.Text = "Install license ...";
            bInstallLicense.UseVisualStyleBackColor = true;
            bInstallLicense.Click += bInstallLicense_Click;
            // 
            // groupBox1
            // 
            groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            groupBox1.Controls.Add(tbVOXthreshold);
            groupBox1.Controls.Add(tbVOXstopDelay);
            groupBox1.Controls.Add(lVOXthreshold);
            groupBox1.Controls.Add(lVOXstopDelay);
            groupBox1.Location = new Point(9, 227);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(575, 115);
            groupBox1.TabIndex = 11;
            groupBox1.TabStop = false;
            groupBox1.Visible = false;
            // 
            // tbVOXthreshold
            // 
            tbVOXthreshold.Location = new Point(132, 22);
            tbVOXthreshold.Name = "tbVOXthreshold";
            tbVOXthreshold.Size = new Size(221, 45);
            tbVOXthreshold.TabIndex = 5;
            tbVOXthreshold.Value = 1;
            tbVOXthreshold.ValueChanged += tbVOXthreshold_ValueChanged;
            // 
            // tbVOXstopDelay
            // 
            tbVOXstopDelay.Location = new Point(132, 68);
            tbVOXstopDelay.Maximum = 1000;
            tbVOXstopDelay.Name = "tbVOXstopDelay";
            tbVOXstopDelay.Size = new Size(221, 45);
            tbVOXstopDelay.TabIndex = 9;
            tbVOXstopDelay.Value = 500;
            tbVOXstopDelay.ValueChanged += tbVOXstopDelay_ValueChanged;
            // 
            // lVOXthreshold
            // 
            lVOXthreshold.AutoSize = true;
            lVOXthreshold.Location = new Point(9, 22);
            lVOXthreshold.Name = "lVOXthreshold";
            lVOXthreshold.Size = new Size(86, 15);
            lVOXthreshold.TabIndex = 7;
            lVOXthreshold.Text = "VOX threshold:";
            // 
            // lVOXstopDelay
            // 
            lVOXstopDelay.AutoSize = true;
            lVOXstopDelay.Location = new Point(9, 68);
            lVOXstopDelay.Name = "lVOXstopDelay";
            lVOXstopDelay.Size = new Size(90, 15);
            lVOXstopDelay.TabIndex = 8;
            lVOXstopDelay.Text = "VOX stop delay:";
            // 
            // gbGain
            // 
            gbGain.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            gbGain.Controls.Add(tbInputGain);
            gbGain.Controls.Add(bTest);
            gbGain.Controls.Add(tbOutputGain);
            gbGain.Controls.Add(lMicGain);
            gbGain.Controls.Add(label2);
            gbGain.Location = new Point(9, 38);
            gbGain.Name = "gbGain";
            gbGain.Size = new Size(575, 119);
            gbGain.TabIndex = 10;
            gbGain.TabStop = false;
            // 
            // tbInputGain
            // 
            tbInputGain.Location = new Point(132, 22);
            tbInputGain.Maximum = 1000;
            tbInputGain.Name = "tbInputGain";
            tbInputGain.Size = new Size(221, 45);
            tbInputGain.TabIndex = 5;
            tbInputGain.ValueChanged += tbInputGain_ValueChanged;
            // 
            // bTest
            // 
            bTest.Location = new Point(384, 56);
            bTest.Name = "bTest";
            bTest.Size = new Size(86, 27);
            bTest.TabIndex = 6;
            bTest.Text = "Test";
            bTest.UseVisualStyleBackColor = true;
            bTest.Click += bTest_Click;
            // 
            // tbOutputGain
            // 
            tbOutputGain.Location = new Point(132, 73);
            tbOutputGain.Maximum = 1000;
            tbOutputGain.Name = "tbOutputGain";
            tbOutputGain.Size = new Size(221, 45);
            tbOutputGain.TabIndex = 9;
            tbOutputGain.ValueChanged += tbOutputGain_ValueChanged;
            // 
            // lMicGain
            // 
            lMicGain.AutoSize = true;
            lMicGain.Location = new Point(9, 22);
            lMicGain.Name = "lMicGain";
            lMicGain.Size = new Size(56, 15);
            lMicGain.TabIndex = 7;
            lMicGain.Text = "Mic gain:";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(9, 68);
            label2.Name = "label2";
            label2.Size = new Size(74, 15);
            label2.TabIndex = 8;
            label2.Text = "Output gain:";
            // 
            // cbLoglevel
            // 
            cbLoglevel.DropDownStyle = ComboBoxStyle.DropDownList;
            cbLoglevel.FormattingEnabled = true;
            cbLoglevel.Location = new Point(109, 9);
            cbLoglevel.Name = "cbLoglevel";
            cbLoglevel.Size = new Size(121, 23);
            cbLoglevel.TabIndex = 1;
            cbLoglevel.SelectedIndexChanged += cbLoglevel_SelectedIndexChanged;
            // 
            // lLogLevel
            // 
            lLogLevel.AutoSize = true;
            lLogLevel.Location = new Point(6, 12);
            lLogLevel.Name = "lLogLevel";
            lLogLevel.Size = new Size(57, 15);
            lLogLevel.TabIndex = 0;
            lLogLevel.Text = "Log level:";
            // 
            // tbLog
            // 
            tbLog.BackColor = SystemColors.Control;
            tbLog.Controls.Add(lbLog);
            tbLog.Location = new Point(4, 24);
            tbLog.Name = "tbLog";
            tbLog.Padding = new Padding(3);
            tbLog.Size = new Size(590, 353);
            tbLog.TabIndex = 3;
            tbLog.Text = "Log";
            // 
            // lbLog
            // 
            lbLog.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            lbLog.BackColor = Color.Black;
            lbLog.Font = new Font("Segoe UI", 8F);
            lbLog.ForeColor = Color.White;
            lbLog.FormattingEnabled = true;
            lbLog.HorizontalScrollbar = true;
            lbLog.Location = new Point(9, 6);
            lbLog.Name = "lbLog";
            lbLog.Size = new Size(575, 342);
            lbLog.TabIndex = 0;
            // 
            // bpHelp
            // 
            bpHelp.Controls.Add(lVersionValue);
            bpHelp.Controls.Add(lVersionText);
            bpHelp.Controls.Add(llHelpLinkOffline);
            bpHelp.Controls.Add(llHelpLink);
            bpHelp.Location = new Point(4, 24);
            bpHelp.Name = "bpHelp";
            bpHelp.Padding = new Padding(3);
            bpHelp.Size = new Size(590, 353);
            bpHelp.TabIndex = 5;
            bpHelp.Text = "Help";
            bpHelp.UseVisualStyleBackColor = true;
            // 
            // lVersionValue
            // 
            lVersionValue.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            lVersionValue.AutoSize = true;
            lVersionValue.Location = new Point(63, 335);
            lVersionValue.Name = "lVersionValue";
            lVersionValue.Size = new Size(36, 15);
            lVersionValue.TabIndex = 3;
            lVersionValue.Text = "x.x.x.x";
            // 
            // lVersionText
            // 
            lVersionText.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            lVersionText.AutoSize = true;
            lVersionText.Location = new Point(9, 335);
            lVersionText.Name = "lVersionText";
            lVersionText.Size = new Size(48, 15);
            lVersionText.TabIndex = 2;
            lVersionText.Text = "Version:";
            // 
            // llHelpLinkOffline
            // 
            llHelpLinkOffline.AutoSize = true;
            llHelpLinkOffline.Location = new Point(9, 38);
            llHelpLinkOffline.Name = "llHelpLinkOffline";
            llHelpLinkOffline.Size = new Size(337, 15);
            llHelpLinkOffline.TabIndex = 1;
            llHelpLinkOffline.TabStop = true;
            llHelpLinkOffline.Text = "Click here to open the latest OFFLINE manual in a web browser";
            llHelpLinkOffline.LinkClicked += llHelpLinkOffline_LinkClicked;
            // 
            // llHelpLink
            // 
            llHelpLink.AutoSize = true;
            llHelpLink.Location = new Point(9, 12);
            llHelpLink.Name = "llHelpLink";
            llHelpLink.Size = new Size(334, 15);
            llHelpLink.TabIndex = 0;
            llHelpLink.TabStop = true;
            llHelpLink.Text = "Click here to open the latest ONLINE manual in a web browser";
            llHelpLink.LinkClicked += llHelpLink_LinkClicked;
            // 
            // bDisconnect
            // 
            bDisconnect.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            bDisconnect.AutoSize = true;
            bDisconnect.BackColor = Color.FromArgb(255, 128, 128);
            bDisconnect.Enabled = false;
            bDisconnect.Location = new Point(504, 410);
            bDisconnect.Name = "bDisconnect";
            bDisconnect.Size = new Size(89, 30);
            bDisconnect.TabIndex = 8;
            bDisconnect.Text = "Disconnected";
            bDisconnect.UseVisualStyleBackColor = false;
            bDisconnect.Click += Disconnect_Click;
            // 
            // bConnect
            // 
            bConnect.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            bConnect.AutoSize = true;
            bConnect.BackColor = Color.FromArgb(192, 255, 192);
            bConnect.Location = new Point(9, 415);
            bConnect.Name = "bConnect";
            bConnect.Size = new Size(89, 25);
            bConnect.TabIndex = 7;
            bConnect.Text = "Connect";
            bConnect.UseVisualStyleBackColor = false;
            bConnect.Click += bConnect_Click;
            // 
            // lDCSconnection
            // 
            lDCSconnection.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            lDCSconnection.AutoSize = true;
            lDCSconnection.Location = new Point(225, 418);
            lDCSconnection.Name = "lDCSconnection";
            lDCSconnection.Size = new Size(32, 15);
            lDCSconnection.TabIndex = 16;
            lDCSconnection.Text = "DCS:";
            // 
            // lDCSconnectionStatusValue
            // 
            lDCSconnectionStatusValue.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            lDCSconnectionStatusValue.AutoSize = true;
            lDCSconnectionStatusValue.ForeColor = Color.Red;
            lDCSconnectionStatusValue.Location = new Point(263, 418);
            lDCSconnectionStatusValue.Name = "lDCSconnectionStatusValue";
            lDCSconnectionStatusValue.Size = new Size(79, 15);
            lDCSconnectionStatusValue.TabIndex = 17;
            lDCSconnectionStatusValue.Text = "Disconnected";
            // 
            // Main
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(604, 468);
            Controls.Add(lDCSconnectionStatusValue);
            Controls.Add(lDCSconnection);
            Controls.Add(tcGeneral);
            Controls.Add(bConnect);
            Controls.Add(bDisconnect);
            Controls.Add(pbFooter);
            Controls.Add(pbHeader);
            Icon = (Icon)resources.GetObject("$this.Icon");
            MinimumSize = new Size(620, 507);
            Name = "Main";
            Text = "A.R.E.S DCS Radio";
            SizeChanged += Main_SizeChanged;
            Move += Main_Move;
            ((System.ComponentModel.ISupportInitialize)pbHeader).EndInit();
            ((System.ComponentModel.ISupportInitialize)pbFooter).EndInit();
            tcGeneral.ResumeLayout(false);
            tbGeneral.ResumeLayout(false);
            gbCommunicationServer.ResumeLayout(false);
            gbCommunicationServer.PerformLayout();
            gpAudioSettings.ResumeLayout(false);
            gpAudioSettings.PerformLayout();
            tpRadios.ResumeLayout(false);
            tpRadios.PerformLayout();
            tpDIS.ResumeLayout(false);
            tpDIS.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)nudRadioNumber).EndInit();
            ((System.ComponentModel.ISupportInitialize)nudExerciseID).EndInit();
            ((System.ComponentModel.ISupportInitialize)nudEntityID).EndInit();
            ((System.ComponentModel.ISupportInitialize)nudApplicationID).EndInit();
            ((System.ComponentModel.ISupportInitialize)nudSiteID).EndInit();
            tbSettings.ResumeLayout(false);
            tbSettings.PerformLayout();
            gbLicense.ResumeLayout(false);
            gbLicense.PerformLayout();
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)tbVOXthreshold).EndInit();
            ((System.ComponentModel.ISupportInitialize)tbVOXstopDelay).EndInit();
            gbGain.ResumeLayout(false);
            gbGain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)tbInputGain).EndInit();
            ((System.ComponentModel.ISupportInitialize)tbOutputGain).EndInit();
            tbLog.ResumeLayout(false);
            bpHelp.ResumeLayout(false);
            bpHelp.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private PictureBox pbHeader;
        private PictureBox pbFooter;
        private Button bAddRadio;
        private Button bDeleteRadio;
        private TabControl tcGeneral;
        private TabPage tbGeneral;
        private GroupBox gbCommunicationServer;
        private Button bRemoveServer;
        private Button bAddServer;
        private TextBox tbIPAddress;
        private Button bDisconnect;
        private Button bConnect;
        private ComboBox cbCommunicationServer;
        private Label lServer;
        private TextBox tbPort;
        private Label lServerPort;
        private Label lServerIP;
        private GroupBox gpAudioSettings;
        private ComboBox cbSpeaker;
        private ComboBox cbMicrophone;
        private Label lSpeaker;
        private Label lMicrophone;
        private TabPage tpRadios;
        private FlowLayoutPanel flpRadios;
        private Label label1;
        private ComboBox cbProfile;
        private Button bRemoveProfile;
        private Button bAddProfile;
        private TabPage tpDIS;
        private CheckBox cbDISenabled;
        private Label lApplication;
        private Label lSite;
        private NumericUpDown nudExerciseID;
        private NumericUpDown nudEntityID;
        private NumericUpDown nudApplicationID;
        private NumericUpDown nudSiteID;
        private Label lExercise;
        private Label lEntity;
        private NumericUpDown nudRadioNumber;
        private Label lRadioNumber;
        private Label lCountry;
        private ComboBox cbDIScountry;
        private TabPage tbLog;
        private ListBox lbLog;
        private TabPage tbSettings;
        private ComboBox cbLoglevel;
        private Label lLogLevel;
        private Label lDCSconnection;
        private Label lDCSconnectionStatusValue;
        private TabPage bpHelp;
        private LinkLabel llHelpLink;
        private LinkLabel llHelpLinkOffline;
        private GroupBox groupBox1;
        private TrackBar tbVOXthreshold;
        private TrackBar tbVOXstopDelay;
        private Label lVOXthreshold;
        private Label lVOXstopDelay;
        private GroupBox gbGain;
        private TrackBar tbInputGain;
        private Button bTest;
        private TrackBar tbOutputGain;
        private Label lMicGain;
        private Label label2;
        private GroupBox gbLicense;
        private Button bInstallLicense;
        private Label lVersionValue;
        private Label lVersionText;
        private Label lLicenseDoesNotIncludeDIS;
    }
}
