/*
 * Plain settings bag with no logic: database connection strings, MQTT broker address, credentials
 * and TLS certificate, site and URL values, and a few feature flags.
 */
namespace Galvinia.TraceNetCloud.Configurator.Models;

public class Item
{
    public string ConnectionStrings { get; set; }
    public string DefaultConnection { get; set; }
    public string TraceNetIdentityContextConnection { get; set; }
    public string OpcDataConnection { get; set; }
    public string MqttHostName { get; set; }
    /// <summary>
    /// The port is kept as text, so nothing here checks that it is numeric or in range.
    /// </summary>
    public string MqttPort { get; set; }
    public string MqttUserName { get; set; }
    public string MqttPassword { get; set; }
    public bool BrokerUseTLS { get; set; }
    public string BrokerCertPath { get; set; }
    public string BrokerCertPassphrase { get; set; }
    public string ClientSite { get; set; }
    public string BaseUrl { get; set; }
    public string RestUrl { get; set; }
    public bool AlarmNoteRequired { get; set; }
    public bool LoggingEnabled { get; set; }
    public string AllowedOrigins { get; set; }
}
