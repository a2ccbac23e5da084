using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.Util.Interfaces;


namespace Galvinia.TraceNetCloud.BlazorUI.Services;

/// <summary>
/// This is a quick way to pass a IReceiverServiceSettings a object to the common BaseDataService object,
/// and it is pulled from the BlazorUISettings.
/// </summary>
public class ApplicationSettingsProvider : IApplicationSettingsProvider
{
    public ApplicationSettingsProvider(IGenesisServerSettingsProvider genesisServerSettingsProvider)
    {
        // The BlazorUI settings section serves as the receiver settings for the shared base data
        // service.
        ReceiverServiceSettings = genesisServerSettingsProvider.GetConfigSettings().BlazorUISettings;
    }

    public IReceiverServiceSettings ReceiverServiceSettings { get; }
}
