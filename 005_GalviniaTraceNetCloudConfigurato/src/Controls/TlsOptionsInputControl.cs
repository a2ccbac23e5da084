/*
 * A user control that collects a TLS on/off choice, one or more certificate file paths and a
 * passphrase, and checks them through IValidateInputs. Several paths are kept as one
 * semicolon-separated string: newlines typed in the box and files picked in the multi-select
 * browse dialog both end up joined by ';'. The TLS checkbox enables or disables the path and
 * passphrase boxes and re-raises its change as TlsCheckedChanged. Typed characters in both text
 * boxes are dropped when they appear in the list given to SetDisallowedInput.
 */
using System.Text;
using Galvinia.TraceNetCloud.Configurator.Interfaces;

namespace Galvinia.TraceNetCloud.Configurator.Controls;

public partial class TlsOptionsInputControl : UserControl, IValidateInputs
{
    /// <summary>
    /// Empty until SetDisallowedInput is called, so no key is blocked by default.
    /// </summary>
    private IEnumerable<char> _disallowedChars = [];

    public TlsOptionsInputControl()
    {
        InitializeComponent();
    }

    public void SetDisallowedInput(IEnumerable<char> disallowedChars)
    {
        _disallowedChars = disallowedChars;
    }

    public bool UseTls
    {
        get => tlsSwitch.Checked;
        set => tlsSwitch.Checked = value;
    }

    public string CertificatePath
    {
        // Newlines become semicolons, so "a.pfx" and "b.pfx" on two lines read as "a.pfx;b.pfx".
        get => txtCertificatePath.Text.Replace(Environment.NewLine, ";");

        // A null value clears the box instead of failing.
        set => txtCertificatePath.Text = value?.Replace(Environment.NewLine, ";") ?? string.Empty;
    }

    public string Passphrase { get => txtCertificatePassphrase.Text; set => txtCertificatePassphrase.Text = value; }

    /// <summary>
    /// Returns true with a null message when TLS is off. Otherwise at most one message is added,
    /// checked in order: empty path, raw text over 260 characters, then any listed file missing.
    /// </summary>
    public bool Validate(out string validationFailureMessage)
    {
        var validationFailureMessageBuilder = new StringBuilder();

        if (!UseTls)
        {
            validationFailureMessage = null;
            return true;
        }

        if (string.IsNullOrEmpty(txtCertificatePath.Text))
        {
            validationFailureMessageBuilder.AppendLine("Must specify a certification file");
        }
        else if (txtCertificatePath.Text.Length > 260)
        {
            validationFailureMessageBuilder.AppendLine("Certificate path is too long");
        }
        else if (!CertificatePath.Split(';').All(p => System.IO.File.Exists(p)))
        {
            validationFailureMessageBuilder.AppendLine("Certificate file does not exist");
        }

        validationFailureMessage = validationFailureMessageBuilder.ToString();
        return string.IsNullOrEmpty(validationFailureMessage);
    }

    private void DisallowDangerousInput(KeyPressEventArgs e)
    {
        // Setting Handled keeps a blocked character out of the text box.
        e.Handled = _disallowedChars.Any(c => c == e.KeyChar);
    }

    private void txtNewUserName_KeyPress(object sender, KeyPressEventArgs e)
    {
        DisallowDangerousInput(e);
    }

    private void txtDbPassword_KeyPress(object sender, KeyPressEventArgs e)
    {
        DisallowDangerousInput(e);
    }

    private void checkBox1_CheckedChanged(object sender, EventArgs e)
    {
        // new char() is '\0', which shows the passphrase unmasked; otherwise it is masked with
        // '*'.
        txtCertificatePassphrase.PasswordChar =
            chkShowPassword.Checked ? new char() : '*';
    }

    private void btnBrowse_Click(object sender, EventArgs e)
    {
        using var fileDialog = new OpenFileDialog
        {
            Filter = @"Certificate Files (*.p12;*.pfx)|*.p12;*.pfx|All files (*.*)|*.*",
            InitialDirectory = GetInitialPath(CertificatePath.Split(';')[0]),
            Multiselect = true
        };

        if (fileDialog.ShowDialog() == DialogResult.OK)
        {
            // Replaces any earlier paths with all selected files joined by ';'.
            txtCertificatePath.Text = string.Join(";", fileDialog.FileNames);
        }
    }

    private static string GetInitialPath(string testPath)
    {
        return File.Exists(testPath)
            ? Path.GetDirectoryName(testPath)
            : Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
    }

    private void tlsSwitch_CheckedChanged(object sender, EventArgs e)
    {
        txtCertificatePath.Enabled = tlsSwitch.Checked;
        txtCertificatePassphrase.Enabled = tlsSwitch.Checked;

        TlsCheckedChanged?.Invoke(sender, e);
    }

    public event EventHandler TlsCheckedChanged;
}
