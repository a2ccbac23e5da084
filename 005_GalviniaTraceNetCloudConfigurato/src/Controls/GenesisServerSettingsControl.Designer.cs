namespace Galvinia.TraceNetCloud.Configurator.Controls
{
    partial class GenesisServerSettingsControl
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            label13 = new System.Windows.Forms.Label();
            txtRestUrl = new System.Windows.Forms.TextBox();
            label14 = new System.Windows.Forms.Label();
            txtAllowedOrigins = new System.Windows.Forms.TextBox();
            chkAlarmNote = new System.Windows.Forms.CheckBox();
            chkWebConsoleLogging = new System.Windows.Forms.CheckBox();
            SuspendLayout();
            // 
            // label13
            // 
            label13.AutoSize = true;
            label13.Location = new System.Drawing.Point(24, 20);
            label13.Name = "label13";
            label13.Size = new System.Drawing.Size(199, 20);
            label13.TabIndex = 0;
            label13.Text = "Genesis Server Web Location";
            label13.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtRestUrl
            // 
            txtRestUrl.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txtRestUrl.Location = new System.Drawing.Point(229, 17);
            txtRestUrl.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            txtRestUrl.Name = "txtRestUrl";
            txtRestUrl.Size = new System.Drawing.Size(309, 27);
            txtRestUrl.TabIndex = 0;
            txtRestUrl.TextChanged += txtRestUrl_TextChanged;
            // 
            // label14
            // 
            label14.AutoSize = true;
            label14.Location = new System.Drawing.Point(57, 55);
            label14.Name = "label14";
            label14.Size = new System.Drawing.Size(166, 20);
            label14.TabIndex = 0;
            label14.Text = "CORS - Allowed Origins";
            label14.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtAllowedOrigins
            // 
            txtAllowedOrigins.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txtAllowedOrigins.Location = new System.Drawing.Point(229, 52);
            txtAllowedOrigins.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            txtAllowedOrigins.Name = "txtAllowedOrigins";
            txtAllowedOrigins.Size = new System.Drawing.Size(309, 27);
            txtAllowedOrigins.TabIndex = 1;
            txtAllowedOrigins.TextChanged += txtAllowedOrigins_TextChanged;
            // 
            // chkAlarmNote
            // 
            chkAlarmNote.AutoSize = true;
            chkAlarmNote.Location = new System.Drawing.Point(229, 90);
            chkAlarmNote.Name = "chkAlarmNote";
            chkAlarmNote.Size = new System.Drawing.Size(309, 24);
            chkAlarmNote.TabIndex = 21;
            chkAlarmNote.Text = "Require Alarm Note when Acknowledging";
            chkAlarmNote.UseVisualStyleBackColor = true;
            chkAlarmNote.CheckedChanged += chkAlarmNote_CheckedChanged;
            // 
            // chkWebConsoleLogging
            // 
            chkWebConsoleLogging.AutoSize = true;
            chkWebConsoleLogging.Location = new System.Drawing.Point(229, 120);
            chkWebConsoleLogging.Name = "chkWebConsoleLogging";
            chkWebConsoleLogging.Size = new System.Drawing.Size(226, 24);
            chkWebConsoleLogging.TabIndex = 22;
            chkWebConsoleLogging.Text = "Enable Web Console Logging";
            chkWebConsoleLogging.UseVisualStyleBackColor = true;
            chkWebConsoleLogging.CheckedChanged += chkWebConsoleLogging_CheckedChanged;
            // 
            // GenesisServerSettingsControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            Controls.Add(chkWebConsoleLogging);
            Controls.Add(chkAlarmNote);
            Controls.Add(label14);
            Controls.Add(txtAllowedOrigins);
            Controls.Add(label13);
            Controls.Add(txtRestUrl);
            Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            Name = "GenesisServerSettingsControl";
            Size = new System.Drawing.Size(576, 159);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.TextBox txtRestUrl;
        private System.Windows.Forms.Label label14;
        public bool autoPopulated;
        private System.Windows.Forms.TextBox txtAllowedOrigins;
        public FrmMain mainForm;
        private System.Windows.Forms.CheckBox chkAlarmNote;
        private System.Windows.Forms.CheckBox chkWebConsoleLogging;
    }
}
