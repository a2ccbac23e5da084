/*
 * Broker connection values exposed as IAppSettings.MessageBrokerSettings. They cover the host,
 * port and credentials, two intervals in seconds capped at 65535 by ushort, a TLS flag and
 * certificate fields.
 */
namespace Galvinia.TraceNetCloud.Core.Configuration.Settings;

public class MessageBrokerSettings
{
    public string HostName { get; set; } = null!;
    public int Port { get; set; }
    public string UserName { get; set; } = null!;
    public string Password { get; set; } = null!;
    public ushort NetworkRecoveryIntervalSeconds { get; set; }
    public ushort HeartbeatIntervalSeconds { get; set; }
    public bool UseTls { get; set; }
    public string CertPath { get; set; } = null!;
    public string CertPassphrase { get; set; } = null!;
}
