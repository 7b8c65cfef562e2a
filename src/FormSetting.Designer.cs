namespace ObleNia
{
    partial class FormSetting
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSetting));
            this.chB_HMI_Pic32 = new System.Windows.Forms.CheckBox();
            this.chB_Basis_Pic18 = new System.Windows.Forms.CheckBox();
            this.chB_ExtFlash = new System.Windows.Forms.CheckBox();
            this.chB_DeviceConfig = new System.Windows.Forms.CheckBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.chB_USB_Host = new System.Windows.Forms.CheckBox();
            this.chB_ReloadHMI = new System.Windows.Forms.CheckBox();
            this.chBEnableRedundancySetting = new System.Windows.Forms.CheckBox();
            this.chBStartWithScanner = new System.Windows.Forms.CheckBox();
            this.chB_1Port = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // chB_HMI_Pic32
            // 
            this.chB_HMI_Pic32.AutoSize = true;
            this.chB_HMI_Pic32.Checked = true;
            this.chB_HMI_Pic32.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chB_HMI_Pic32.Location = new System.Drawing.Point(6, 18);
            this.chB_HMI_Pic32.Margin = new System.Windows.Forms.Padding(2);
            this.chB_HMI_Pic32.Name = "chB_HMI_Pic32";
            this.chB_HMI_Pic32.Size = new System.Drawing.Size(82, 17);
            this.chB_HMI_Pic32.TabIndex = 1;
            this.chB_HMI_Pic32.Text = "HMI (Pic32)";
            this.chB_HMI_Pic32.UseVisualStyleBackColor = true;
            // 
            // chB_Basis_Pic18
            // 
            this.chB_Basis_Pic18.AutoSize = true;
            this.chB_Basis_Pic18.Checked = true;
            this.chB_Basis_Pic18.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chB_Basis_Pic18.Location = new System.Drawing.Point(6, 51);
            this.chB_Basis_Pic18.Margin = new System.Windows.Forms.Padding(2);
            this.chB_Basis_Pic18.Name = "chB_Basis_Pic18";
            this.chB_Basis_Pic18.Size = new System.Drawing.Size(87, 17);
            this.chB_Basis_Pic18.TabIndex = 2;
            this.chB_Basis_Pic18.Text = "Basis (Pic18)";
            this.chB_Basis_Pic18.UseVisualStyleBackColor = true;
            // 
            // chB_ExtFlash
            // 
            this.chB_ExtFlash.AutoSize = true;
            this.chB_ExtFlash.Checked = true;
            this.chB_ExtFlash.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chB_ExtFlash.Location = new System.Drawing.Point(161, 18);
            this.chB_ExtFlash.Margin = new System.Windows.Forms.Padding(2);
            this.chB_ExtFlash.Name = "chB_ExtFlash";
            this.chB_ExtFlash.Size = new System.Drawing.Size(104, 17);
            this.chB_ExtFlash.TabIndex = 3;
            this.chB_ExtFlash.Text = "Ext. Flash(Bilder)";
            this.chB_ExtFlash.UseVisualStyleBackColor = true;
            // 
            // chB_DeviceConfig
            // 
            this.chB_DeviceConfig.AutoSize = true;
            this.chB_DeviceConfig.Checked = true;
            this.chB_DeviceConfig.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chB_DeviceConfig.Location = new System.Drawing.Point(161, 51);
            this.chB_DeviceConfig.Margin = new System.Windows.Forms.Padding(2);
            this.chB_DeviceConfig.Name = "chB_DeviceConfig";
            this.chB_DeviceConfig.Size = new System.Drawing.Size(164, 17);
            this.chB_DeviceConfig.TabIndex = 4;
            this.chB_DeviceConfig.Text = "Ext. EEPROM (Konfiguration)";
            this.chB_DeviceConfig.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(144, 327);
            this.btnOk.Margin = new System.Windows.Forms.Padding(2);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(56, 34);
            this.btnOk.TabIndex = 7;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // chB_USB_Host
            // 
            this.chB_USB_Host.AutoSize = true;
            this.chB_USB_Host.Location = new System.Drawing.Point(6, 84);
            this.chB_USB_Host.Margin = new System.Windows.Forms.Padding(2);
            this.chB_USB_Host.Name = "chB_USB_Host";
            this.chB_USB_Host.Size = new System.Drawing.Size(109, 17);
            this.chB_USB_Host.TabIndex = 8;
            this.chB_USB_Host.Text = "USB Host (Pic32)";
            this.chB_USB_Host.UseVisualStyleBackColor = true;
            this.chB_USB_Host.Visible = false;
            // 
            // chB_ReloadHMI
            // 
            this.chB_ReloadHMI.AutoSize = true;
            this.chB_ReloadHMI.Checked = true;
            this.chB_ReloadHMI.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chB_ReloadHMI.Location = new System.Drawing.Point(9, 254);
            this.chB_ReloadHMI.Margin = new System.Windows.Forms.Padding(2);
            this.chB_ReloadHMI.Name = "chB_ReloadHMI";
            this.chB_ReloadHMI.Size = new System.Drawing.Size(227, 17);
            this.chB_ReloadHMI.TabIndex = 10;
            this.chB_ReloadHMI.Text = "Quelldateien bei der Verbindung neu laden";
            this.chB_ReloadHMI.UseVisualStyleBackColor = true;
            // 
            // chBEnableRedundancySetting
            // 
            this.chBEnableRedundancySetting.AutoSize = true;
            this.chBEnableRedundancySetting.Location = new System.Drawing.Point(9, 284);
            this.chBEnableRedundancySetting.Margin = new System.Windows.Forms.Padding(2);
            this.chBEnableRedundancySetting.Name = "chBEnableRedundancySetting";
            this.chBEnableRedundancySetting.Size = new System.Drawing.Size(159, 17);
            this.chBEnableRedundancySetting.TabIndex = 11;
            this.chBEnableRedundancySetting.Text = "Enable Redundancy Setting";
            this.chBEnableRedundancySetting.UseVisualStyleBackColor = true;
            // 
            // chBStartWithScanner
            // 
            this.chBStartWithScanner.AutoSize = true;
            this.chBStartWithScanner.Checked = true;
            this.chBStartWithScanner.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chBStartWithScanner.Location = new System.Drawing.Point(6, 25);
            this.chBStartWithScanner.Margin = new System.Windows.Forms.Padding(2);
            this.chBStartWithScanner.Name = "chBStartWithScanner";
            this.chBStartWithScanner.Size = new System.Drawing.Size(194, 17);
            this.chBStartWithScanner.TabIndex = 12;
            this.chBStartWithScanner.Text = "Start Prozess mit QR-Kode Scanner";
            this.chBStartWithScanner.UseVisualStyleBackColor = true;
            // 
            // chB_1Port
            // 
            this.chB_1Port.AutoSize = true;
            this.chB_1Port.Checked = true;
            this.chB_1Port.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chB_1Port.Location = new System.Drawing.Point(6, 57);
            this.chB_1Port.Name = "chB_1Port";
            this.chB_1Port.Size = new System.Drawing.Size(151, 17);
            this.chB_1Port.TabIndex = 54;
            this.chB_1Port.Text = "Set COM-Port automatisch";
            this.chB_1Port.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.chBStartWithScanner);
            this.groupBox1.Controls.Add(this.chB_1Port);
            this.groupBox1.Location = new System.Drawing.Point(9, 136);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(335, 100);
            this.groupBox1.TabIndex = 55;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Prozesseinstellungen";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.chB_HMI_Pic32);
            this.groupBox2.Controls.Add(this.chB_Basis_Pic18);
            this.groupBox2.Controls.Add(this.chB_ExtFlash);
            this.groupBox2.Controls.Add(this.chB_DeviceConfig);
            this.groupBox2.Controls.Add(this.chB_USB_Host);
            this.groupBox2.Location = new System.Drawing.Point(9, 12);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(335, 118);
            this.groupBox2.TabIndex = 56;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Gerätekomponente zum Laden";
            // 
            // FormSetting
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(357, 408);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.chBEnableRedundancySetting);
            this.Controls.Add(this.chB_ReloadHMI);
            this.Controls.Add(this.btnOk);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "FormSetting";
            this.Text = "Setting";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.CheckBox chB_HMI_Pic32;
        private System.Windows.Forms.CheckBox chB_Basis_Pic18;
        private System.Windows.Forms.CheckBox chB_ExtFlash;
        private System.Windows.Forms.CheckBox chB_DeviceConfig;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.CheckBox chB_USB_Host;
        private System.Windows.Forms.CheckBox chB_ReloadHMI;
        private System.Windows.Forms.CheckBox chBEnableRedundancySetting;
        private System.Windows.Forms.CheckBox chBStartWithScanner;
        private System.Windows.Forms.CheckBox chB_1Port;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
    }
}
