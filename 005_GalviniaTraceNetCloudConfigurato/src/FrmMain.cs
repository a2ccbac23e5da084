/*
 * Loads the settings files into per-tab controls, tracks which tabs were edited and writes them
 * back. AutoConfigure passes every existing settings file to LoadJsonIntoItem to fill _item and
 * hands that item to each control; with auto it then validates and saves everything unattended. A
 * manual Save validates the edited sections plus the file locations, writes only the edited
 * sections into a fresh Item and saves it to every existing file. It can then create the SQL login
 * and restart the services and IIS. The autoPopulated flags of the three input controls are the
 * shared state: edits clear them, a successful save sets them, and UpdateIcons shows them.
 */
using Microsoft.Extensions.DependencyInjection;
using Galvinia.TraceNetCloud.Configurator.Controls;
using Galvinia.TraceNetCloud.Configurator.Extensions;
using Galvinia.TraceNetCloud.Configurator.Forms;
using Galvinia.TraceNetCloud.Configurator.Interfaces;
using Galvinia.TraceNetCloud.Configurator.Models;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;

namespace Galvinia.TraceNetCloud.Configurator
{
    /// <summary>
    /// Main window: one tab per settings section. A section counts as edited once its control
    /// clears autoPopulated; Save validates the edited sections, then writes only those into the
    /// JSON settings files of Global.JsonAppSettingsFiles and Global.JsonConfigFiles.
    /// </summary>
    public partial class FrmMain : Form
    {
        /// <summary>
        /// Kept only to resolve IServiceManager when a restart is asked for.
        /// </summary>
        private readonly IServiceProvider _serviceProvider;
        private readonly IGenesisServerSettingsProvider _settingsProvider;
        private readonly IDatabaseUserCreator _databaseUserCreator;
        private readonly IIisManager _iisManager;
        /// <summary>
        /// Holds the values loaded by AutoConfigure; manual saves build their own Item instead.
        /// </summary>
        private Item _item = new();

        public FrmMain(IServiceProvider serviceProvider, IGenesisServerSettingsProvider settingsProvider,
            IDatabaseUserCreator databaseUserCreator, IIisManager iisManager)
        {
            _serviceProvider = serviceProvider;
            _settingsProvider = settingsProvider;
            _databaseUserCreator = databaseUserCreator;
            _iisManager = iisManager;

            // Must run first, because the controls wired below are created here and are null until
            // then.
            InitializeComponent();

            // The controls call back UpdateIcons on every edit, so this is set before any field is
            // filled.
            databaseInputControl.mainForm = this;
            messagingInputControl.mainForm = this;
            genesisServerSettingsControl.mainForm = this;

            // Every field marks its section edited, also those the controls leave unwatched (the
            // credentials, the OPC database, the certificate, its passphrase and the TLS switch).
            foreach (var box in databaseInputControl.Descendants<TextBox>()) box.TextChanged += (_, _) => { databaseInputControl.autoPopulated = false; UpdateIcons(); };
            foreach (var box in messagingInputControl.Descendants<TextBox>()) box.TextChanged += (_, _) => { messagingInputControl.autoPopulated = false; UpdateIcons(); };
            foreach (var tls in messagingInputControl.Descendants<TlsOptionsInputControl>()) tls.TlsCheckedChanged += (_, _) => { messagingInputControl.autoPopulated = false; UpdateIcons(); };
        }

        /// <summary>
        /// Loads the settings files into the controls. With auto, every section is then validated
        /// and saved without asking; failures go to the error log.
        /// </summary>
        public void AutoConfigure(bool auto)
        {
            // ??= keeps lists the caller already set; only a null list gets the single default
            // file beside the executable.
            Global.JsonAppSettingsFiles ??= [Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "appsettings.json")];
            Global.JsonConfigFiles ??= [Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.json")];

            // The first file holding a key supplies its value.
            _item = new Item();
            foreach (var file in SettingsFiles())
            {
                Functions.LoadJsonIntoItem(file, _item);
            }

            foreach (var control in this.Descendants<IReadFromJsonItem>())
            {
                control.ReadFromJson(_item);
            }

            // The file locations come from the settings provider, not from _item; a null
            // RemoteFileLocation leaves the three controls unchanged.
            var fileLocations = _settingsProvider.GetAppSettings().RemoteFileLocation;
            if (fileLocations is not null)
            {
                flcFirmware.FileLocation = fileLocations.FirmwareFileLocation;
                flcIso.FileLocation = fileLocations.IsoFileLocation;
                flcHealthMonitorStats.FileLocation = fileLocations.HealthMonitorStatsLocation;
            }

            UpdateIcons();

            if (!auto) return;

            // Stops at the first invalid control, which is logged, and nothing is written or
            // saved. The cast assumes every IValidateInputs found here is a Control.
            foreach (var control in this.Descendants<IValidateInputs>())
            {
                if (!control.Validate(out var message))
                {
                    Functions.LogToErrorLogFile(new InvalidOperationException($"{((Control)control).Name}: {message}"));
                    return;
                }
            }

            // Auto mode writes every section into the loaded _item rather than a fresh Item, so
            // all sections are saved, edited or not.
            foreach (var control in this.Descendants<IWriteToJsonItem>())
            {
                control.WriteToJson(_item);
            }

            if (!TrySaveSettings(_item, out var error))
            {
                Functions.LogToErrorLogFile(error);
            }
        }

        /// <summary>
        /// Marks each tab whose section was edited since it was loaded or saved.
        /// </summary>
        public void UpdateIcons()
        {
            // An edited database section, for example, shows "Database *"; the File Locations tab
            // never gets a marker.
            tabDatabase.Text = "Database" + (databaseInputControl.autoPopulated ? "" : " *");
            tabMessaging.Text = "Message Broker" + (messagingInputControl.autoPopulated ? "" : " *");
            tabWeb.Text = "Web" + (genesisServerSettingsControl.autoPopulated ? "" : " *");
        }

        /// <summary>
        /// App settings files come first, then config files, each in list order. Missing files are
        /// skipped, so they are neither read nor created. With no file present, a save writes
        /// nothing and still reports success.
        /// </summary>
        private IEnumerable<string> SettingsFiles() =>
            Global.JsonAppSettingsFiles.Concat(Global.JsonConfigFiles).Where(File.Exists);

        private bool TrySaveSettings(Item item, out Exception error)
        {
            error = null;
            foreach (var file in SettingsFiles())
            {
                // Stops at the first failing file: earlier files keep the new values, later ones
                // are not touched, and error holds the cause.
                if (!Functions.TrySaveJson(file, item, out error)) return false;
            }

            return true;
        }

        private async void btnSave_Click(object sender, EventArgs e)
        {
            // Disabled while awaiting so a second click cannot start an overlapping save; the
            // finally re-enables it even after a failure.
            btnSave.Enabled = false;
            Cursor = Cursors.WaitCursor;
            try
            {
                // An exception escaping this async void handler would reach no caller, so it is
                // caught here, logged and shown.
                await SaveEditedSections();
            }
            catch (Exception ex)
            {
                Functions.LogToErrorLogFile(ex);
                MessageBox.Show(this, ex.Message, "Settings not saved", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                Cursor = Cursors.Default;
                btnSave.Enabled = true;
            }
        }

        private async Task SaveEditedSections()
        {
            // Read up front because the flags are reset to true after saving, and
            // CreateDatabaseUser still depends on whether the database section was edited.
            bool databaseEdited = !databaseInputControl.autoPopulated;
            bool messagingEdited = !messagingInputControl.autoPopulated;
            bool webEdited = !genesisServerSettingsControl.autoPopulated;

            var failures = new List<string>();
            // Edited sections are validated one after another and every failure is collected, so
            // one message lists all problems; unedited sections are skipped.
            if (databaseEdited) AddFailure(failures, "Database", await databaseInputControl.ValidationWorker());
            if (messagingEdited) AddFailure(failures, "Message Broker", await messagingInputControl.ValidationWorker());
            if (webEdited) AddFailure(failures, "Web", await genesisServerSettingsControl.ValidationWorker());
            // The file location controls are validated on every save, whether edited or not.
            foreach (var fileLocationControl in tabFileLocations.Descendants<FileLocationControl>())
            {
                if (!fileLocationControl.Validate(out var message)) failures.Add($"{fileLocationControl.FileType}: {message}");
            }

            if (failures.Count > 0)
            {
                MessageBox.Show(this, string.Join(Environment.NewLine, failures), "Settings not saved", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Only the edited sections are written: the other sections' members stay null, and the
            // files keep those sections as they are.
            var item = new Item();
            if (databaseEdited) databaseInputControl.WriteToJson(item);
            if (messagingEdited) messagingInputControl.WriteToJson(item);
            if (webEdited) genesisServerSettingsControl.WriteToJson(item);

            if (!TrySaveSettings(item, out var error))
            {
                Functions.LogToErrorLogFile(error);
                MessageBox.Show(this, error.Message, "Settings not saved", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The edited sections now match the files.
            databaseInputControl.autoPopulated = true;
            messagingInputControl.autoPopulated = true;
            genesisServerSettingsControl.autoPopulated = true;
            UpdateIcons();

            // Runs only after the files were saved, and only for an edited database section.
            if (databaseEdited) CreateDatabaseUser();

            if (MessageBox.Show(this, "Settings saved. Restart the Genesis Server services and IIS so they read them?",
                    "Settings saved", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                RestartServices();
            }
        }

        /// <summary>
        /// For example, (false, "Server not found") for "Database" adds "Database: Server not
        /// found"; a success adds nothing.
        /// </summary>
        private static void AddFailure(List<string> failures, string section, (bool success, string message) result)
        {
            if (!result.success) failures.Add($"{section}: {result.message}");
        }

        /// <summary>
        /// Creates the SQL login of the entered credentials with the SQL admin login, and makes it a
        /// user of the three databases. A Windows login is used as it is.
        /// </summary>
        private void CreateDatabaseUser()
        {
            // With integrated security there is no SQL login to create.
            if (databaseInputControl.IntegratedSecurity) return;

            // The login and the database users are all created over a connection to master.
            var masterConnection = databaseInputControl.CustomDefaultConnection("master");
            var errors = new List<string>();
            // If the login cannot be created, no database registration is tried. Otherwise each
            // database is tried even after another fails, and all errors are shown together.
            if (!_databaseUserCreator.TryCreateUser(masterConnection, databaseInputControl.UserName, databaseInputControl.Password, out var error))
            {
                errors.Add(error);
            }
            else
            {
                foreach (var database in new[] { databaseInputControl.PrimaryDatabaseName, databaseInputControl.IdentityDatabaseName, databaseInputControl.OpcDatabaseName })
                {
                    if (!_databaseUserCreator.TryRegisterUserWithDatabase(masterConnection, databaseInputControl.UserName, databaseInputControl.Password, database, out error))
                    {
                        errors.Add($"{database}: {error}");
                    }
                }
            }

            if (errors.Count > 0)
            {
                MessageBox.Show(this, string.Join(Environment.NewLine, errors), "Database user not created", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void RestartServices()
        {
            Exception failure = null;
            // ShowDialog blocks until the modal closes. The delegate stores any exception in
            // failure instead of throwing, and it is reported after the dialog returns.
            new ProgressModal("Restarting", "Restarting the Genesis Server services and IIS", () =>
            {
                try
                {
                    // Resolved here: the service manager reads the installed services when built.
                    _serviceProvider.GetRequiredService<IServiceManager>().RestartGenesisServerServices().GetAwaiter().GetResult();
                    // Runs only if the service restart did not throw; GetAwaiter().GetResult()
                    // above waits for that restart and rethrows its exception unwrapped.
                    _iisManager.RestartIis();
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
            }).ShowDialog(this);

            if (failure is not null)
            {
                Functions.LogToErrorLogFile(failure);
                MessageBox.Show(this, failure.Message, "Restart failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
