/*
 * Edits the messaging broker connection: host, port, credentials and TLS client certificates.
 * ReadFromJson fills the fields from an Item, decrypting the secrets. When the registry holds a
 * configuration value, its values then replace those fields. WriteToJson writes the fields back,
 * encrypting the same secrets. Validate checks the credential and TLS sub-controls, then opens a
 * real RabbitMQ connection with the current values. Field edits clear autoPopulated and call
 * mainForm.UpdateIcons. Toggling TLS swaps the port between the two standard broker ports.
 */
using System.Collections.Concurrent;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json;
using Galvinia.TraceNetCloud.Configurator.Interfaces;
using Galvinia.TraceNetCloud.Configurator.Models;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Core.Utilities;
using RabbitMQ.Client;
using SslOption = RabbitMQ.Client.SslOption;
using Newtonsoft.Json;

namespace Galvinia.TraceNetCloud.Configurator.Controls
{
    public partial class MessagingInputControl : UserControl, IValidateInputs, IReadFromJsonItem, IWriteToJsonItem
    {
        public MessagingInputControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs the validation as a task and returns the result using a tuple.
        /// </summary>
        /// <returns>Tuple(bool success, string message)</returns>
        public async Task<(bool, string)> ValidationWorker()
        {
            return await Task.Run(() =>
            {
                var success = Validate(out string message);
                return (success, message);
            });
        }

        /// <summary>
        /// Validates the settings on this control by testing against exchange specific connections.
        /// </summary>
        /// <param name="validationFailureMessage"></param>
        /// <returns></returns>
        public bool Validate(out string validationFailureMessage)
        {
            // The connection test runs only when the credentials and TLS options pass; whichever
            // check runs last sets the message.
            return pwdControl.Validate(out validationFailureMessage) && tlsOptionsInputControl1.Validate(out validationFailureMessage) && TestConnection(out validationFailureMessage);
        }

        /// <summary>
        /// Tests that we can log into all supported MQ's using the current settings.
        /// </summary>
        /// <param name="validationFailureMessage"></param>
        /// <returns></returns>
        private bool TestConnection(out string validationFailureMessage)
        {
           
            return TestRabbitConnection(out validationFailureMessage);
        }

        /// <summary>
        /// Tests that we can log into the Rabbit server
        /// </summary>
        /// <param name="validationFailureMessage"></param>
        /// <returns></returns>
        private bool TestRabbitConnection(out string validationFailureMessage)
        {

            X509CertificateCollection certificateCollection = new X509CertificateCollection();

            // CertificatePath holds entries separated by ';'; each entry may carry its own
            // passphrase after '|'. Empty entries from ";;" or a trailing ';' are dropped.
            var certificatesList = tlsOptionsInputControl1.CertificatePath.Split(';')
                .Where(cp => !string.IsNullOrEmpty(cp))
                .ToList();

            List<string> validCertificatePaths = new List<string>();

            bool invalidcertificateFound = false;
            
            foreach (var certificatePath in certificatesList)
            {
                try
                {
                    // Example: "a.pfx|secret" loads a.pfx with "secret". "b.pfx" has no '|', so it
                    // uses the shared Passphrase. "c.pfx|" trims to one part but contains '|', so
                    // it uses an empty passphrase.
                    string[] certPathAndPassphrase = certificatePath.Split('|').Select(s => s.Trim()).Where(s => s.Length > 0).ToArray();

                    string certPath = certPathAndPassphrase[0];
                    string certPassphrase = certPathAndPassphrase.Length > 1
                        ? certPathAndPassphrase[1]
                        : certificatePath.Contains('|')
                            ? ""
                            : tlsOptionsInputControl1.Passphrase;

                    // Any exception here marks the entry invalid and leaves it out of both lists.
                    // This includes an unreadable file, a wrong passphrase, or a whitespace-only
                    // entry that leaves no element at index 0.
                    X509Certificate x509Certificate = new X509Certificate(certPath, certPassphrase);
                    certificateCollection.Add(x509Certificate);
                    validCertificatePaths.Add(certificatePath);
                }
                catch
                {
                    invalidcertificateFound = true;
                }
            }
            
            if (invalidcertificateFound)
            {
                // Called through ValidationWorker, this runs off the UI thread, so the control
                // update and message box go through Invoke, which waits for them. The path list is
                // rewritten with only the entries that loaded, in their original text.
                Invoke(new MethodInvoker(delegate {
                    tlsOptionsInputControl1.CertificatePath = string.Join(";", validCertificatePaths);
                    MessageBox.Show("One or more certificates could not be loaded and have been removed from the selection.");
                }));
            }
          
            // Certificate pruning above has already happened even when the port check fails here.
            if (!int.TryParse(txtPort.Text, out int port))
            {
                validationFailureMessage = "The port must be a whole number.";
                return false;
            }

            // ServerName is the dialed host name, which TLS matches against the server
            // certificate. Certs are the client certificates that loaded above; with Enabled false
            // the connection is plain.
            var cf = new ConnectionFactory
            {
                HostName = txtHostName.Text,
                Port = port,
                UserName = pwdControl.UserName,
                Password = pwdControl.Password,
                Ssl = new SslOption
                {
                    Enabled = tlsOptionsInputControl1.UseTls,
                    ServerName = txtHostName.Text,
                    Certs = certificateCollection,
                },
            };

            try
            {
                // The connection is opened and closed at once; only whether it opens matters. On
                // failure the message is the exception's own text.
                using (cf.CreateConnection()) { }
                validationFailureMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                validationFailureMessage = ex.Message;
                return false;
            }
        }

     
        /// <summary>
        /// Sets the UI Fields from the jsonItem
        /// </summary>
        /// <param name="jsonItem"></param>
        public void ReadFromJson(Item jsonItem)
        {
            if(!ServerUtilities.TryGetLocalIpAddress(out string localIp))
            {
                localIp = "localhost";
            }
            
            // Here localhost becomes this machine's name, while the registry values below replace
            // localhost with the local IP address instead.
            txtHostName.Text = jsonItem.MqttHostName.Replace("localhost", System.Environment.MachineName);
            txtPort.Text = jsonItem.MqttPort;
            pwdControl.UserName = jsonItem.MqttUserName.Decrypt();
            pwdControl.Password = jsonItem.MqttPassword.Decrypt();
            tlsOptionsInputControl1.UseTls = jsonItem.BrokerUseTLS;
            tlsOptionsInputControl1.CertificatePath = jsonItem.BrokerCertPath;
            tlsOptionsInputControl1.Passphrase = jsonItem.BrokerCertPassphrase.Decrypt();

            // Same registry read as the server settings control; when present, its values replace
            // everything set above.
            var defaultSettings = SystemRegistryUtilities.RegistryToJson("SOFTWARE\\GALVINIA\\GENESISSERVER", "configuration")?.Replace("\\\"False\\\"","false")?.Replace("\\\"True\\\"","true");
            if (defaultSettings is not null)
            {
                object? deserializedObject = JsonConvert.DeserializeObject(defaultSettings);
                string jsonString = deserializedObject?.ToString() ?? string.Empty;
                Item defaultItem = System.Text.Json.JsonSerializer.Deserialize<Item>(jsonString);

                txtHostName.Text = defaultItem.MqttHostName.Replace("localhost", localIp);
                txtPort.Text = defaultItem.MqttPort;
                pwdControl.UserName = defaultItem.MqttUserName.Decrypt();
                pwdControl.Password = defaultItem.MqttPassword.Decrypt();
                tlsOptionsInputControl1.UseTls = defaultItem.BrokerUseTLS;
                tlsOptionsInputControl1.CertificatePath = defaultItem.BrokerCertPath;
                tlsOptionsInputControl1.Passphrase = defaultItem.BrokerCertPassphrase.Decrypt();

            }
            
            // Set last because the assignments above raise change handlers that clear this flag.
            autoPopulated = true;
        }

        /// <summary>
        /// Sets the jsonItem's value to match the data in the UI.
        /// </summary>
        /// <param name="jsonItem"></param>
        public void WriteToJson(Item jsonItem)
        {
            // Only the user name, password and passphrase go through Encrypt, matching the fields
            // ReadFromJson passes through Decrypt.
            jsonItem.MqttHostName = txtHostName.Text;
            jsonItem.MqttPort = txtPort.Text;
            jsonItem.MqttUserName = pwdControl.UserName.Encrypt();
            jsonItem.MqttPassword = pwdControl.Password.Encrypt();
            jsonItem.BrokerUseTLS = tlsOptionsInputControl1.UseTls;
            jsonItem.BrokerCertPath = tlsOptionsInputControl1.CertificatePath;
            jsonItem.BrokerCertPassphrase = tlsOptionsInputControl1.Passphrase.Encrypt();
        }

        private void txtHostName_TextChanged(object sender, EventArgs e)
        {
            // Any edit, including one made by ReadFromJson or the TLS toggle, marks the fields as
            // changed since they were loaded.
            autoPopulated = false;
            mainForm.UpdateIcons();
        }

        private void txtPort_TextChanged(object sender, EventArgs e)
        {
            autoPopulated = false;
            mainForm.UpdateIcons();
        }

        private void tlsOptionsInputControl1_TlsCheckedChanged(object sender, EventArgs e)
        {
            // Only the two listed ports are swapped, so a custom port survives a TLS toggle.
            // Example: 5672 with TLS turned on becomes 5671, and 5671 with TLS turned off becomes
            // 5672. Setting the text raises txtPort_TextChanged, which clears autoPopulated.
            List<string> brokerPorts = ["5671", "5672"];
            if (!brokerPorts.Contains(txtPort.Text)) return;

            txtPort.Text = tlsOptionsInputControl1.UseTls ? "5671" : "5672";
        }
    }
}
