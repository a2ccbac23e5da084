using Galvinia.TraceNetCloud.Configurator.Controls;

namespace Galvinia.TraceNetCloud.Configurator
{
    partial class FrmMain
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
            tabControl1 = new System.Windows.Forms.TabControl();
            tabDatabase = new System.Windows.Forms.TabPage();
            databaseInputControl = new DatabaseInputControl();
            tabMessaging = new System.Windows.Forms.TabPage();
            messagingInputControl = new MessagingInputControl();
            tabWeb = new System.Windows.Forms.TabPage();
            genesisServerSettingsControl = new GenesisServerSettingsControl();
            tabFileLocations = new System.Windows.Forms.TabPage();
            flcFirmware = new FileLocationControl();
            flcIso = new FileLocationControl();
            flcHealthMonitorStats = new FileLocationControl();
            btnSave = new System.Windows.Forms.Button();
            btnClose = new System.Windows.Forms.Button();
            tabControl1.SuspendLayout();
            tabDatabase.SuspendLayout();
            tabMessaging.SuspendLayout();
            tabWeb.SuspendLayout();
            tabFileLocations.SuspendLayout();
            SuspendLayout();
            // 
            // tabControl1
            // 
            tabControl1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            tabControl1.Controls.Add(tabDatabase);
            tabControl1.Controls.Add(tabMessaging);
            tabControl1.Controls.Add(tabWeb);
            tabControl1.Controls.Add(tabFileLocations);
            tabControl1.Location = new System.Drawing.Point(12, 12);
            tabControl1.Name = "tabControl1";
            tabControl1.SelectedIndex = 0;
            tabControl1.Size = new System.Drawing.Size(620, 400);
            tabControl1.TabIndex = 0;
            // 
            // tabDatabase
            // 
            tabDatabase.Controls.Add(databaseInputControl);
            tabDatabase.Location = new System.Drawing.Point(4, 29);
            tabDatabase.Name = "tabDatabase";
            tabDatabase.Padding = new System.Windows.Forms.Padding(3);
            tabDatabase.Size = new System.Drawing.Size(612, 367);
            tabDatabase.TabIndex = 0;
            tabDatabase.Text = "Database";
            tabDatabase.UseVisualStyleBackColor = true;
            // 
            // databaseInputControl
            // 
            databaseInputControl.Dock = System.Windows.Forms.DockStyle.Fill;
            databaseInputControl.Name = "databaseInputControl";
            databaseInputControl.TabIndex = 0;
            // 
            // tabMessaging
            // 
            tabMessaging.Controls.Add(messagingInputControl);
            tabMessaging.Location = new System.Drawing.Point(4, 29);
            tabMessaging.Name = "tabMessaging";
            tabMessaging.Padding = new System.Windows.Forms.Padding(3);
            tabMessaging.Size = new System.Drawing.Size(612, 367);
            tabMessaging.TabIndex = 1;
            tabMessaging.Text = "Message Broker";
            tabMessaging.UseVisualStyleBackColor = true;
            // 
            // messagingInputControl
            // 
            messagingInputControl.Dock = System.Windows.Forms.DockStyle.Fill;
            messagingInputControl.Name = "messagingInputControl";
            messagingInputControl.TabIndex = 0;
            // 
            // tabWeb
            // 
            tabWeb.Controls.Add(genesisServerSettingsControl);
            tabWeb.Location = new System.Drawing.Point(4, 29);
            tabWeb.Name = "tabWeb";
            tabWeb.Padding = new System.Windows.Forms.Padding(3);
            tabWeb.Size = new System.Drawing.Size(612, 367);
            tabWeb.TabIndex = 2;
            tabWeb.Text = "Web";
            tabWeb.UseVisualStyleBackColor = true;
            // 
            // genesisServerSettingsControl
            // 
            genesisServerSettingsControl.Dock = System.Windows.Forms.DockStyle.Fill;
            genesisServerSettingsControl.Name = "genesisServerSettingsControl";
            genesisServerSettingsControl.TabIndex = 0;
            // 
            // tabFileLocations
            // 
            tabFileLocations.Controls.Add(flcFirmware);
            tabFileLocations.Controls.Add(flcIso);
            tabFileLocations.Controls.Add(flcHealthMonitorStats);
            tabFileLocations.Location = new System.Drawing.Point(4, 29);
            tabFileLocations.Name = "tabFileLocations";
            tabFileLocations.Padding = new System.Windows.Forms.Padding(3);
            tabFileLocations.Size = new System.Drawing.Size(612, 367);
            tabFileLocations.TabIndex = 3;
            tabFileLocations.Text = "File Locations";
            tabFileLocations.UseVisualStyleBackColor = true;
            // 
            // flcFirmware
            // 
            flcFirmware.FileType = "Firmware files";
            flcFirmware.Location = new System.Drawing.Point(16, 16);
            flcFirmware.Name = "flcFirmware";
            flcFirmware.Size = new System.Drawing.Size(560, 50);
            flcFirmware.TabIndex = 0;
            // 
            // flcIso
            // 
            flcIso.FileType = "ISO files";
            flcIso.Location = new System.Drawing.Point(16, 76);
            flcIso.Name = "flcIso";
            flcIso.Size = new System.Drawing.Size(560, 50);
            flcIso.TabIndex = 1;
            // 
            // flcHealthMonitorStats
            // 
            flcHealthMonitorStats.FileType = "Health monitor statistics";
            flcHealthMonitorStats.Location = new System.Drawing.Point(16, 136);
            flcHealthMonitorStats.Name = "flcHealthMonitorStats";
            flcHealthMonitorStats.Size = new System.Drawing.Size(560, 50);
            flcHealthMonitorStats.TabIndex = 2;
            // 
            // btnSave
            // 
            btnSave.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            btnSave.Location = new System.Drawing.Point(432, 422);
            btnSave.Name = "btnSave";
            btnSave.Size = new System.Drawing.Size(94, 32);
            btnSave.TabIndex = 1;
            btnSave.Text = "Save";
            btnSave.UseVisualStyleBackColor = true;
            btnSave.Click += btnSave_Click;
            // 
            // btnClose
            // 
            btnClose.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            btnClose.Location = new System.Drawing.Point(538, 422);
            btnClose.Name = "btnClose";
            btnClose.Size = new System.Drawing.Size(94, 32);
            btnClose.TabIndex = 2;
            btnClose.Text = "Close";
            btnClose.UseVisualStyleBackColor = true;
            btnClose.Click += btnClose_Click;
            // 
            // FrmMain
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(644, 466);
            Controls.Add(tabControl1);
            Controls.Add(btnSave);
            Controls.Add(btnClose);
            Name = "FrmMain";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "Genesis Server Configurator";
            tabControl1.ResumeLayout(false);
            tabDatabase.ResumeLayout(false);
            tabMessaging.ResumeLayout(false);
            tabWeb.ResumeLayout(false);
            tabFileLocations.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabDatabase;
        private DatabaseInputControl databaseInputControl;
        private System.Windows.Forms.TabPage tabMessaging;
        private MessagingInputControl messagingInputControl;
        private System.Windows.Forms.TabPage tabWeb;
        private GenesisServerSettingsControl genesisServerSettingsControl;
        private System.Windows.Forms.TabPage tabFileLocations;
        private FileLocationControl flcFirmware;
        private FileLocationControl flcIso;
        private FileLocationControl flcHealthMonitorStats;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnClose;
    }
}
