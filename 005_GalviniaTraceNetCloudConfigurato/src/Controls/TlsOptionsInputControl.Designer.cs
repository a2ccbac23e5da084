namespace Galvinia.TraceNetCloud.Configurator.Controls;

partial class TlsOptionsInputControl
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

    #region Component Designer generated code

    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TlsOptionsInputControl));
        txtCertificatePassphrase = new TextBox();
        label4 = new Label();
        chkShowPassword = new CheckBox();
        tlsSwitch = new CheckBox();
        btnBrowse = new Button();
        txtCertificatePath = new TextBox();
        label3 = new Label();
        SuspendLayout();
        // 
        // txtCertificatePassphrase
        // 
        txtCertificatePassphrase.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        txtCertificatePassphrase.Location = new Point(88, 45);
        txtCertificatePassphrase.Margin = new Padding(2);
        txtCertificatePassphrase.Name = "txtCertificatePassphrase";
        txtCertificatePassphrase.PasswordChar = '*';
        txtCertificatePassphrase.Size = new Size(289, 23);
        txtCertificatePassphrase.TabIndex = 101;
        txtCertificatePassphrase.KeyPress += txtDbPassword_KeyPress;
        // 
        // label4
        // 
        label4.AutoEllipsis = true;
        label4.Location = new Point(5, 47);
        label4.Margin = new Padding(2, 0, 2, 0);
        label4.Name = "label4";
        label4.Size = new Size(82, 21);
        label4.TabIndex = 0;
        label4.Text = "Passphrase";
        label4.TextAlign = ContentAlignment.MiddleRight;
        // 
        // chkShowPassword
        // 
        chkShowPassword.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        chkShowPassword.Appearance = Appearance.Button;
        chkShowPassword.BackColor = Color.Transparent;
        chkShowPassword.Cursor = Cursors.Hand;
        chkShowPassword.FlatAppearance.BorderSize = 0;
        chkShowPassword.FlatStyle = FlatStyle.Flat;
        chkShowPassword.ForeColor = SystemColors.WindowFrame;
        chkShowPassword.Image = (Image)resources.GetObject("chkShowPassword.Image");
        chkShowPassword.Location = new Point(379, 48);
        chkShowPassword.Margin = new Padding(0);
        chkShowPassword.Name = "chkShowPassword";
        chkShowPassword.Size = new Size(31, 18);
        chkShowPassword.TabIndex = 102;
        chkShowPassword.TextImageRelation = TextImageRelation.ImageAboveText;
        chkShowPassword.UseVisualStyleBackColor = false;
        chkShowPassword.CheckedChanged += checkBox1_CheckedChanged;
        // 
        // tlsSwitch
        // 
        tlsSwitch.AutoSize = true;
        tlsSwitch.CheckAlign = ContentAlignment.MiddleRight;
        tlsSwitch.Location = new Point(37, 3);
        tlsSwitch.Name = "tlsSwitch";
        tlsSwitch.Size = new Size(66, 19);
        tlsSwitch.TabIndex = 104;
        tlsSwitch.Text = "Use TLS";
        tlsSwitch.UseVisualStyleBackColor = true;
        tlsSwitch.CheckedChanged += tlsSwitch_CheckedChanged;
        // 
        // btnBrowse
        // 
        btnBrowse.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        btnBrowse.BackColor = Color.Transparent;
        btnBrowse.FlatAppearance.BorderSize = 0;
        btnBrowse.FlatStyle = FlatStyle.System;
        btnBrowse.Font = new Font("Segoe UI", 8F);
        btnBrowse.Location = new Point(379, 22);
        btnBrowse.Name = "btnBrowse";
        btnBrowse.Size = new Size(31, 25);
        btnBrowse.TabIndex = 103;
        btnBrowse.Text = "...";
        btnBrowse.UseVisualStyleBackColor = false;
        btnBrowse.Click += btnBrowse_Click;
        // 
        // txtCertificatePath
        // 
        txtCertificatePath.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        txtCertificatePath.Location = new Point(88, 24);
        txtCertificatePath.Margin = new Padding(2);
        txtCertificatePath.Name = "txtCertificatePath";
        txtCertificatePath.ScrollBars = ScrollBars.Both;
        txtCertificatePath.Size = new Size(289, 23);
        txtCertificatePath.TabIndex = 100;
        txtCertificatePath.KeyPress += txtNewUserName_KeyPress;
        // 
        // label3
        // 
        label3.AutoEllipsis = true;
        label3.Location = new Point(16, 23);
        label3.Margin = new Padding(2, 0, 2, 0);
        label3.Name = "label3";
        label3.Size = new Size(71, 24);
        label3.TabIndex = 0;
        label3.Text = "Certificate";
        label3.TextAlign = ContentAlignment.MiddleRight;
        // 
        // TlsOptionsInputControl
        // 
        AutoScaleDimensions = new SizeF(96F, 96F);
        AutoScaleMode = AutoScaleMode.Dpi;
        Controls.Add(tlsSwitch);
        Controls.Add(btnBrowse);
        Controls.Add(chkShowPassword);
        Controls.Add(txtCertificatePath);
        Controls.Add(txtCertificatePassphrase);
        Controls.Add(label3);
        Controls.Add(label4);
        Margin = new Padding(2);
        MinimumSize = new Size(179, 67);
        Name = "TlsOptionsInputControl";
        Size = new Size(413, 72);
        ResumeLayout(false);
        PerformLayout();
    }

    #endregion

    private TextBox txtCertificatePassphrase;
    private Label label4;
    private CheckBox chkShowPassword;
    private CheckBox tlsSwitch;
    private Button btnBrowse;
    private TextBox txtCertificatePath;
    private Label label3;
}
