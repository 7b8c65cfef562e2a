namespace ObleNia
{
    partial class Form1
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBoxBasisBtlVers = new System.Windows.Forms.GroupBox();
            this.rB_BasisVers1_1 = new System.Windows.Forms.RadioButton();
            this.rB_BasisVers1_0 = new System.Windows.Forms.RadioButton();
            this.chB_1Port = new System.Windows.Forms.CheckBox();
            this.txtScan = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.groupBoxConfigDuble = new System.Windows.Forms.GroupBox();
            this.numConfigOffset = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this.numConfigEnd = new System.Windows.Forms.NumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            this.numConfigBegin = new System.Windows.Forms.NumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.chB_DuplicateConfig = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtConfigQuellDatei = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.comboBoxSW_Vers = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txtImagesSource = new System.Windows.Forms.TextBox();
            this.lblHT40PictuerSource = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.chB_HMI_Pic32 = new System.Windows.Forms.CheckBox();
            this.chB_DeviceConfig = new System.Windows.Forms.CheckBox();
            this.chB_Basis_Pic18 = new System.Windows.Forms.CheckBox();
            this.chB_ExtFlash = new System.Windows.Forms.CheckBox();
            this.chB_USB_Host = new System.Windows.Forms.CheckBox();
            this.txtPic32_USB_Qwelldatei = new System.Windows.Forms.TextBox();
            this.btnRefresh = new System.Windows.Forms.Button();
            this.lblPic33Source = new System.Windows.Forms.Label();
            this.btnLoad = new System.Windows.Forms.Button();
            this.txtPic18Qwelldatei = new System.Windows.Forms.TextBox();
            this.lblPic18Source = new System.Windows.Forms.Label();
            this.txtPic32_HMI_Qwelldatei = new System.Windows.Forms.TextBox();
            this.lblPic32Source = new System.Windows.Forms.Label();
            this.comboBoxDeviceType = new System.Windows.Forms.ComboBox();
            this.radioButtonRS232 = new System.Windows.Forms.RadioButton();
            this.radioButtonUSB = new System.Windows.Forms.RadioButton();
            this.btnConnect = new System.Windows.Forms.Button();
            this.comboBoxPort = new System.Windows.Forms.ComboBox();
            this.toolStripProgressBar1 = new System.Windows.Forms.ToolStripProgressBar();
            this.toolStripStatusLabel2 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.txtDisplay = new System.Windows.Forms.TextBox();
            this.timerSelectScannTxtBox = new System.Windows.Forms.Timer(this.components);
            this.groupBox1.SuspendLayout();
            this.groupBoxBasisBtlVers.SuspendLayout();
            this.groupBoxConfigDuble.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numConfigOffset)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numConfigEnd)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numConfigBegin)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.Color.White;
            this.groupBox1.Controls.Add(this.groupBoxBasisBtlVers);
            this.groupBox1.Controls.Add(this.chB_1Port);
            this.groupBox1.Controls.Add(this.txtScan);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.groupBoxConfigDuble);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.txtConfigQuellDatei);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.comboBoxSW_Vers);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.txtImagesSource);
            this.groupBox1.Controls.Add(this.lblHT40PictuerSource);
            this.groupBox1.Controls.Add(this.groupBox2);
            this.groupBox1.Controls.Add(this.txtPic32_USB_Qwelldatei);
            this.groupBox1.Controls.Add(this.btnRefresh);
            this.groupBox1.Controls.Add(this.lblPic33Source);
            this.groupBox1.Controls.Add(this.btnLoad);
            this.groupBox1.Controls.Add(this.txtPic18Qwelldatei);
            this.groupBox1.Controls.Add(this.lblPic18Source);
            this.groupBox1.Controls.Add(this.txtPic32_HMI_Qwelldatei);
            this.groupBox1.Controls.Add(this.lblPic32Source);
            this.groupBox1.Controls.Add(this.comboBoxDeviceType);
            this.groupBox1.Controls.Add(this.radioButtonRS232);
            this.groupBox1.Controls.Add(this.radioButtonUSB);
            this.groupBox1.Controls.Add(this.btnConnect);
            this.groupBox1.Controls.Add(this.comboBoxPort);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox1.Size = new System.Drawing.Size(969, 253);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            // 
            // groupBoxBasisBtlVers
            // 
            this.groupBoxBasisBtlVers.Controls.Add(this.rB_BasisVers1_1);
            this.groupBoxBasisBtlVers.Controls.Add(this.rB_BasisVers1_0);
            this.groupBoxBasisBtlVers.Enabled = false;
            this.groupBoxBasisBtlVers.Location = new System.Drawing.Point(793, 184);
            this.groupBoxBasisBtlVers.Name = "groupBoxBasisBtlVers";
            this.groupBoxBasisBtlVers.Size = new System.Drawing.Size(163, 61);
            this.groupBoxBasisBtlVers.TabIndex = 54;
            this.groupBoxBasisBtlVers.TabStop = false;
            this.groupBoxBasisBtlVers.Text = "Btl Version";
            // 
            // rB_BasisVers1_1
            // 
            this.rB_BasisVers1_1.AutoSize = true;
            this.rB_BasisVers1_1.Checked = true;
            this.rB_BasisVers1_1.Location = new System.Drawing.Point(7, 37);
            this.rB_BasisVers1_1.Name = "rB_BasisVers1_1";
            this.rB_BasisVers1_1.Size = new System.Drawing.Size(115, 17);
            this.rB_BasisVers1_1.TabIndex = 1;
            this.rB_BasisVers1_1.TabStop = true;
            this.rB_BasisVers1_1.Text = "Basis_1.1 HMI_1.2";
            this.rB_BasisVers1_1.UseVisualStyleBackColor = true;
            // 
            // rB_BasisVers1_0
            // 
            this.rB_BasisVers1_0.AutoSize = true;
            this.rB_BasisVers1_0.Location = new System.Drawing.Point(7, 15);
            this.rB_BasisVers1_0.Name = "rB_BasisVers1_0";
            this.rB_BasisVers1_0.Size = new System.Drawing.Size(115, 17);
            this.rB_BasisVers1_0.TabIndex = 0;
            this.rB_BasisVers1_0.Text = "Basis_1.0 HMI_1.1";
            this.rB_BasisVers1_0.UseVisualStyleBackColor = true;
            this.rB_BasisVers1_0.CheckedChanged += new System.EventHandler(this.rB_BasisVers1_0_CheckedChanged);
            // 
            // chB_1Port
            // 
            this.chB_1Port.AutoSize = true;
            this.chB_1Port.Enabled = false;
            this.chB_1Port.Location = new System.Drawing.Point(12, 35);
            this.chB_1Port.Name = "chB_1Port";
            this.chB_1Port.Size = new System.Drawing.Size(151, 17);
            this.chB_1Port.TabIndex = 53;
            this.chB_1Port.Text = "Set COM-Port automatisch";
            this.chB_1Port.UseVisualStyleBackColor = true;
            // 
            // txtScan
            // 
            this.txtScan.Location = new System.Drawing.Point(831, 54);
            this.txtScan.Name = "txtScan";
            this.txtScan.Size = new System.Drawing.Size(125, 20);
            this.txtScan.TabIndex = 52;
            this.txtScan.Visible = false;
            this.txtScan.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtScan_KeyDown);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(704, 60);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(92, 13);
            this.label7.TabIndex = 51;
            this.label7.Text = "Fertigungsauftrag:";
            this.label7.Visible = false;
            // 
            // groupBoxConfigDuble
            // 
            this.groupBoxConfigDuble.Controls.Add(this.numConfigOffset);
            this.groupBoxConfigDuble.Controls.Add(this.label6);
            this.groupBoxConfigDuble.Controls.Add(this.numConfigEnd);
            this.groupBoxConfigDuble.Controls.Add(this.label5);
            this.groupBoxConfigDuble.Controls.Add(this.numConfigBegin);
            this.groupBoxConfigDuble.Controls.Add(this.label4);
            this.groupBoxConfigDuble.Controls.Add(this.chB_DuplicateConfig);
            this.groupBoxConfigDuble.Enabled = false;
            this.groupBoxConfigDuble.Location = new System.Drawing.Point(431, 184);
            this.groupBoxConfigDuble.Name = "groupBoxConfigDuble";
            this.groupBoxConfigDuble.Size = new System.Drawing.Size(356, 61);
            this.groupBoxConfigDuble.TabIndex = 50;
            this.groupBoxConfigDuble.TabStop = false;
            this.groupBoxConfigDuble.Text = "Config parameters";
            // 
            // numConfigOffset
            // 
            this.numConfigOffset.Hexadecimal = true;
            this.numConfigOffset.Location = new System.Drawing.Point(239, 37);
            this.numConfigOffset.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numConfigOffset.Name = "numConfigOffset";
            this.numConfigOffset.Size = new System.Drawing.Size(56, 20);
            this.numConfigOffset.TabIndex = 27;
            this.numConfigOffset.Value = new decimal(new int[] {
            256,
            0,
            0,
            0});
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(182, 40);
            this.label6.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(47, 13);
            this.label6.TabIndex = 26;
            this.label6.Text = "offset 0x";
            // 
            // numConfigEnd
            // 
            this.numConfigEnd.Hexadecimal = true;
            this.numConfigEnd.Location = new System.Drawing.Point(276, 11);
            this.numConfigEnd.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numConfigEnd.Name = "numConfigEnd";
            this.numConfigEnd.Size = new System.Drawing.Size(56, 20);
            this.numConfigEnd.TabIndex = 25;
            this.numConfigEnd.Value = new decimal(new int[] {
            255,
            0,
            0,
            0});
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(241, 13);
            this.label5.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(30, 13);
            this.label5.TabIndex = 24;
            this.label5.Text = "to 0x";
            // 
            // numConfigBegin
            // 
            this.numConfigBegin.Hexadecimal = true;
            this.numConfigBegin.Location = new System.Drawing.Point(167, 11);
            this.numConfigBegin.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numConfigBegin.Name = "numConfigBegin";
            this.numConfigBegin.Size = new System.Drawing.Size(56, 20);
            this.numConfigBegin.TabIndex = 23;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(121, 13);
            this.label4.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(41, 13);
            this.label4.TabIndex = 22;
            this.label4.Text = "from 0x";
            // 
            // chB_DuplicateConfig
            // 
            this.chB_DuplicateConfig.AutoSize = true;
            this.chB_DuplicateConfig.Checked = true;
            this.chB_DuplicateConfig.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chB_DuplicateConfig.Location = new System.Drawing.Point(7, 23);
            this.chB_DuplicateConfig.Name = "chB_DuplicateConfig";
            this.chB_DuplicateConfig.Size = new System.Drawing.Size(104, 17);
            this.chB_DuplicateConfig.TabIndex = 0;
            this.chB_DuplicateConfig.Text = "Duplicate Config";
            this.chB_DuplicateConfig.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 111);
            this.label3.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(67, 13);
            this.label3.TabIndex = 49;
            this.label3.Text = "Configdaten:";
            // 
            // txtConfigQuellDatei
            // 
            this.txtConfigQuellDatei.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtConfigQuellDatei.Location = new System.Drawing.Point(97, 109);
            this.txtConfigQuellDatei.Margin = new System.Windows.Forms.Padding(2);
            this.txtConfigQuellDatei.Name = "txtConfigQuellDatei";
            this.txtConfigQuellDatei.ReadOnly = true;
            this.txtConfigQuellDatei.Size = new System.Drawing.Size(859, 20);
            this.txtConfigQuellDatei.TabIndex = 48;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(628, 20);
            this.label2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(120, 13);
            this.label2.TabIndex = 47;
            this.label2.Text = "SW-Version auswählen:";
            // 
            // comboBoxSW_Vers
            // 
            this.comboBoxSW_Vers.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxSW_Vers.Enabled = false;
            this.comboBoxSW_Vers.FormattingEnabled = true;
            this.comboBoxSW_Vers.Location = new System.Drawing.Point(761, 16);
            this.comboBoxSW_Vers.Margin = new System.Windows.Forms.Padding(2);
            this.comboBoxSW_Vers.Name = "comboBoxSW_Vers";
            this.comboBoxSW_Vers.Size = new System.Drawing.Size(195, 21);
            this.comboBoxSW_Vers.TabIndex = 46;
            this.comboBoxSW_Vers.SelectedIndexChanged += new System.EventHandler(this.comboBoxSW_Vers_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(358, 20);
            this.label1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(90, 13);
            this.label1.TabIndex = 45;
            this.label1.Text = "Gerät auswählen:";
            // 
            // txtImagesSource
            // 
            this.txtImagesSource.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtImagesSource.Location = new System.Drawing.Point(97, 133);
            this.txtImagesSource.Margin = new System.Windows.Forms.Padding(2);
            this.txtImagesSource.Name = "txtImagesSource";
            this.txtImagesSource.ReadOnly = true;
            this.txtImagesSource.Size = new System.Drawing.Size(859, 20);
            this.txtImagesSource.TabIndex = 44;
            // 
            // lblHT40PictuerSource
            // 
            this.lblHT40PictuerSource.AutoSize = true;
            this.lblHT40PictuerSource.Location = new System.Drawing.Point(6, 135);
            this.lblHT40PictuerSource.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblHT40PictuerSource.Name = "lblHT40PictuerSource";
            this.lblHT40PictuerSource.Size = new System.Drawing.Size(44, 13);
            this.lblHT40PictuerSource.TabIndex = 43;
            this.lblHT40PictuerSource.Text = "Images:";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.chB_HMI_Pic32);
            this.groupBox2.Controls.Add(this.chB_DeviceConfig);
            this.groupBox2.Controls.Add(this.chB_Basis_Pic18);
            this.groupBox2.Controls.Add(this.chB_ExtFlash);
            this.groupBox2.Controls.Add(this.chB_USB_Host);
            this.groupBox2.Location = new System.Drawing.Point(11, 184);
            this.groupBox2.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox2.Size = new System.Drawing.Size(406, 61);
            this.groupBox2.TabIndex = 42;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Laden:";
            // 
            // chB_HMI_Pic32
            // 
            this.chB_HMI_Pic32.AutoSize = true;
            this.chB_HMI_Pic32.Checked = true;
            this.chB_HMI_Pic32.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chB_HMI_Pic32.Enabled = false;
            this.chB_HMI_Pic32.Location = new System.Drawing.Point(4, 15);
            this.chB_HMI_Pic32.Margin = new System.Windows.Forms.Padding(2);
            this.chB_HMI_Pic32.Name = "chB_HMI_Pic32";
            this.chB_HMI_Pic32.Size = new System.Drawing.Size(82, 17);
            this.chB_HMI_Pic32.TabIndex = 37;
            this.chB_HMI_Pic32.Text = "HMI (Pic32)";
            this.chB_HMI_Pic32.UseVisualStyleBackColor = true;
            // 
            // chB_DeviceConfig
            // 
            this.chB_DeviceConfig.AutoSize = true;
            this.chB_DeviceConfig.Enabled = false;
            this.chB_DeviceConfig.Location = new System.Drawing.Point(241, 41);
            this.chB_DeviceConfig.Margin = new System.Windows.Forms.Padding(2);
            this.chB_DeviceConfig.Name = "chB_DeviceConfig";
            this.chB_DeviceConfig.Size = new System.Drawing.Size(164, 17);
            this.chB_DeviceConfig.TabIndex = 41;
            this.chB_DeviceConfig.Text = "Ext. EEPROM (Konfiguration)";
            this.chB_DeviceConfig.UseVisualStyleBackColor = true;
            // 
            // chB_Basis_Pic18
            // 
            this.chB_Basis_Pic18.AutoSize = true;
            this.chB_Basis_Pic18.Enabled = false;
            this.chB_Basis_Pic18.Location = new System.Drawing.Point(4, 41);
            this.chB_Basis_Pic18.Margin = new System.Windows.Forms.Padding(2);
            this.chB_Basis_Pic18.Name = "chB_Basis_Pic18";
            this.chB_Basis_Pic18.Size = new System.Drawing.Size(87, 17);
            this.chB_Basis_Pic18.TabIndex = 38;
            this.chB_Basis_Pic18.Text = "Basis (Pic18)";
            this.chB_Basis_Pic18.UseVisualStyleBackColor = true;
            // 
            // chB_ExtFlash
            // 
            this.chB_ExtFlash.AutoSize = true;
            this.chB_ExtFlash.Enabled = false;
            this.chB_ExtFlash.Location = new System.Drawing.Point(241, 15);
            this.chB_ExtFlash.Margin = new System.Windows.Forms.Padding(2);
            this.chB_ExtFlash.Name = "chB_ExtFlash";
            this.chB_ExtFlash.Size = new System.Drawing.Size(115, 17);
            this.chB_ExtFlash.TabIndex = 40;
            this.chB_ExtFlash.Text = "Ext. Flash (Images)";
            this.chB_ExtFlash.UseVisualStyleBackColor = true;
            // 
            // chB_USB_Host
            // 
            this.chB_USB_Host.AutoSize = true;
            this.chB_USB_Host.Enabled = false;
            this.chB_USB_Host.Location = new System.Drawing.Point(111, 28);
            this.chB_USB_Host.Margin = new System.Windows.Forms.Padding(2);
            this.chB_USB_Host.Name = "chB_USB_Host";
            this.chB_USB_Host.Size = new System.Drawing.Size(112, 17);
            this.chB_USB_Host.TabIndex = 39;
            this.chB_USB_Host.Text = "USB_Host (Pic32)";
            this.chB_USB_Host.UseVisualStyleBackColor = true;
            // 
            // txtPic32_USB_Qwelldatei
            // 
            this.txtPic32_USB_Qwelldatei.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtPic32_USB_Qwelldatei.Location = new System.Drawing.Point(97, 186);
            this.txtPic32_USB_Qwelldatei.Margin = new System.Windows.Forms.Padding(2);
            this.txtPic32_USB_Qwelldatei.Name = "txtPic32_USB_Qwelldatei";
            this.txtPic32_USB_Qwelldatei.ReadOnly = true;
            this.txtPic32_USB_Qwelldatei.Size = new System.Drawing.Size(859, 20);
            this.txtPic32_USB_Qwelldatei.TabIndex = 36;
            // 
            // btnRefresh
            // 
            this.btnRefresh.Location = new System.Drawing.Point(114, 10);
            this.btnRefresh.Margin = new System.Windows.Forms.Padding(2);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(17, 20);
            this.btnRefresh.TabIndex = 34;
            this.btnRefresh.Text = "R";
            this.btnRefresh.UseVisualStyleBackColor = true;
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // lblPic33Source
            // 
            this.lblPic33Source.AutoSize = true;
            this.lblPic33Source.Location = new System.Drawing.Point(6, 189);
            this.lblPic33Source.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblPic33Source.Name = "lblPic33Source";
            this.lblPic33Source.Size = new System.Drawing.Size(87, 13);
            this.lblPic33Source.TabIndex = 35;
            this.lblPic33Source.Text = "Pic32 USB-Host:";
            // 
            // btnLoad
            // 
            this.btnLoad.Enabled = false;
            this.btnLoad.Location = new System.Drawing.Point(247, 50);
            this.btnLoad.Margin = new System.Windows.Forms.Padding(2);
            this.btnLoad.Name = "btnLoad";
            this.btnLoad.Size = new System.Drawing.Size(92, 32);
            this.btnLoad.TabIndex = 31;
            this.btnLoad.Text = "Program Device";
            this.btnLoad.UseVisualStyleBackColor = true;
            this.btnLoad.Click += new System.EventHandler(this.btnLoad_Click);
            // 
            // txtPic18Qwelldatei
            // 
            this.txtPic18Qwelldatei.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtPic18Qwelldatei.Location = new System.Drawing.Point(97, 157);
            this.txtPic18Qwelldatei.Margin = new System.Windows.Forms.Padding(2);
            this.txtPic18Qwelldatei.Name = "txtPic18Qwelldatei";
            this.txtPic18Qwelldatei.ReadOnly = true;
            this.txtPic18Qwelldatei.Size = new System.Drawing.Size(859, 20);
            this.txtPic18Qwelldatei.TabIndex = 24;
            // 
            // lblPic18Source
            // 
            this.lblPic18Source.AutoSize = true;
            this.lblPic18Source.Location = new System.Drawing.Point(6, 159);
            this.lblPic18Source.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblPic18Source.Name = "lblPic18Source";
            this.lblPic18Source.Size = new System.Drawing.Size(35, 13);
            this.lblPic18Source.TabIndex = 23;
            this.lblPic18Source.Text = "Basis:";
            // 
            // txtPic32_HMI_Qwelldatei
            // 
            this.txtPic32_HMI_Qwelldatei.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtPic32_HMI_Qwelldatei.Location = new System.Drawing.Point(97, 86);
            this.txtPic32_HMI_Qwelldatei.Margin = new System.Windows.Forms.Padding(2);
            this.txtPic32_HMI_Qwelldatei.Name = "txtPic32_HMI_Qwelldatei";
            this.txtPic32_HMI_Qwelldatei.ReadOnly = true;
            this.txtPic32_HMI_Qwelldatei.Size = new System.Drawing.Size(859, 20);
            this.txtPic32_HMI_Qwelldatei.TabIndex = 22;
            // 
            // lblPic32Source
            // 
            this.lblPic32Source.AutoSize = true;
            this.lblPic32Source.Location = new System.Drawing.Point(6, 88);
            this.lblPic32Source.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblPic32Source.Name = "lblPic32Source";
            this.lblPic32Source.Size = new System.Drawing.Size(30, 13);
            this.lblPic32Source.TabIndex = 21;
            this.lblPic32Source.Text = "HMI:";
            // 
            // comboBoxDeviceType
            // 
            this.comboBoxDeviceType.Enabled = false;
            this.comboBoxDeviceType.FormattingEnabled = true;
            this.comboBoxDeviceType.Items.AddRange(new object[] {
            "MR_EXPERT",
            "SELVENIA"});
            this.comboBoxDeviceType.Location = new System.Drawing.Point(453, 16);
            this.comboBoxDeviceType.Margin = new System.Windows.Forms.Padding(2);
            this.comboBoxDeviceType.Name = "comboBoxDeviceType";
            this.comboBoxDeviceType.Size = new System.Drawing.Size(154, 21);
            this.comboBoxDeviceType.TabIndex = 17;
            this.comboBoxDeviceType.SelectedIndexChanged += new System.EventHandler(this.comboBoxDeviceType_SelectedIndexChanged);
            // 
            // radioButtonRS232
            // 
            this.radioButtonRS232.AutoSize = true;
            this.radioButtonRS232.Checked = true;
            this.radioButtonRS232.Location = new System.Drawing.Point(189, 28);
            this.radioButtonRS232.Margin = new System.Windows.Forms.Padding(2);
            this.radioButtonRS232.Name = "radioButtonRS232";
            this.radioButtonRS232.Size = new System.Drawing.Size(58, 17);
            this.radioButtonRS232.TabIndex = 12;
            this.radioButtonRS232.TabStop = true;
            this.radioButtonRS232.Text = "RS232";
            this.radioButtonRS232.UseVisualStyleBackColor = true;
            this.radioButtonRS232.Visible = false;
            // 
            // radioButtonUSB
            // 
            this.radioButtonUSB.AutoSize = true;
            this.radioButtonUSB.Location = new System.Drawing.Point(189, 10);
            this.radioButtonUSB.Margin = new System.Windows.Forms.Padding(2);
            this.radioButtonUSB.Name = "radioButtonUSB";
            this.radioButtonUSB.Size = new System.Drawing.Size(47, 17);
            this.radioButtonUSB.TabIndex = 11;
            this.radioButtonUSB.Text = "USB";
            this.radioButtonUSB.UseVisualStyleBackColor = true;
            this.radioButtonUSB.Visible = false;
            this.radioButtonUSB.CheckedChanged += new System.EventHandler(this.radioButtonUSB_CheckedChanged);
            // 
            // btnConnect
            // 
            this.btnConnect.Location = new System.Drawing.Point(247, 10);
            this.btnConnect.Margin = new System.Windows.Forms.Padding(2);
            this.btnConnect.Name = "btnConnect";
            this.btnConnect.Size = new System.Drawing.Size(92, 32);
            this.btnConnect.TabIndex = 1;
            this.btnConnect.Text = "Connect";
            this.btnConnect.UseVisualStyleBackColor = true;
            this.btnConnect.Click += new System.EventHandler(this.btnConnect_Click);
            // 
            // comboBoxPort
            // 
            this.comboBoxPort.FormattingEnabled = true;
            this.comboBoxPort.Location = new System.Drawing.Point(11, 10);
            this.comboBoxPort.Margin = new System.Windows.Forms.Padding(2);
            this.comboBoxPort.Name = "comboBoxPort";
            this.comboBoxPort.Size = new System.Drawing.Size(92, 21);
            this.comboBoxPort.TabIndex = 0;
            this.comboBoxPort.SelectedIndexChanged += new System.EventHandler(this.comboBoxPort_SelectedIndexChanged);
            // 
            // toolStripProgressBar1
            // 
            this.toolStripProgressBar1.Name = "toolStripProgressBar1";
            this.toolStripProgressBar1.Size = new System.Drawing.Size(375, 16);
            this.toolStripProgressBar1.Step = 1;
            this.toolStripProgressBar1.Click += new System.EventHandler(this.toolStripProgressBar1_Click);
            // 
            // toolStripStatusLabel2
            // 
            this.toolStripStatusLabel2.Name = "toolStripStatusLabel2";
            this.toolStripStatusLabel2.Size = new System.Drawing.Size(0, 17);
            this.toolStripStatusLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(0, 17);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel2,
            this.toolStripStatusLabel1,
            this.toolStripProgressBar1});
            this.statusStrip1.Location = new System.Drawing.Point(0, 594);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Padding = new System.Windows.Forms.Padding(1, 0, 10, 0);
            this.statusStrip1.Size = new System.Drawing.Size(969, 22);
            this.statusStrip1.TabIndex = 3;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // txtDisplay
            // 
            this.txtDisplay.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtDisplay.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtDisplay.Location = new System.Drawing.Point(0, 253);
            this.txtDisplay.Margin = new System.Windows.Forms.Padding(2);
            this.txtDisplay.Multiline = true;
            this.txtDisplay.Name = "txtDisplay";
            this.txtDisplay.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtDisplay.Size = new System.Drawing.Size(969, 363);
            this.txtDisplay.TabIndex = 2;
            // 
            // timerSelectScannTxtBox
            // 
            this.timerSelectScannTxtBox.Enabled = true;
            this.timerSelectScannTxtBox.Interval = 500;
            this.timerSelectScannTxtBox.Tick += new System.EventHandler(this.timerSelectScannTxtBox_Tick);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(969, 616);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.txtDisplay);
            this.Controls.Add(this.groupBox1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "Form1";
            this.Text = "CALVINEX-Updateserver to RC_13(HMI-5.11.700)";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.Shown += new System.EventHandler(this.Form1_Shown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Form1_KeyDown);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBoxBasisBtlVers.ResumeLayout(false);
            this.groupBoxBasisBtlVers.PerformLayout();
            this.groupBoxConfigDuble.ResumeLayout(false);
            this.groupBoxConfigDuble.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numConfigOffset)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numConfigEnd)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numConfigBegin)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ComboBox comboBoxPort;
        private System.Windows.Forms.RadioButton radioButtonRS232;
        private System.Windows.Forms.RadioButton radioButtonUSB;
        private System.Windows.Forms.Label lblPic32Source;
        private System.Windows.Forms.TextBox txtPic32_HMI_Qwelldatei;
        private System.Windows.Forms.TextBox txtPic18Qwelldatei;
        private System.Windows.Forms.Label lblPic18Source;
        private System.Windows.Forms.Button btnLoad;
        private System.Windows.Forms.ToolStripProgressBar toolStripProgressBar1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel2;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.TextBox txtDisplay;
        private System.Windows.Forms.Button btnRefresh;
        private System.Windows.Forms.TextBox txtPic32_USB_Qwelldatei;
        private System.Windows.Forms.Label lblPic33Source;
        private System.Windows.Forms.GroupBox groupBox2;
        public System.Windows.Forms.CheckBox chB_HMI_Pic32;
        public System.Windows.Forms.CheckBox chB_Basis_Pic18;
        public System.Windows.Forms.CheckBox chB_USB_Host;
        public System.Windows.Forms.CheckBox chB_ExtFlash;
        public System.Windows.Forms.CheckBox chB_DeviceConfig;
        private System.Windows.Forms.TextBox txtImagesSource;
        private System.Windows.Forms.Label lblHT40PictuerSource;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtConfigQuellDatei;
        private System.Windows.Forms.NumericUpDown numConfigBegin;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.CheckBox chB_DuplicateConfig;
        private System.Windows.Forms.NumericUpDown numConfigEnd;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.NumericUpDown numConfigOffset;
        private System.Windows.Forms.Label label6;
        public System.Windows.Forms.GroupBox groupBoxConfigDuble;
        private System.Windows.Forms.TextBox txtScan;
        private System.Windows.Forms.Label label7;
        public System.Windows.Forms.Button btnConnect;
        public System.Windows.Forms.ComboBox comboBoxDeviceType;
        public System.Windows.Forms.ComboBox comboBoxSW_Vers;
        private System.Windows.Forms.Timer timerSelectScannTxtBox;
        public System.Windows.Forms.CheckBox chB_1Port;
        private System.Windows.Forms.RadioButton rB_BasisVers1_1;
        private System.Windows.Forms.RadioButton rB_BasisVers1_0;
        public System.Windows.Forms.GroupBox groupBoxBasisBtlVers;
    }
}
