/*
 * Shows a captioned folder path and, on validation, makes sure that folder exists and grants the
 * LocalService account full control over it. Validate returns any exception's message instead of
 * throwing. Relative paths that do not begin with ".." pass without touching the disk. The path
 * box is disabled, so the value is set through FileLocation.
 */
using System.ComponentModel;
using System.Security.AccessControl;
using Galvinia.TraceNetCloud.Configurator.Helpers;
using Galvinia.TraceNetCloud.Configurator.Interfaces;

namespace Galvinia.TraceNetCloud.Configurator.Controls
{
  public class FileLocationControl : UserControl, IValidateInputs
  {
    private IContainer components;
    private TextBox txtFileLocation;
    private Label lblLocationName;

    public FileLocationControl()
    {
      InitializeComponent();
    }

    [Category("Appearance")]
    [Description("The type of files being stored in the folder")]
    public string FileType
    {
      get => lblLocationName.Text;
      set => lblLocationName.Text = value;
    }

    public string FileLocation
    {
      get => txtFileLocation.Text;
      set => txtFileLocation.Text = value;
    }

    public bool Validate(out string validationFailureMessage)
    {
      validationFailureMessage = string.Empty;

      try
      {
        // Only check full paths or paths relative to a parent folder
        if (!(FileSystemHelpers.IsPathFullyQualified(FileLocation) || FileLocation.StartsWith("..")))
        {
          return true;
        }

        if (!Directory.Exists(FileLocation))
        {
          Directory.CreateDirectory(FileLocation);
        }

        AddDirectorySecurity(FileLocation, "LocalService", FileSystemRights.FullControl, AccessControlType.Allow);
      }
      catch (Exception ex)
      {
        // Any failure, from creating the folder or from changing its ACL, becomes the validation
        // message.
        validationFailureMessage = ex.Message;
      }

      return string.IsNullOrEmpty(validationFailureMessage);
    }

    // Adds an ACL entry on the specified directory for the specified account
    private static void AddDirectorySecurity(string directoryPath, string account, FileSystemRights rRights, AccessControlType controlType)
    {
      var dInfo = new DirectoryInfo(directoryPath);
      var dSecurity = dInfo.GetAccessControl();
      // The rule is set with container and object inheritance, so files and subfolders
      // inherit it.
      dSecurity.AddAccessRule(new FileSystemAccessRule(account, rRights,
        InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.None, controlType));
      // AddAccessRule changes only the in-memory copy; SetAccessControl writes it back to the
      // directory.
      dInfo.SetAccessControl(dSecurity);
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
    /// The path box is created disabled, so users can read the location but not edit it.
    /// </summary>
    private void InitializeComponent()
    {
      txtFileLocation = new TextBox();
      lblLocationName = new Label();
      SuspendLayout();
      // 
      // txtFileLocation
      // 
      txtFileLocation.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
      txtFileLocation.Enabled = false;
      txtFileLocation.Location = new Point(3, 18);
      txtFileLocation.Name = "txtFileLocation";
      txtFileLocation.Size = new Size(293, 27);
      txtFileLocation.TabIndex = 0;
      // 
      // lblLocationName
      // 
      lblLocationName.AutoSize = true;
      lblLocationName.Location = new Point(3, 0);
      lblLocationName.Name = "lblLocationName";
      lblLocationName.Size = new Size(0, 20);
      lblLocationName.TabIndex = 0;
      // 
      // FileLocationControl
      // 
      AutoScaleDimensions = new SizeF(120F, 120F);
      AutoScaleMode = AutoScaleMode.Dpi;
      Controls.Add(txtFileLocation);
      Controls.Add(lblLocationName);
      Name = "FileLocationControl";
      Size = new Size(300, 45);
      ResumeLayout(false);
      PerformLayout();
    }
  }
}
