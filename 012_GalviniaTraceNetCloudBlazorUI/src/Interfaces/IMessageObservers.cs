using Galvinia.TraceNetCloud.BlazorUI.API.EventMessages;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces.Observers;

namespace Galvinia.TraceNetCloud.BlazorUI.Interfaces;

/// <summary>
/// Singleton observers (Services/MessageObservers) that keep the query caches current from the
/// event hubs; each registers with its hubs when built and unregisters on Dispose.
/// </summary>
public interface IAlarmStateUpdatedMessageObserver : IEventObserver<AlarmStateUpdatedMessage>, IDisposable
{
}

public interface IPanelChangedMessageObserver : IEventObserver<PanelChangedMessage>, IDisposable
{
}

public interface IControllerChangedMessageObserver : IEventObserver<ControllerChangedMessage>, IDisposable
{
}

public interface IDeviceRegistrationChangedMessageObserver : IEventObserver<DeviceRegistrationChangedMessage>, IDisposable
{
}

public interface ISettingChangedMessageObserver : IEventObserver<SettingChangeMessage>, IEventObserver<AlarmStateUpdatedMessage>, IEventObserver<NewReadingMessage>, IDisposable
{
}
