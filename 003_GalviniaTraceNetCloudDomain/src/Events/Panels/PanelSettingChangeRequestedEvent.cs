/*
 * Records a requested change to a panel setting. It holds the panel identity, the setting type and
 * index, the current and requested values, and a unit string. It can produce a setting-change
 * message with the same shape as the sensor setting-change events.
 */
using System;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;

namespace Galvinia.TraceNetCloud.Domain.Events.Panels;

public class PanelSettingChangeRequestedEvent : DomainEventBase<PanelSettingChangeRequestedEvent>, ICreateSettingChangeMessage
{
    public PanelSettingChangeRequestedEvent(Guid panelId, string panelName, EmbryxPanelSetting settingType, byte settingIndex, 
        string currentValue, string requestedValue, string unit)
    {
        PanelId = panelId;
        PanelName = panelName;
        // Panels get no external id here: the field is always the empty string, so the message's
        // ExternalId is empty for every panel request.
        ExternalId = string.Empty;
        SettingType = settingType;
        SettingIndex = settingIndex;
        CurrentValue = currentValue;
        RequestedValue = requestedValue;
        Unit = unit;
    }

    public Guid PanelId { get; }
    public string PanelName { get; }
    /// <summary>
    /// Fixed text, so every message from this event reports DeviceType "Panel".
    /// </summary>
    public string DeviceType => "Panel";
    public string ExternalId { get; }
    public EmbryxPanelSetting SettingType { get; }
    public byte SettingIndex { get; }
    public string CurrentValue { get; }
    public string RequestedValue { get; }
    public string Unit { get; }

    /// <summary>
    /// Maps PanelId and PanelName to the generic DeviceId and DeviceName, converts Unit with
    /// ToDisplayUnit, and writes SettingType as its enum name. SettingIndex is not part of the
    /// message.
    /// </summary>
    public object ToSettingChangeMessage()
    {
        return new
        {
            DeviceId = PanelId,
            DeviceName = PanelName,
            DeviceType,
            ExternalId,
            SettingType = SettingType.ToString(),
            Unit = Unit.ToDisplayUnit(),
            CurrentValue,
            RequestedValue
        };
    }
}
