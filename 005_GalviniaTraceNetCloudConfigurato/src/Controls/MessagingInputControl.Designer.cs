namespace Galvinia.TraceNetCloud.Configurator.Controls
{
    partial class MessagingInputControl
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
            components = new System.ComponentModel.Container();
            label8 = new System.Windows.Forms.Label();
            label9 = new System.Windows.Forms.Label();
            txtHostName = new System.Windows.Forms.TextBox();
            txtPort = new System.Windows.Forms.TextBox();
            toolTip1 = new System.Windows.Forms.ToolTip(components);
            pwdControl = new UserNamePasswordControl();
            label1 = new System.Windows.Forms.Label();
            tlsOptionsInputControl1 = new TlsOptionsInputControl();
            tabControl1 = new System.Windows.Forms.TabControl();
            tabPage3 = new System.Windows.Forms.TabPage();
            tabPage2 = new System.Windows.Forms.TabPage();
            tabControl1.SuspendLayout();
            tabPage3.SuspendLayout();
            tabPage2.SuspendLayout();
            SuspendLayout();
            // 
            // label8
            // 
            label8.AutoSize = true;
            label8.Location = new System.Drawing.Point(71, 41);
            label8.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            label8.Name = "label8";
            label8.Size = new System.Drawing.Size(29, 15);
            label8.TabIndex = 0;
            label8.Text = "Port";
            label8.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label9
            // 
            label9.AutoSize = true;
            label9.Location = new System.Drawing.Point(46, 18);
            label9.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            label9.Name = "label9";
            label9.Size = new System.Drawing.Size(52, 15);
            label9.TabIndex = 0;
            label9.Text = "Server IP";
            label9.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtHostName
            // 
            txtHostName.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txtHostName.Location = new System.Drawing.Point(104, 15);
            txtHostName.Margin = new System.Windows.Forms.Padding(2);
            txtHostName.Name = "txtHostName";
            txtHostName.Size = new System.Drawing.Size(386, 23);
            txtHostName.TabIndex = 1;
            txtHostName.TextChanged += txtHostName_TextChanged;
            // 
            // txtPort
            // 
            txtPort.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txtPort.Location = new System.Drawing.Point(104, 39);
            txtPort.Margin = new System.Windows.Forms.Padding(2);
            txtPort.Name = "txtPort";
            txtPort.Size = new System.Drawing.Size(386, 23);
            txtPort.TabIndex = 2;
            txtPort.TextChanged += txtPort_TextChanged;
            // 
            // pwdControl
            // 
            pwdControl.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            pwdControl.Location = new System.Drawing.Point(40, 62);
            pwdControl.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            pwdControl.Name = "pwdControl";
            pwdControl.Password = "";
            pwdControl.PasswordVerification = true;
            pwdControl.Size = new System.Drawing.Size(450, 46);
            pwdControl.TabIndex = 3;
            toolTip1.SetToolTip(pwdControl, "*Changing password here requires change/update\n to both Gateway and Rabbit MQ configurations via USB");
            pwdControl.UserName = "";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new System.Drawing.Font("Segoe UI", 7F);
            label1.Location = new System.Drawing.Point(210, 210);
            label1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(264, 24);
            label1.TabIndex = 1;
            label1.Text = "*Changing password here also requires changes/updates\r\n to both Gateway and Rabbit MQTT configurations via USB";
            // 
            // tlsOptionsInputControl1
            // 
            tlsOptionsInputControl1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            tlsOptionsInputControl1.CertificatePath = "";
            tlsOptionsInputControl1.Location = new System.Drawing.Point(13, 14);
            tlsOptionsInputControl1.Margin = new System.Windows.Forms.Padding(2);
            tlsOptionsInputControl1.MinimumSize = new System.Drawing.Size(179, 67);
            tlsOptionsInputControl1.Name = "tlsOptionsInputControl1";
            tlsOptionsInputControl1.Passphrase = "";
            tlsOptionsInputControl1.Size = new System.Drawing.Size(477, 148);
            tlsOptionsInputControl1.TabIndex = 4;
            tlsOptionsInputControl1.UseTls = false;
            tlsOptionsInputControl1.TlsCheckedChanged += tlsOptionsInputControl1_TlsCheckedChanged;
            // 
            // tabControl1
            // 
            tabControl1.Controls.Add(tabPage3);
            tabControl1.Controls.Add(tabPage2);
            tabControl1.Dock = System.Windows.Forms.DockStyle.Top;
            tabControl1.Location = new System.Drawing.Point(0, 0);
            tabControl1.Name = "tabControl1";
            tabControl1.SelectedIndex = 0;
            tabControl1.Size = new System.Drawing.Size(500, 196);
            tabControl1.TabIndex = 6;
            // 
            // tabPage3
            // 
            tabPage3.Controls.Add(pwdControl);
            tabPage3.Controls.Add(txtPort);
            tabPage3.Controls.Add(txtHostName);
            tabPage3.Controls.Add(label8);
            tabPage3.Controls.Add(label9);
            tabPage3.Location = new System.Drawing.Point(4, 24);
            tabPage3.Name = "tabPage3";
            tabPage3.Size = new System.Drawing.Size(492, 168);
            tabPage3.TabIndex = 2;
            tabPage3.Text = "Connection";
            tabPage3.UseVisualStyleBackColor = true;
            // 
            // tabPage2
            // 
            tabPage2.Controls.Add(tlsOptionsInputControl1);
            tabPage2.Location = new System.Drawing.Point(4, 24);
            tabPage2.Name = "tabPage2";
            tabPage2.Padding = new System.Windows.Forms.Padding(3);
            tabPage2.Size = new System.Drawing.Size(492, 168);
            tabPage2.TabIndex = 1;
            tabPage2.Text = "Encryption";
            tabPage2.UseVisualStyleBackColor = true;
            // 
            // MessagingInputControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            Controls.Add(tabControl1);
            Controls.Add(label1);
            Margin = new System.Windows.Forms.Padding(2);
            Name = "MessagingInputControl";
            Size = new System.Drawing.Size(500, 250);
            tabControl1.ResumeLayout(false);
            tabPage3.ResumeLayout(false);
            tabPage3.PerformLayout();
            tabPage2.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label9;
        public bool autoPopulated = false;
        public FrmMain mainForm;
        private System.Windows.Forms.TextBox txtHostName;
        private System.Windows.Forms.TextBox txtPort;
        private UserNamePasswordControl pwdControl;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Label label1;
        private TlsOptionsInputControl tlsOptionsInputControl1;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.TabPage tabPage3;
    }
}
