/*
 * Edits the server's web location, its CORS allowed origins, and two flags: alarm note on
 * acknowledge and web console logging. ReadFromJson fills the fields from the given Item. When the
 * registry holds a configuration value, it then overwrites them with that value and finally sets
 * autoPopulated. WriteToJson copies the fields back into an Item. Every edit clears autoPopulated
 * and calls mainForm.UpdateIcons, so mainForm must be assigned before ReadFromJson changes any
 * field.
 */
using Newtonsoft.Json;
using System.Text;
using System.Text.Json;
using Galvinia.TraceNetCloud.Configurator.Interfaces;
using Galvinia.TraceNetCloud.Configurator.Models;
using Galvinia.TraceNetCloud.Core.Utilities;

namespace Galvinia.TraceNetCloud.Configurator.Controls
{
    public partial class GenesisServerSettingsControl : UserControl, IValidateInputs, IReadFromJsonItem, IWriteToJsonItem
    {
        public GenesisServerSettingsControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs the validation as a task and returns the result using a tuple.
        /// </summary>
        /// <returns>Tuple(bool success, string message)</returns>
        public async Task<(bool, string)> ValidationWorker()
        {
            // Validate runs on a thread-pool thread, so awaiting this does not block the UI
            // thread.
            return await Task.Run(() =>
            {
                var success = Validate(out string message);
                return (success, message);
            });
        }

        public bool Validate(out string validationFailureMessage)
        {
            StringBuilder sb = new StringBuilder();
            validationFailureMessage = sb.ToString();
            return string.IsNullOrEmpty(validationFailureMessage);
        }

        /// <summary>
        /// Sets the UI Fields from the jsonItem
        /// </summary>
        /// <param name="jsonItem"></param>
        public void ReadFromJson(Item jsonItem)
        {
            // With no local address found, "localhost" is used, so the origins keep localhost and
            // the URL only swaps its https scheme and port.
            if (!ServerUtilities.TryGetLocalIpAddress(out string localIp))
            {
                localIp = "localhost";
            }

            txtRestUrl.Text = jsonItem.RestUrl.Replace(@"https://localhost:44348", $@"http://{localIp}");
            txtAllowedOrigins.Text = jsonItem.AllowedOrigins.Replace("localhost", localIp);
            chkAlarmNote.Checked = jsonItem.AlarmNoteRequired;
            chkWebConsoleLogging.Checked = jsonItem.LoggingEnabled;

            // Escaped quoted booleans such as \"False\" are turned into bare false/true, because
            // System.Text.Json does not read strings into bool properties by default.
            var defaultSettings = SystemRegistryUtilities.RegistryToJson("SOFTWARE\\GALVINIA\\GENESISSERVER", "configuration")?.Replace("\\\"False\\\"","false")?.Replace("\\\"True\\\"","true");
            if (defaultSettings is not null)
            {
                // If the registry text is a JSON string literal wrapping the settings, Newtonsoft
                // returns the inner string and ToString yields the settings JSON for
                // System.Text.Json to read.
                object? deserializedObject = JsonConvert.DeserializeObject(defaultSettings);
                string jsonString = deserializedObject.ToString();
                Item defaultItem = System.Text.Json.JsonSerializer.Deserialize<Item>(jsonString);

                txtRestUrl.Text = defaultItem.RestUrl.Replace(@"https://localhost:44348", $@"http://{localIp}");
                txtAllowedOrigins.Text = defaultItem.AllowedOrigins.Replace("localhost", localIp);
                chkAlarmNote.Checked = defaultItem.AlarmNoteRequired;
                chkWebConsoleLogging.Checked = defaultItem.LoggingEnabled;

            }

            // Set last because each assignment above raises a change handler that clears this
            // flag.
            autoPopulated = true;
        }

        public void WriteToJson(Item jsonItem)
        {
            // The one text box supplies all three URL properties.
            jsonItem.BaseUrl = txtRestUrl.Text;
            jsonItem.RestUrl = txtRestUrl.Text;
            jsonItem.ClientSite = txtRestUrl.Text;
            jsonItem.AllowedOrigins = txtAllowedOrigins.Text;
            jsonItem.AlarmNoteRequired = chkAlarmNote.Checked;
            jsonItem.LoggingEnabled = chkWebConsoleLogging.Checked;
        }

        private void txtRestUrl_TextChanged(object sender, EventArgs e)
        {
            // Any edit, including one made by ReadFromJson, marks the fields as changed since they
            // were loaded.
            autoPopulated = false;
            mainForm.UpdateIcons();
        }

        private void txtAllowedOrigins_TextChanged(object sender, EventArgs e)
        {
            autoPopulated = false;
            mainForm.UpdateIcons();
        }

        private void chkAlarmNote_CheckedChanged(object sender, EventArgs e)
        {
            autoPopulated = false;
            mainForm.UpdateIcons();
        }

        private void chkWebConsoleLogging_CheckedChanged(object sender, EventArgs e)
        {
            autoPopulated = false;
            mainForm.UpdateIcons();
        }
    }
}
