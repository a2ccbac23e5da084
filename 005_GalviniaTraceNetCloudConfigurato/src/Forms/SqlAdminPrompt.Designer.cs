using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using Galvinia.TraceNetCloud.Configurator.Controls;

namespace Galvinia.TraceNetCloud.Configurator.Forms;

public class SqlAdminPrompt : Form
{
    public SqlAdminPrompt()
    {
        InitializeComponent();

        userNamePasswordControl1.UserName = UserName;
        userNamePasswordControl1.Password = Password;
        DialogResult = DialogResult.Cancel;
        userNamePasswordControl1.PasswordVerification = false;
    }

    public static string UserName { get; private set; }

    public static string Password { get; private set; }

    public static bool ValidateCredentials(string server)
    {
        // Test credentials
        string sqlAdmin = UserName;
        string sqlPassword = Password;
        var builder = new SqlConnectionStringBuilder(
            $"Server={server};initial catalog=master;MultipleActiveResultSets=true;Encrypt=false;")
        {
            UserID = sqlAdmin ?? string.Empty,
            Password = sqlPassword ?? string.Empty,
            IntegratedSecurity = sqlAdmin?.Contains('\\') == true
        };
        string constr = builder.ConnectionString;
        try
        {
            using var conn = new SqlConnection(constr);
            conn.Open();
            return true;
        }
        catch (SqlException)
        {
            return false;
        }
    }

    private void btnOk_Click(object sender, EventArgs e)
    {
        UserName = userNamePasswordControl1.UserName;
        Password = userNamePasswordControl1.Password;
        DialogResult = DialogResult.OK;
        Close();
    }

    public static void SetCredentials(string userName, string password)
    {
        UserName = userName;
        Password = password;
    }

    /// <summary>
    ///     Clean up any resources being used.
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
    ///     Required method for Designer support - do not modify
    ///     the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources =
            new System.ComponentModel.ComponentResourceManager(typeof(SqlAdminPrompt));
        userNamePasswordControl1 = new UserNamePasswordControl();
        label1 = new Label();
        label2 = new Label();
        btnOk = new Button();
        btnCancel = new Button();
        SuspendLayout();
        // 
        // userNamePasswordControl1
        // 
        userNamePasswordControl1.Anchor = ((AnchorStyles.Top | AnchorStyles.Left)
                                           | AnchorStyles.Right);
        userNamePasswordControl1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        userNamePasswordControl1.Location = new Point(9, 47);
        userNamePasswordControl1.MaximumSize = new Size(600, 80);
        userNamePasswordControl1.MinimumSize = new Size(224, 50);
        userNamePasswordControl1.Name = "userNamePasswordControl1";
        userNamePasswordControl1.Password = "";
        userNamePasswordControl1.PasswordVerification = false;
        userNamePasswordControl1.Size = new Size(522, 58);
        userNamePasswordControl1.TabIndex = 0;
        userNamePasswordControl1.UserName = "";
        // 
        // label1
        // 
        label1.Anchor = (AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right;
        label1.AutoSize = true;
        label1.Font = new System.Drawing.Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point);
        label1.Location = new Point(12, 9);
        label1.Name = "label1";
        label1.Size = new Size(404, 21);
        label1.TabIndex = 0;
        label1.Text = "Enter SQL Admin credentials* to allow a database update";
        // 
        // label2
        // 
        label2.Anchor = ((AnchorStyles) ((AnchorStyles.Left | AnchorStyles.Bottom)));
        label2.AutoSize = true;
        label2.Location = new Point(9, 147);
        label2.Name = "label2";
        label2.Size = new Size(293, 15);
        label2.TabIndex = 0;
        label2.Text = "* These credentials will not be stored between sessions";
        // 
        // btnOk
        // 
        btnOk.Anchor = ((AnchorStyles) ((AnchorStyles.Top | AnchorStyles.Right)));
        btnOk.Location = new Point(375, 111);
        btnOk.Name = "btnOk";
        btnOk.Size = new Size(75, 38);
        btnOk.TabIndex = 0;
        btnOk.TabStop = false;
        btnOk.Text = "OK";
        btnOk.UseVisualStyleBackColor = true;
        btnOk.Click += btnOk_Click;
        // 
        // btnCancel
        // 
        btnCancel.Anchor = ((AnchorStyles) ((AnchorStyles.Top | AnchorStyles.Right)));
        btnCancel.Location = new Point(456, 111);
        btnCancel.Name = "btnCancel";
        btnCancel.Size = new Size(75, 38);
        btnCancel.TabIndex = 0;
        btnCancel.TabStop = false;
        btnCancel.Text = "Cancel";
        btnCancel.UseVisualStyleBackColor = true;
        // 
        // SqlAdminPrompt
        // 
        AcceptButton = btnOk;
        AutoScaleMode = AutoScaleMode.None;
        CancelButton = btnCancel;
        ClientSize = new Size(549, 176);
        Controls.Add(btnCancel);
        Controls.Add(btnOk);
        Controls.Add(label2);
        Controls.Add(label1);
        Controls.Add(userNamePasswordControl1);
        Icon = (Icon) resources.GetObject("$this.Icon");
        KeyPreview = true;
        Name = "SqlAdminPrompt";
        StartPosition = FormStartPosition.CenterParent;
        Text = "SqlAdminPrompt";
        ResumeLayout(false);
        PerformLayout();
    }

    private IContainer components;
    private UserNamePasswordControl userNamePasswordControl1;
    private Label label1;
    private Label label2;
    private Button btnOk;
    private Button btnCancel;
    #endregion
}
