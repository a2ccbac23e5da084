namespace Galvinia.TraceNetCloud.MessageReceiver.Services.Definitions;

/// <summary>
/// Publishes the server time to the devices ("clockSync") once when built and then on a timer.
/// </summary>
public interface IClockSyncService
{
}
