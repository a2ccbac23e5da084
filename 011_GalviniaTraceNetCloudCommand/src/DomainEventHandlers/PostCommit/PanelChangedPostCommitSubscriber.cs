/*
 * Sends panel creation, rename and deletion to a REST endpoint after commit. Handle logs the event
 * and converts it through ICreatePanelChangedMessage.ToPanelChangedMessage into the payload. It
 * posts the payload to v1/event/panelchanged via RestHelper.SendRestMessageAsync, with the server
 * settings read once in the constructor.
 */
using System;
using System.Collections.Generic;
using RestSharp;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Command.Helpers;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Events.Panels;
using Galvinia.TraceNetCloud.Domain.Interfaces;
using Galvinia.Util.Interfaces;

namespace Galvinia.TraceNetCloud.Command.DomainEventHandlers.PostCommit;

public class PanelChangedPostCommitSubscriber : IPostCommitDomainEventSubscriber
{
    private readonly IApplicationSettingsProvider _applicationSettingsProvider;
    private readonly IAppSettings _genesisServerAppSettings;
    private readonly ILogHelper _logHelper;

    private static readonly IEnumerable<Type> _supportedEventTypes = new List<Type>
    {
        typeof(PanelCreatedEvent),
        typeof(PanelRenamedEvent),
        typeof(PanelDeletedEvent)
    };

    public PanelChangedPostCommitSubscriber(IGenesisServerSettingsProvider genesisServerSettingsProvider, IApplicationSettingsProvider applicationSettingsProvider, ILogHelper logHelper)
    {
        _genesisServerAppSettings = genesisServerSettingsProvider.GetAppSettings();
        _applicationSettingsProvider = applicationSettingsProvider;
        _logHelper = logHelper;
    }

    /// <summary>
    /// There is no type check here, so callers must route only events that implement
    /// ICreatePanelChangedMessage; any other event makes the cast on the payload line throw
    /// InvalidCastException.
    /// </summary>
    public void Handle(IDomainEvent domainEvent)
    {
        _logHelper.LogTrace($"{domainEvent.GetType().Name} was received by {GetType().Name}");
        var client = new RestClient(_genesisServerAppSettings.RestUrl);
        _logHelper.LogTrace($"Created client: {client}");
        var dto = ((ICreatePanelChangedMessage)domainEvent).ToPanelChangedMessage();
        RestHelper.SendRestMessageAsync(_genesisServerAppSettings, _applicationSettingsProvider.ReceiverServiceSettings, _logHelper, "v1/event/panelchanged", dto);
    }

    /// <summary>
    /// The static list is returned as is, so every caller gets the same instance.
    /// </summary>
    public IEnumerable<Type> SupportedEventTypes => _supportedEventTypes;
}
