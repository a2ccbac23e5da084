/*
 * Entry point for setting messages. Each message is first offered to the shared setting cache, and
 * only when AddOrUpdate returns true is it routed by its external id to one of five type-specific
 * processors. A message that matches no processor is dropped without logging.
 */
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.TraceNetCloud.SettingReceiver.Definitions;
using Galvinia.Util.Interfaces.Processors;
using Galvinia.Util.Interfaces.Processors.Settings;

namespace Galvinia.TraceNetCloud.SettingReceiver.Processors.Settings;

public class SettingsMessageProcessor : ISettingsMessageProcessor
{
    private readonly INetworkDeviceSettingsMessageProcessor _networkDeviceSettingsMessageProcessor;
    private readonly IControllerSettingsMessageProcessor _controllerSettingsMessageProcessor;
    private readonly ICircuitSettingsMessageProcessor _circuitSettingsMessageProcessor;
    private readonly ISensorSettingsMessageProcessor _sensorSettingsMessageProcessor;
    private readonly IPanelSettingsMessageProcessor _panelSettingsMessageProcessor;
    private readonly ISettingCache _settingCache;

    public SettingsMessageProcessor(
        INetworkDeviceSettingsMessageProcessor networkDeviceSettingsMessageProcessor,
        IControllerSettingsMessageProcessor controllerSettingsMessageProcessor,
        ICircuitSettingsMessageProcessor circuitSettingsMessageProcessor,
        ISensorSettingsMessageProcessor sensorSettingsMessageProcessor,
        IPanelSettingsMessageProcessor panelSettingsMessageProcessor,
        ISettingCache settingCache)
    {
        _networkDeviceSettingsMessageProcessor = networkDeviceSettingsMessageProcessor;
        _controllerSettingsMessageProcessor = controllerSettingsMessageProcessor;
        _circuitSettingsMessageProcessor = circuitSettingsMessageProcessor;
        _sensorSettingsMessageProcessor = sensorSettingsMessageProcessor;
        _panelSettingsMessageProcessor = panelSettingsMessageProcessor;
        _settingCache = settingCache;
    }
    public void ProcessMessage(EmbryxMessage message)
    {
        // AddOrUpdate runs before any routing, and a false result skips processing entirely.
        if (_settingCache.AddOrUpdate(message))
        {
            if (SelectSettingProcessor(message, out var embryxMessageProcessor))
            {
                embryxMessageProcessor.ProcessMessage(message);
            }
        }
    }

    private bool SelectSettingProcessor(EmbryxMessage message, out IEmbryxMessageProcessor processor)
    {
        var embryxId = new EmbryxId(message.ExternalId);
        
        // Order matters: the context test must come before the plain controller test, or panel
        // messages would reach the controller processor. For example, a controller id with context
        // "13" or "13" in lower case goes to the panel processor, and a controller id with any
        // other context goes to the controller processor.
        processor = 
            embryxId.IsNetworkDevice()
            ? _networkDeviceSettingsMessageProcessor 
            : embryxId.IsController() && embryxId.ContextId.Equals(19.ToString("X"), StringComparison.InvariantCultureIgnoreCase)
            ? _panelSettingsMessageProcessor
            : embryxId.IsController()
              ? _controllerSettingsMessageProcessor
              : embryxId.IsCircuit()
                ? _circuitSettingsMessageProcessor
                : embryxId.IsSensor()
                  ? _sensorSettingsMessageProcessor
                  : embryxId.IsNetworkDevice()
                    ? _networkDeviceSettingsMessageProcessor
                    : null;
        
        // False means the id is not a network device, controller, circuit or sensor, and the
        // caller then does nothing.
        return processor != null;
    }
}
