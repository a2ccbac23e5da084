/*
 * Collects a SQL Server instance, three database names and one set of credentials, and turns them
 * into the three encrypted connection strings of a JSON configuration item. ReadFromJson fills the
 * fields from the supplied item first and then overrides them with JSON stored in the registry,
 * while WriteToJson builds the strings back from whatever the controls hold. Validation builds
 * test strings through CustomConnection and passes them, encrypted, to ConnectionStringTester,
 * trying several logins and catalogs in turn. The field _server mirrors the combo text and is the
 * default server for every test string. autoPopulated is cleared by every edit handler, and those
 * handlers call mainForm.UpdateIcons, so mainForm must be assigned before the fields are filled or
 * edited.
 */
#nullable disable
using System.Data.Common;
using Newtonsoft.Json;
using Galvinia.TraceNetCloud.Configurator.Forms;
using Galvinia.TraceNetCloud.Configurator.Interfaces;
using Galvinia.TraceNetCloud.Configurator.Models;
using Galvinia.TraceNetCloud.Core.Configuration;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Core.Utilities;
using Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork;
using Item = Galvinia.TraceNetCloud.Configurator.Models.Item;

namespace Galvinia.TraceNetCloud.Configurator.Controls
{
  /// <summary>
  /// A database login is stored as registry key
  /// HKEY_LOCAL_MACHINE\SOFTWARE\GALVINIA\GENESISSERVER\configuration
  /// </summary>
  public class DatabaseInputControl : UserControl, IValidateInputs, IReadFromJsonItem, IWriteToJsonItem
  {
    /// <summary>
    /// Set true only at the very end of ReadFromJson; any edit to the server, primary or security
    /// database box sets it back to false.
    /// </summary>
    public bool autoPopulated;
    public FrmMain mainForm;

    /// <summary>
    /// A semicolon separates key=value pairs in a connection string, so it is blocked in the server
    /// combo, the primary and security database boxes, and the credential control.
    /// </summary>
    private readonly IEnumerable<char> _disallowedChars = new List<char>() { ';' };
    /// <summary>
    /// Server used by CustomConnection when no server is passed; kept in step with the combo text
    /// by SetServer and both combo handlers.
    /// </summary>
    private string _server;

    private System.ComponentModel.IContainer components;
    private Label label2;
    private Label label1;
    private TextBox txtPrimaryDatabase;
    private ComboBox cboSqlInstances;
    private GroupBox groupBox1;
    private GroupBox groupBox2;
    private TextBox txtIdentityDatabase;
    private Label label6;
    private UserNamePasswordControl pwdControl;
    private TextBox txtOpcDatabase;
    private Label lblOpcDatabase;

    public DatabaseInputControl()
    {
      InitializeComponent();

      // The combo is Sorted, so the instances appear alphabetically whatever the registry order.
      foreach (var serverName in GetLocalSqlInstanceNames())
      {
        cboSqlInstances.Items.Add(serverName);
      }

      pwdControl.SetDisallowedInput(_disallowedChars);
    }

    /// <summary>
    /// This is a non-encrypted connection string to a specified database
    /// </summary>
    private string DefaultConnection => $"Server={Server};" +
                                        $"initial catalog={PrimaryDatabaseName};" +
                                        $"User ID={UserName};" +
                                        $"Password={Password};" +
                                        $"Integrated Security={IntegratedSecurity};" +
                                        $"MultipleActiveResultSets=true;Encrypt=false;";

    /// <summary>
    /// This is a non-encrypted connection string to the Identity database
    /// </summary>
    private string TraceNetIdentityContextConnection => $"Server={Server};" +
                                                        $"initial catalog={IdentityDatabaseName};" +
                                                        $"User ID={UserName};" +
                                                        $"Password={Password};" +
                                                        $"Integrated Security={IntegratedSecurity};" +
                                                        $"MultipleActiveResultSets=true;Encrypt=false;";

    /// <summary>
    /// This is a non-encrypted connection string to the OPC data database
    /// </summary>
    private string OpcDataConnection => $"Server={Server};" +
                                        $"initial catalog={OpcDatabaseName};" +
                                        $"User ID={UserName};" +
                                        $"Password={Password};" +
                                        $"Integrated Security={IntegratedSecurity};" +
                                        $"MultipleActiveResultSets=true;Encrypt=false;";

    /// <summary>
    /// The normal instance is MSSQLSERVER which is replaced with "."
    /// </summary>
    private IEnumerable<string> GetLocalSqlInstanceNames()
    {
      // Each value name under this key is one local instance name; if the key is absent,
      // OpenSubKey returns null and the list is empty.
      var hkSql = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server\Instance Names\SQL");
      if (hkSql is null) yield break;

      foreach (var sqlInstance in hkSql.GetValueNames())
      {
        // For example, "SQLEXPRESS" becomes ".\SQLEXPRESS", and the default instance becomes ".".
        yield return sqlInstance.Contains("MSSQLSERVER") ? @"." : @$".\{sqlInstance}";
      }
    }

    /// <summary>
    /// Must start on the UI thread, because it reads the controls and may show a modal dialog
    /// before the first await. A connection error takes precedence over the password check's
    /// result.
    /// </summary>
    public async Task<(bool, string)> ValidationWorker()
    {
      var connectionTester = new ConnectionStringTester(new GenesisServerSettingsProvider());

      // Test with current login
      var connectionString = CustomConnection(txtPrimaryDatabase.Text, null, SqlAdminPrompt.UserName, SqlAdminPrompt.Password);
      // An error of null counts as success here, so the login prompt appears only after a failed
      // first test.
      connectionTester.TryTestConnectionString(out var error, connectionString.Encrypt());

      // If connection failed, prompt for login
      if (error is not null) _ = new SqlAdminPrompt().ShowDialog(this);

      // The connection tests open connections synchronously, so they run off the UI thread; the
      // controls are read here first, on the UI thread, and Validate's order of messages is kept.
      var catalog = txtPrimaryDatabase.Text;
      var passwordValid = pwdControl.Validate(out var passwordMessage);
      return await Task.Run(() =>
      {
        TestConnection(catalog, out var m);
        return string.IsNullOrEmpty(m) ? (passwordValid, passwordMessage) : (false, m);
      });
    }

    /// <summary>
    /// Synchronous counterpart of ValidationWorker: the connection is checked first, and the
    /// password rules only if it passes.
    /// </summary>
    public bool Validate(out string validationFailureMessage)
    {
      // TestConnection leaves errorMessage null or empty on success; either counts as success here.
      TestConnection(txtPrimaryDatabase.Text, out validationFailureMessage);
      if (!string.IsNullOrEmpty(validationFailureMessage)) return false;

      return pwdControl.Validate(out validationFailureMessage);
    }

    /// <summary>
    /// Opens the unencrypted string directly, without ConnectionStringTester. Only SqlException is
    /// caught; any other exception propagates, and the connection is disposed either way.
    /// </summary>
    public bool ValidateConnectionString(string connectionString, out string connectionError)
    {
      connectionError = string.Empty;
      using var sqlConnection = new Microsoft.Data.SqlClient.SqlConnection(connectionString);
      try
      {
        sqlConnection.Open();
        return true;
      }
      catch (Microsoft.Data.SqlClient.SqlException e)
      {
        connectionError = e.Message;
        return false;
      }
    }

    public void ReadFromJson(Item jsonItem)
    {
      SetFieldsFromJsonItem(jsonItem);

      // Override defaults with existing data from registry

      var jsonRegistryData = SystemRegistryUtilities.RegistryToJson(@"SOFTWARE\GALVINIA\GENESISSERVER", "configuration")
        ?.Replace("\\\"False\\\"", "false")
        ?.Replace("\\\"True\\\"", "true");
      // Without registry data, the values from the supplied item remain.
      if (jsonRegistryData is not null)
      {
        if (JsonConvert.DeserializeObject(jsonRegistryData)?.ToString() is { } deserializedJson)
        {
          var jsonRegistryItem = System.Text.Json.JsonSerializer.Deserialize<Item>(deserializedJson);

          SetFieldsFromJsonItem(jsonRegistryItem);
        }
      }

      // If localhost is specified and it's not in SqlInstances, select "."
      if (cboSqlInstances.SelectedText.StartsWith(@".\") && !cboSqlInstances.Items.Contains(cboSqlInstances.SelectedText))
      {
        cboSqlInstances.SelectedIndex = 0;
      }
      // Set last because the text assignments in SetFieldsFromJsonItem raise change handlers that
      // reset it to false.
      autoPopulated = true;
    }

    private void SetFieldsFromJsonItem(Item jsonItem)
    {
      // Server, user and password come only from the default connection; the identity and OPC
      // strings supply just their catalog names.
      var (server, catalog, userName, password) = Functions.ParseConnString(jsonItem.DefaultConnection.Decrypt());
      var (_, identityCatalog, _, _) = Functions.ParseConnString(jsonItem.TraceNetIdentityContextConnection.Decrypt());
      var (_, dataCatalog, _, _) = Functions.ParseConnString(jsonItem.OpcDataConnection.Decrypt());

      SetServer(server);

      txtPrimaryDatabase.Text = catalog;
      txtIdentityDatabase.Text = identityCatalog;
      txtOpcDatabase.Text = dataCatalog;

      pwdControl.UserName = userName;
      pwdControl.Password = password;
    }

    /// <summary>
    /// All three strings share the same server and credentials. With server ".\SQLEXPRESS", catalog
    /// "TraceNet" and user "sa", DefaultConnection reads "Server=.\SQLEXPRESS;initial
    /// catalog=TraceNet;User ID=sa;Password=…;Integrated Security=False;…" before encryption.
    /// </summary>
    public void WriteToJson(Item jsonItem)
    {
      jsonItem.DefaultConnection = DefaultConnection.Encrypt();
      jsonItem.TraceNetIdentityContextConnection = TraceNetIdentityContextConnection.Encrypt();
      jsonItem.OpcDataConnection = OpcDataConnection.Encrypt();
    }

    /// <summary>
    /// Compares lowercased names, so a stored ".\sqlexpress" selects the listed ".\SQLEXPRESS". An
    /// unlisted name is typed into the combo as free text, and _server then takes the combo's
    /// resulting text.
    /// </summary>
    private void SetServer(string server)
    {
      var serverNames = new List<string>();
      foreach (var item in cboSqlInstances.Items)
      {
        serverNames.Add(item.ToString()?.ToLower()!);
      }

      var index = serverNames.IndexOf(server.ToLower());
      if (index >= 0)
      {
        cboSqlInstances.SelectedIndex = index;
      }
      else
      {
        cboSqlInstances.Text = server;
      }

      _server = cboSqlInstances.Text;
    }

    /// <summary>
    /// A null catalog falls back to the primary database box; server and credentials fall through
    /// to CustomConnection's defaults.
    /// </summary>
    public string CustomDefaultConnection(string catalog = null, string server = null, string userName = null, string password = null)
    {
      return CustomConnection(catalog ?? txtPrimaryDatabase.Text, server, userName, password);
    }

    public string CustomIdentityConnection(string catalog = null, string server = null, string userName = null, string password = null)
    {
      return CustomConnection(catalog ?? IdentityDatabaseName, server, userName, password);
    }

    public string CustomOpcDataConnection(string catalog = null, string server = null, string userName = null, string password = null)
    {
      return CustomConnection(catalog ?? txtOpcDatabase.Text, server, userName, password);
    }

    /// <summary>
    /// This is an unencrypted connection string to the master database
    /// When attaching files to a SQL Server, you need to use [master]
    /// </summary>
    private string CustomConnection(string catalog = null, string server = null, string userName = null, string password = null)
    {
      // Null catalog means master, null server means _server, and null credentials mean the values
      // held by SqlAdminPrompt, or empty. A user name such as "CORP\admin" turns on integrated
      // security, while "sa" does not. User and password go through the builder, which quotes
      // values where needed.
      catalog ??= "master";
      server ??= _server;
      userName ??= (SqlAdminPrompt.UserName ?? string.Empty);
      password ??= (SqlAdminPrompt.Password ?? string.Empty);

      return new Microsoft.Data.SqlClient.SqlConnectionStringBuilder($"Server={server};initial catalog={catalog};MultipleActiveResultSets=true;Encrypt=false;")
      {
        UserID = userName,
        Password = password,
        IntegratedSecurity = userName.Contains('\\') // Only windows-based logon should have integrated security
      }.ConnectionString;
    }

    /// <summary>
    /// Reads the combo directly, so it can differ from _server while a combo handler has not yet
    /// run.
    /// </summary>
    public string Server => cboSqlInstances.Text;

    public string PrimaryDatabaseName => txtPrimaryDatabase.Text;

    public string IdentityDatabaseName => txtIdentityDatabase.Text;

    public string OpcDatabaseName => txtOpcDatabase.Text;

    public string UserName => pwdControl.UserName;

    public string Password => pwdControl.Password;

    public bool IntegratedSecurity => pwdControl.IntegratedSecurity;

    private void cboSqlInstances_KeyPress(object sender, KeyPressEventArgs e)
    {
      DisallowDangerousInput(e);
    }

    private void txtPrimaryDatabase_KeyPress(object sender, KeyPressEventArgs e)
    {
      DisallowDangerousInput(e);
    }

    private void txtIdentityDatabase_KeyPress(object sender, KeyPressEventArgs e)
    {
      DisallowDangerousInput(e);
    }

    /// <summary>
    /// Setting Handled to true suppresses the typed character; any other key passes through.
    /// </summary>
    private void DisallowDangerousInput(KeyPressEventArgs e)
    {
      e.Handled = _disallowedChars.Any(c => c == e.KeyChar);
    }

    /// <summary>
    /// Tries up to three connections and stops at the first success, so errorMessage holds the last
    /// attempt's error. The final attempt targets master: it succeeds when the server and login
    /// work, even if the named catalog does not exist.
    /// </summary>
    private void TestConnection(string catalog, out string errorMessage)
    {
      var connectionTester = new ConnectionStringTester(new GenesisServerSettingsProvider());

      // Test with the default login
      var connectionString = CustomConnection(catalog);
      connectionTester.TryTestConnectionString(out errorMessage, connectionString.Encrypt());
      if (string.IsNullOrEmpty(errorMessage)) return;

      // If that fails, test with user-entered login
      connectionString = CustomConnection(catalog, null, SqlAdminPrompt.UserName, SqlAdminPrompt.Password);
      connectionTester.TryTestConnectionString(out errorMessage, connectionString.Encrypt());
      if (string.IsNullOrEmpty(errorMessage)) return;

      // If that fails, test a connection to the master database
      connectionString = CustomConnection(null, null, SqlAdminPrompt.UserName, SqlAdminPrompt.Password);
      connectionTester.TryTestConnectionString(out errorMessage, connectionString.Encrypt());
    }

    private void cboSqlInstances_SelectedIndexChanged(object sender, EventArgs e)
    {
      _server = cboSqlInstances.Text;
      autoPopulated = false;
      mainForm.UpdateIcons();
    }

    /// <summary>
    /// If the typed text names an unlisted local instance, selecting index 0 replaces it with the
    /// first sorted entry.
    /// </summary>
    private void cboSqlInstances_TextUpdate(object sender, EventArgs e)
    {
      // If localhost is specified and it's not in SqlInstances, select "."
      if (cboSqlInstances.Text.StartsWith(@".\") && !cboSqlInstances.Items.Contains(cboSqlInstances.Text) && cboSqlInstances.Items.Count > 0)
      {
        cboSqlInstances.SelectedIndex = 0;
      }

      _server = cboSqlInstances.Text;
      autoPopulated = false;
      mainForm.UpdateIcons();
    }

    private void txtPrimaryDatabase_TextChanged(object sender, EventArgs e)
    {
      autoPopulated = false;
      mainForm.UpdateIcons();
    }

    private void txtIdentityDatabase_TextChanged(object sender, EventArgs e)
    {
      autoPopulated = false;
      mainForm.UpdateIcons();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Designer layout; it also wires the KeyPress, TextChanged, SelectedIndexChanged and
    /// TextUpdate handlers used above.
    /// </summary>
    private void InitializeComponent()
    {
      label2 = new Label();
      label1 = new Label();
      txtPrimaryDatabase = new TextBox();
      cboSqlInstances = new ComboBox();
      groupBox1 = new GroupBox();
      pwdControl = new UserNamePasswordControl();
      groupBox2 = new GroupBox();
      txtOpcDatabase = new TextBox();
      lblOpcDatabase = new Label();
      txtIdentityDatabase = new TextBox();
      label6 = new Label();
      groupBox1.SuspendLayout();
      groupBox2.SuspendLayout();
      SuspendLayout();
      // 
      // label2
      // 
      label2.AutoSize = true;
      label2.Location = new Point(31, 42);
      label2.Margin = new Padding(2, 0, 2, 0);
      label2.Name = "label2";
      label2.Size = new Size(99, 15);
      label2.TabIndex = 0;
      label2.Text = "Primary Database";
      label2.TextAlign = ContentAlignment.MiddleRight;
      // 
      // label1
      // 
      label1.AutoSize = true;
      label1.Location = new Point(58, 19);
      label1.Margin = new Padding(2, 0, 2, 0);
      label1.Name = "label1";
      label1.Size = new Size(75, 15);
      label1.TabIndex = 0;
      label1.Text = "SQL Instance";
      label1.TextAlign = ContentAlignment.MiddleRight;
      // 
      // txtPrimaryDatabase
      // 
      txtPrimaryDatabase.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
      txtPrimaryDatabase.Location = new Point(137, 40);
      txtPrimaryDatabase.Margin = new Padding(2);
      txtPrimaryDatabase.Name = "txtPrimaryDatabase";
      txtPrimaryDatabase.Size = new Size(300, 23);
      txtPrimaryDatabase.TabIndex = 1;
      txtPrimaryDatabase.TextChanged += txtPrimaryDatabase_TextChanged;
      txtPrimaryDatabase.KeyPress += txtPrimaryDatabase_KeyPress;
      // 
      // cboSqlInstances
      // 
      cboSqlInstances.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
      cboSqlInstances.FormattingEnabled = true;
      cboSqlInstances.Location = new Point(137, 17);
      cboSqlInstances.Margin = new Padding(2);
      cboSqlInstances.Name = "cboSqlInstances";
      cboSqlInstances.Size = new Size(300, 23);
      cboSqlInstances.Sorted = true;
      cboSqlInstances.TabIndex = 0;
      cboSqlInstances.SelectedIndexChanged += cboSqlInstances_SelectedIndexChanged;
      cboSqlInstances.TextUpdate += cboSqlInstances_TextUpdate;
      cboSqlInstances.KeyPress += cboSqlInstances_KeyPress;
      // 
      // groupBox1
      // 
      groupBox1.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
      groupBox1.Controls.Add(pwdControl);
      groupBox1.Location = new Point(2, 127);
      groupBox1.Margin = new Padding(2);
      groupBox1.Name = "groupBox1";
      groupBox1.Padding = new Padding(2);
      groupBox1.Size = new Size(471, 86);
      groupBox1.TabIndex = 0;
      groupBox1.TabStop = false;
      groupBox1.Text = "Genesis Server user credentials:";
      // 
      // pwdControl
      // 
      pwdControl.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
      pwdControl.Location = new Point(37, 25);
      pwdControl.Margin = new Padding(2);
      pwdControl.Name = "pwdControl";
      pwdControl.Password = "";
      pwdControl.PasswordVerification = true;
      pwdControl.Size = new Size(400, 58);
      pwdControl.TabIndex = 3;
      pwdControl.UserName = "";
      // 
      // groupBox2
      // 
      groupBox2.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
      groupBox2.Controls.Add(txtOpcDatabase);
      groupBox2.Controls.Add(lblOpcDatabase);
      groupBox2.Controls.Add(txtIdentityDatabase);
      groupBox2.Controls.Add(txtPrimaryDatabase);
      groupBox2.Controls.Add(cboSqlInstances);
      groupBox2.Controls.Add(label6);
      groupBox2.Controls.Add(label1);
      groupBox2.Controls.Add(label2);
      groupBox2.Location = new Point(2, 3);
      groupBox2.Margin = new Padding(2);
      groupBox2.Name = "groupBox2";
      groupBox2.Padding = new Padding(2);
      groupBox2.Size = new Size(471, 124);
      groupBox2.TabIndex = 0;
      groupBox2.TabStop = false;
      groupBox2.Text = "Local Database Identity";
      // 
      // txtOpcDatabase
      // 
      txtOpcDatabase.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
      txtOpcDatabase.Location = new Point(137, 86);
      txtOpcDatabase.Margin = new Padding(2);
      txtOpcDatabase.Name = "txtOpcDatabase";
      txtOpcDatabase.Size = new Size(300, 23);
      txtOpcDatabase.TabIndex = 4;
      // 
      // lblOpcDatabase
      // 
      lblOpcDatabase.AutoSize = true;
      lblOpcDatabase.Location = new Point(48, 89);
      lblOpcDatabase.Margin = new Padding(2, 0, 2, 0);
      lblOpcDatabase.Name = "lblOpcDatabase";
      lblOpcDatabase.Size = new Size(82, 15);
      lblOpcDatabase.TabIndex = 3;
      lblOpcDatabase.Text = "OPC Database";
      lblOpcDatabase.TextAlign = ContentAlignment.MiddleRight;
      // 
      // txtIdentityDatabase
      // 
      txtIdentityDatabase.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
      txtIdentityDatabase.Location = new Point(137, 63);
      txtIdentityDatabase.Margin = new Padding(2);
      txtIdentityDatabase.Name = "txtIdentityDatabase";
      txtIdentityDatabase.Size = new Size(300, 23);
      txtIdentityDatabase.TabIndex = 2;
      txtIdentityDatabase.TextChanged += txtIdentityDatabase_TextChanged;
      txtIdentityDatabase.KeyPress += txtIdentityDatabase_KeyPress;
      // 
      // label6
      // 
      label6.AutoSize = true;
      label6.Location = new Point(30, 66);
      label6.Margin = new Padding(2, 0, 2, 0);
      label6.Name = "label6";
      label6.Size = new Size(100, 15);
      label6.TabIndex = 0;
      label6.Text = "Security Database";
      label6.TextAlign = ContentAlignment.MiddleRight;
      // 
      // DatabaseInputControl
      // 
      AutoScaleDimensions = new SizeF(96F, 96F);
      AutoScaleMode = AutoScaleMode.Dpi;
      Controls.Add(groupBox2);
      Controls.Add(groupBox1);
      Margin = new Padding(2);
      Name = "DatabaseInputControl";
      Size = new Size(481, 236);
      groupBox1.ResumeLayout(false);
      groupBox2.ResumeLayout(false);
      groupBox2.PerformLayout();
      ResumeLayout(false);
    }
  }
}
