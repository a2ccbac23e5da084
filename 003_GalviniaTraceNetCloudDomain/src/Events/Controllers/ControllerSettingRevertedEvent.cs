/*
 * Records that a requested controller setting change was reverted. It holds the controller's
 * identity, the setting, the current and requested values and the unit. ToSettingTimeoutAppMessage
 * turns the event into a short informational app notice.
 */
using System;
using Galvinia.TraceNetCloud.Domain.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;

namespace Galvinia.TraceNetCloud.Domain.Events.Controllers;

public class ControllerSettingRevertedEvent
    : DomainEventBase<ControllerSettingRevertedEvent>
    , ICreateSettingTimeoutAppMessage
{
    public ControllerSettingRevertedEvent(Guid controllerId, string controllerName, string externalId,
        EmbryxControllerSetting settingType, string currentValue, string requestedValue, string unit, byte deviceIndex)
    {
        this.ControllerId = controllerId;
        this.ControllerName = controllerName;
        this.ExternalId = externalId;
        this.SettingType = settingType;
        this.CurrentValue = currentValue;
        this.RequestedValue = requestedValue;
        this.Unit = unit;
    }

    public Guid ControllerId { get; }
    public string ControllerName { get; }
    public string ExternalId { get; }
    public EmbryxControllerSetting SettingType { get; }
    public string CurrentValue { get; }
    public string RequestedValue { get; }
    public string Unit { get; }

    /// <summary>
    /// The header is always "Timed Out" and the priority "Info". For a controller named Boiler 1,
    /// MessageText reads "Boiler 1 " followed by the setting's enum name and " change timed out". A
    /// null name leaves a leading space.
    /// </summary>
    public object ToSettingTimeoutAppMessage()
    {
        return new
        {
            MessageHeader = $"Timed Out",
            MessagePriority = "Info",
            MessageText = $"{this.ControllerName} {this.SettingType} change timed out"
        };
    }
}
