/*
 * Constructing this type constructs the five message observers it takes as parameters. Its body is
 * empty, so the parameters serve only to force that construction. The alarm, controller and device
 * registration observers register with their hubs in their constructors, so building this type
 * starts them listening.
 */
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces.Observers;

namespace Galvinia.TraceNetCloud.BlazorUI.Services.MessageObservers
{
    public class MessageObserverPreloader(
        IAlarmStateUpdatedMessageObserver alarmStateUpdatedMessageObserver,
        IPanelChangedMessageObserver panelChangedMessageObserver,
        IControllerChangedMessageObserver controllerChangedMessageObserver,
        IDeviceRegistrationChangedMessageObserver deviceRegistrationChangedMessageObserver,
        ISettingChangedMessageObserver settingChangedMessageObserver) : IMessageObserverPreloader
    {
    }
}
