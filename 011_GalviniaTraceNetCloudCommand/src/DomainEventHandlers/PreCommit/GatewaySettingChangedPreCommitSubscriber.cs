/*
 * Forwards a requested gateway setting change as a message queued before commit. It follows the
 * controller setting handler: the setting type's metadata filters out read-only settings, converts
 * the value, and supplies subject and property. Unlike that handler, the message carries no object
 * group or object id, only the gateway resolved from the event's ExternalId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Domain.Events.NetworkDevices;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Attributes;

namespace Galvinia.TraceNetCloud.Command.DomainEventHandlers.PreCommit;

public class GatewaySettingChangedPreCommitSubscriber : IPreCommitDomainEventSubscriber
{
    private readonly IGatewayIdProvider _gatewayIdProvider;
    private readonly IEmbryxMessageCollector _messageCollector;
    private readonly ISiteIdProvider _siteIdProvider;
    private static readonly IEnumerable<Type> _supportedEventTypes = new List<Type>
    {
        typeof(GatewaySettingChangeRequestedEvent),
    };

    /// <summary>
    /// ToList gives each caller a new list, so the shared static list cannot be changed through
    /// this property.
    /// </summary>
    public IEnumerable<Type> SupportedEventTypes { get { return _supportedEventTypes.ToList(); } }

    public GatewaySettingChangedPreCommitSubscriber(
       IEmbryxMessageCollector messageCollector,
       IGatewayIdProvider gatewayIdProvider,
       ISiteIdProvider siteIdProvider)
    {
        _messageCollector = messageCollector;
        _gatewayIdProvider = gatewayIdProvider;
        _siteIdProvider = siteIdProvider;
    }
    public void Handle(IDomainEvent domainEvent)
    {
        // The type test is against NetworkDeviceSettingChangeRequestedEvent, so any event of that
        // type or a subtype passes here, whatever the listed supported type.
        if(domainEvent is not NetworkDeviceSettingChangeRequestedEvent settingChangeEvent) return;

        var metaData = settingChangeEvent.SettingType.GetAttributeOfType<EmbryxSettingMetadataAttribute>();

        if(metaData.Permission == SettingPermission.ReadOnly)
        {
            return;
        }

        // The value is converted with OldSettingUnit, so the unit comes from the current setting
        // rather than from the request.
        var payload = new EmbryxPayload(metaData.ToEmbryxMessageData(settingChangeEvent.RequestedValue, settingChangeEvent.OldSettingUnit));

        // Object group and object id are left null. A missing TopicProperty becomes an empty
        // string, and device index is 0.
        _messageCollector.EnqueueMessage(new EmbryxMessage(_gatewayIdProvider.GetGatewayId(settingChangeEvent.ExternalId), null,
            null, metaData.TopicSubject, metaData.TopicProperty ?? "", JsonConvert.SerializeObject(payload), 0));
    }

} // GatewaySettingChangedPreCommitSubscriber
