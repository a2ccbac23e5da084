/*
 * A user control that collects a user name and password and reports validity through
 * IValidateInputs. Typed characters in both boxes are dropped when they appear in the list given
 * to SetDisallowedInput. Validation only requires a non-empty password, and is skipped entirely
 * when PasswordVerification is false.
 */
using Galvinia.TraceNetCloud.Configurator.Interfaces;
using System.ComponentModel;

namespace Galvinia.TraceNetCloud.Configurator.Controls;

public partial class UserNamePasswordControl : UserControl, IValidateInputs
{
    private IEnumerable<char> _disallowedChars = [];

    [Category("Behavior")]
    [Description("The type of files being stored in the folder")]
    public bool PasswordVerification { get; set; } = true;

    public UserNamePasswordControl()
    {
        InitializeComponent();
    }

    public void SetDisallowedInput(IEnumerable<char> disallowedChars)
    {
        _disallowedChars = disallowedChars;
    }

    public string UserName
    {
        get => txtNewUserName.Text;
        set => txtNewUserName.Text = value;
    }

    public string Password
    {
        get => txtDbPassword.Text;
        set => txtDbPassword.Text = value;
    }

    /// <summary>
    /// True whenever the user name contains a backslash; the password plays no part.
    /// </summary>
    public bool IntegratedSecurity => UserName.Contains('\\');

    public bool Validate(out string validationFailureMessage)
    {
        // On success the message is an empty string, not null.
        validationFailureMessage = string.Empty;

        // PasswordVerification defaults to true, so the check runs unless a caller turns it off.
        if (!PasswordVerification) return true;

        if (string.IsNullOrEmpty(txtDbPassword.Text))
        {
            validationFailureMessage = "Password can not be empty";
        }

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
        // '\0' shows the password in plain text; '*' masks it again.
        txtDbPassword.PasswordChar =
            chkShowPassword.Checked ? new char() : '*';
    }
}
