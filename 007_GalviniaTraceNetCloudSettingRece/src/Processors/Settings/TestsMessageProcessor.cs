/*
 * Forwards messages whose Subject is exactly "tests" to the settings processor, one at a time per
 * instance, and ignores every other subject.
 */
using Galvinia.Util.Interfaces.Processors;
using Galvinia.Util.Interfaces.Processors.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.SettingReceiver.Processors.Settings;

public class TestsMessageProcessor : ITestsMessageProcessor
{
    private readonly ISettingsMessageProcessor _settingsMessageProcessor;
    private readonly object _lock = new();


    public TestsMessageProcessor(ISettingsMessageProcessor settingsMessageProcessor)
    {
        _settingsMessageProcessor = settingsMessageProcessor;
    }

    public void ProcessMessage(EmbryxMessage message)
    {
        // The lock belongs to the instance, so it only serializes calls made on this same
        // instance.
        lock (_lock)
        {
            // string.Equals is ordinal and case-sensitive, so "Tests" is not forwarded.
            if (message.Subject.Equals("tests"))
            {
                _settingsMessageProcessor.ProcessMessage(message);
            }
        }
    }
}
