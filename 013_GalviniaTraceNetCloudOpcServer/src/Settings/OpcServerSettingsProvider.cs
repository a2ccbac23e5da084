/*
 * Exposes the receiver settings taken from the OpcServerSettings part of the Genesis server
 * configuration.
 */
using Galvinia.TraceNetCloud.Core.Configuration;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.Util.Interfaces;
using Galvinia.Util.RabbitMQ;

namespace Galvinia.TraceNetCloud.OpcServer.Settings;

public class OpcServerSettingsProvider : IApplicationSettingsProvider
{
    public OpcServerSettingsProvider(IGenesisServerSettingsProvider genesisServerSettingsProvider)
    {
        // Read once at construction; because the provider is registered as a singleton, this value
        // is kept for the lifetime of the process.
        ReceiverServiceSettings = genesisServerSettingsProvider
            .GetConfigSettings()
            .OpcServerSettings;
    }

    public IReceiverServiceSettings ReceiverServiceSettings { get; }
}
