namespace Galvinia.TraceNetCloud.Configurator.Controls;

partial class UserNamePasswordControl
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
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserNamePasswordControl));
        txtNewUserName = new TextBox();
        txtDbPassword = new TextBox();
        label3 = new Label();
        label4 = new Label();
        chkShowPassword = new CheckBox();
        SuspendLayout();
        // 
        // txtNewUserName
        // 
        txtNewUserName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        txtNewUserName.Location = new Point(64, 2);
        txtNewUserName.Margin = new Padding(2);
        txtNewUserName.Name = "txtNewUserName";
        txtNewUserName.Size = new Size(416, 23);
        txtNewUserName.TabIndex = 100;
        txtNewUserName.KeyPress += txtNewUserName_KeyPress;
        // 
        // txtDbPassword
        // 
        txtDbPassword.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        txtDbPassword.Location = new Point(64, 22);
        txtDbPassword.Margin = new Padding(2);
        txtDbPassword.Name = "txtDbPassword";
        txtDbPassword.PasswordChar = '*';
        txtDbPassword.Size = new Size(383, 23);
        txtDbPassword.TabIndex = 101;
        txtDbPassword.KeyPress += txtDbPassword_KeyPress;
        // 
        // label3
        // 
        label3.AutoEllipsis = true;
        label3.Location = new Point(2, 2);
        label3.Margin = new Padding(2, 0, 2, 0);
        label3.Name = "label3";
        label3.Size = new Size(58, 18);
        label3.TabIndex = 0;
        label3.Text = "User ID";
        label3.TextAlign = ContentAlignment.MiddleRight;
        // 
        // label4
        // 
        label4.AutoEllipsis = true;
        label4.Location = new Point(2, 22);
        label4.Margin = new Padding(2, 0, 2, 0);
        label4.Name = "label4";
        label4.Size = new Size(58, 21);
        label4.TabIndex = 0;
        label4.Text = "Password";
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
        chkShowPassword.Location = new Point(449, 25);
        chkShowPassword.Margin = new Padding(0);
        chkShowPassword.Name = "chkShowPassword";
        chkShowPassword.Size = new Size(31, 18);
        chkShowPassword.TabIndex = 102;
        chkShowPassword.TextImageRelation = TextImageRelation.ImageAboveText;
        chkShowPassword.UseVisualStyleBackColor = false;
        chkShowPassword.CheckedChanged += checkBox1_CheckedChanged;
        // 
        // UserNamePasswordControl
        // 
        AutoScaleDimensions = new SizeF(96F, 96F);
        AutoScaleMode = AutoScaleMode.Dpi;
        Controls.Add(chkShowPassword);
        Controls.Add(txtNewUserName);
        Controls.Add(txtDbPassword);
        Controls.Add(label3);
        Controls.Add(label4);
        Margin = new Padding(2);
        Name = "UserNamePasswordControl";
        Size = new Size(480, 46);
        ResumeLayout(false);
        PerformLayout();
    }

    #endregion

    private TextBox txtNewUserName;
    private TextBox txtDbPassword;
    private Label label3;
    private Label label4;
    private CheckBox chkShowPassword;
}
