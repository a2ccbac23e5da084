/*
 * Checks whether the RabbitMQ broker accepts a connection and records the result as the RabbitMQ
 * connectivity alert. Broker settings are read once at construction. Each run builds a fresh
 * connection factory with decrypted credentials and TLS options, asks RabbitHelper.CanConnect for
 * a yes or no, and records that through the base class.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using RabbitMQ.Client;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Configuration.Settings;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.Enumerations.SystemAlerts;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.Util.Helpers;

namespace Galvinia.TraceNetCloud.HealthMonitor.Monitors;

public class BrokerHealthMonitor : HealthMonitorBase
{
    private const string AssociatedItem = "RabbitMQ";

    private readonly MessageBrokerSettings _messageBrokerSettings;

    public BrokerHealthMonitor(
        ILogHelper logHelper,
        IServiceScopeFactory serviceScopeFactory,
        IGenesisServerSettingsProvider genesisServerSettingsProvider)
        : base(logHelper, serviceScopeFactory)
    {
        // Read only here, so settings changed after the monitor is created are not seen by later
        // runs.
        _messageBrokerSettings = genesisServerSettingsProvider.GetAppSettings().MessageBrokerSettings;
    }

    protected override Task RunHealthCheckInternal()
    {
        // Port, heartbeat and recovery interval come straight from settings, the last two
        // converted from seconds. TLS is on only when UseTls is set, with the host name as the
        // expected server name.
        ConnectionFactory? connectionFactory = new()
        {
            HostName = _messageBrokerSettings.HostName,
            Port = _messageBrokerSettings.Port,
            UserName = _messageBrokerSettings.UserName.Decrypt(),
            Password = _messageBrokerSettings.Password.Decrypt(),
            AutomaticRecoveryEnabled = false,
            NetworkRecoveryInterval = TimeSpan.FromSeconds(_messageBrokerSettings.NetworkRecoveryIntervalSeconds),
            RequestedHeartbeat = TimeSpan.FromSeconds(_messageBrokerSettings.HeartbeatIntervalSeconds),
            Ssl = new SslOption() 
            {
                Enabled = _messageBrokerSettings.UseTls, 
                ServerName = _messageBrokerSettings.HostName,
                CertPath = _messageBrokerSettings.CertPath,
                CertPassphrase = _messageBrokerSettings.CertPassphrase.Decrypt()
            }
        };

        var canConnect = RabbitHelper.CanConnect(connectionFactory);

        EvaluateBrokerHealth(canConnect);

        return Task.CompletedTask;
    }

    private void EvaluateBrokerHealth(bool canConnect)
    {
        // A failure sets the alert Active, the state the web UI lists; a successful connection
        // sets it Inactive.
        var alertState = canConnect ? SystemAlertState.Inactive : SystemAlertState.Active;

        // Severity is High in both states; only the state separates success from failure.
        RecordSystemAlertState(AssociatedItem, SystemAlertType.RabbitMQConnectivity, alertState,
            SystemAlertSeverity.High);
    }


}
