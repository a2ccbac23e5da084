/*
 * Starts or stops open-joining mode when the OpenJoin network device setting changes, queuing the
 * message before commit. The new value is parsed as a boolean. The parsed value picks the "start"
 * or "stop" operation, while the payload value is true in both cases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Events.NetworkDevices;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;

namespace Galvinia.TraceNetCloud.Command.DomainEventHandlers.PreCommit;
public class OpenJoiningModeChangedPreCommitSubscriber : IPreCommitDomainEventSubscriber
{
    private readonly IEmbryxMessageCollector _messageCollector;
    private readonly IGatewayIdProvider _gatewayIdProvider;
    private static readonly IEnumerable<Type> _supportedEventTypes = new List<Type> {
        typeof(NetworkDeviceSettingChangedEvent),
    };

    public OpenJoiningModeChangedPreCommitSubscriber(IEmbryxMessageCollector messageCollector, IGatewayIdProvider gatewayIdProvider)
    {
        _messageCollector = messageCollector;
        _gatewayIdProvider = gatewayIdProvider;
    }

    public void Handle(IDomainEvent domainEvent)
    {
        // Events for any other network device setting are ignored.
        if(domainEvent is not NetworkDeviceSettingChangedEvent e || e.SettingType != EmbryxNetworkDeviceSetting.OpenJoin)
        {
            return;
        }

        // NewValue must not be null, since it is dereferenced directly. "True" or "false" in any
        // letter case parses, while text such as "1" or "yes" fails and nothing is queued.
        if(!(bool.TryParse(e.NewValue!.ToString(), out bool isMode)))
        {
            return;
        }

        var payload = new EmbryxPayload(new EmbryxPayloadData { Value = true});

        var metaData = e.SettingType.EmbryxSettingMetadata();

        // No id is passed to GetGatewayId. TopicSubject and TopicProperty sit in the second and
        // fourth positions, where other handlers put the object group and the subject. The fifth
        // argument is "start" when isMode is true and "stop" when it is false.
        _messageCollector.EnqueueMessage(new EmbryxMessage(_gatewayIdProvider.GetGatewayId(null), metaData.TopicSubject, 
            null, metaData.TopicProperty, isMode ? "start" : "stop", JsonConvert.SerializeObject(payload), 0));
    }

    public IEnumerable<Type> SupportedEventTypes { get { return _supportedEventTypes.ToList(); } }

}
