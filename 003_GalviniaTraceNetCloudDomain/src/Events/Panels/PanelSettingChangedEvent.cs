/*
 * Records a panel setting that has taken a new value, with its old and new values. Its
 * setting-change message uses the same fields as the requested-change event, so both can be
 * handled by one consumer shape.
 */
using System;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;

namespace Galvinia.TraceNetCloud.Domain.Events.Panels;

public class PanelSettingChangedEvent : DomainEventBase<PanelSettingChangedEvent>, ICreateSettingChangeMessage
{
    public PanelSettingChangedEvent(Guid panelId, string panelName, EmbryxPanelSetting settingType, byte settingIndex, 
        string oldValue, string newValue, string unit)
    {
        PanelId = panelId;
        PanelName = panelName;
        ExternalId = string.Empty;
        SettingType = settingType;
        SettingIndex = settingIndex;
        OldValue = oldValue;
        NewValue = newValue;
        Unit = unit;
    }

    public Guid PanelId { get; }
    public string PanelName { get; }
    public string DeviceType => "Panel";
    public string ExternalId { get; }
    public EmbryxPanelSetting SettingType { get; }
    public byte SettingIndex { get; }
    public string OldValue { get; }
    public string NewValue { get; }
    public string Unit { get; }

    /// <summary>
    /// Both CurrentValue and RequestedValue are set to NewValue, and OldValue is not sent. For
    /// example, old "5" and new "8" yield a message with both fields "8". SettingIndex is omitted,
    /// and Unit passes through ToDisplayUnit.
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
            CurrentValue = NewValue,
            RequestedValue = NewValue
        };
    }
}
