/*
 * Runs environment checks for a diagnostic Windows Forms control: SQL Server databases, the
 * RabbitMQ broker, Windows services and memory figures from WMI. The constructor builds one
 * settings provider and hands it to the connection string tester, so both read the same
 * configuration. Each check returns its findings as tuples or lists wrapped in a Task for the
 * caller to display. Connection strings and broker credentials go through the Decrypt extension
 * before they are used to connect.
 */
namespace Galvinia.TraceNetCloud.DiagnosticTool.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Management;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using Microsoft.Data.SqlClient;
    using RabbitMQ.Client;
    using RabbitMQ.Client.Exceptions;
    using Galvinia.TraceNetCloud.Core.Configuration;
    using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
    using Galvinia.TraceNetCloud.Core.Configuration.Settings;
    using Galvinia.TraceNetCloud.Core.Database;
    using Galvinia.TraceNetCloud.Core.Extensions;
    using Galvinia.TraceNetCloud.Core.Utilities;
    using Galvinia.TraceNetCloud.Core.ValueObjects;
    using Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork;

    public class TestControl : UserControl
    {
        /// <summary>
        /// Static, so every TestControl shares one provider and each new instance replaces it,
        /// while the tester built alongside keeps the provider it was given.
        /// </summary>
        private static IGenesisServerSettingsProvider _genesisServerSettingsProvider;
        protected IConnectionStringTester _connectionStringValidator;
        private System.ComponentModel.IContainer components;

        public TestControl()
        {
            this.InitializeComponent();

            _genesisServerSettingsProvider = new GenesisServerSettingsProvider();
            _connectionStringValidator = new ConnectionStringTester(_genesisServerSettingsProvider);
        }

        /// <summary>
        /// Validate Databases
        /// </summary>
        public async Task<List<(string, string)>> ValidateDatabases()
        {
            List<(string, string)> results = new List<(string, string)>();
            GenesisServerConnectionStrings connectionStrings = _genesisServerSettingsProvider.GetAppSettings().ConnectionStrings;

            // Hack required to allow the UI to load slowly - otherwise nothing will show in the UI
            // until all databases are processed
            string message = null;
            // Every property of the connection strings object is read by reflection as one
            // database's connection string, so adding a property adds a check.
            foreach(var prop in connectionStrings.GetType().GetProperties())
            {
                // The tester runs on a thread-pool task with the value as stored, and its out
                // message becomes the status paired with this database.
                await Task.Run(() => _connectionStringValidator.TryTestConnectionString(out message, prop.GetValue(connectionStrings).ToString()));
                var conn = new SqlConnection(prop.GetValue(connectionStrings).ToString().Decrypt());
                // Type 0 rows in sys.database_files are data files, and ExecuteScalar returns the
                // first column of the first row, so one data file path is read.
                var cmd = new SqlCommand()
                {
                    Connection = conn,
                    CommandText = "select physical_name from sys.database_files where type = 0",
                };
                var dbFilename = string.Empty;
                // If opening or querying fails, the exception is swallowed and dbFilename stays
                // empty, so the entry still gets added with no path.
                try
                {
                    conn.Open();

                    dbFilename = (string)cmd.ExecuteScalar();

                    conn.Close();
                }
                catch
                {
                    conn.Dispose();
                }
                // The file path is appended directly to the decrypted connection string with no
                // separator, and the tester's message is the second item.
                results.Add((prop.GetValue(connectionStrings).ToString().Decrypt() + dbFilename, message)); 
            }


            return results;
        }

        /// <summary>
        /// Runs synchronously on the caller's thread and wraps the finished result, so awaiting it
        /// does not move the connection attempt off the UI thread.
        /// </summary>
        public Task<(bool, string, int, string)> TestMQTT()
        {
            (bool, string, int, string) resultantData = new();
            MessageBrokerSettings msgBrokerSettings = _genesisServerSettingsProvider.GetAppSettings().MessageBrokerSettings;
            ConnectionFactory factory = new ConnectionFactory()
            {
                HostName = msgBrokerSettings.HostName,
                Port = msgBrokerSettings.Port,
                UserName = msgBrokerSettings.UserName.Decrypt(),
                Password = msgBrokerSettings.Password.Decrypt(),
                VirtualHost = "/",
                Ssl = new SslOption()
                {
                    Enabled = msgBrokerSettings.UseTls,
                    ServerName = msgBrokerSettings.HostName,
                    CertPath = msgBrokerSettings.CertPath,
                    CertPassphrase = msgBrokerSettings.CertPassphrase.Decrypt(),
                }
            };

            try
            {
                // Opening a connection and a channel exercises host, port, credentials and TLS
                // settings; both are disposed at once, and Item1 is true only if neither call
                // throws.
                using (var connection = factory.CreateConnection())
                using (var channel = connection.CreateModel())
                    resultantData.Item1 = true;
            }
            catch (BrokerUnreachableException bue)
            {
                // An unreachable broker ends the same way as any other failure: Item1 false and
                // Item2 the exception message.
                resultantData.Item1 = false;
                resultantData.Item2 = bue.Message;
            }
            catch (Exception e)
            {
                resultantData.Item1 = false;
                resultantData.Item2 = e.Message;
            }

            // Port and host are filled in whether or not the test succeeded, so the caller can
            // show what was tried; Item2 stays null on success.
            resultantData.Item3 = factory.Port;
            resultantData.Item4 = factory.HostName;

            return Task.FromResult(resultantData);
        }

        /// <summary>
        /// Passes the service names straight to the shared utility and returns its statistics
        /// unchanged.
        /// </summary>
        public async Task<List<ValueServiceStats>> GetServicesStats(HashSet<string> receiverServices) => await WindowsServiceUtilities.GetServiceStats(receiverServices);

        public Task<List<int>> GetSystemResourceStats()
        {
            ManagementObjectSearcher mos = new ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem");
            ManagementObjectCollection moc = mos.Get();
            List<int> retVal = new List<int>();
            // Each Win32_OperatingSystem instance adds four values in fixed order: total visible
            // memory, free physical memory, total virtual memory, free virtual memory.
            foreach (ManagementObject mo in moc)
            {
                retVal.Add(int.Parse(mo["TotalVisibleMemorySize"].ToString() ?? "--"));
                retVal.Add(int.Parse(mo["FreePhysicalMemory"].ToString() ?? "--"));
                retVal.Add(int.Parse(mo["TotalVirtualMemorySize"].ToString() ?? "--"));
                retVal.Add(int.Parse(mo["FreeVirtualMemory"].ToString() ?? "--"));
            }

            return Task.FromResult(retVal);
        }

        protected override void Dispose(bool disposing)
        {
            // components is only disposed during explicit disposal, not from the finalizer path,
            // and only once InitializeComponent has created it.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }
    }
}
