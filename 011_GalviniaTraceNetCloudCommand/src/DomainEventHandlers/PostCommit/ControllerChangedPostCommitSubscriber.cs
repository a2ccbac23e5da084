/*
 * Notifies a REST endpoint when a controller is created or deleted. Handle logs the event and
 * returns early for either event type when its ControllerId is Guid.Empty. Otherwise it casts the
 * event to ICreateControllerChangedMessage to build the payload. It then posts that payload to
 * v1/event/controllerchanged through RestHelper.SendRestMessageAsync.
 */
using System;
using System.Collections.Generic;
using RestSharp;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Command.Helpers;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Events.Controllers;
using Galvinia.TraceNetCloud.Domain.Interfaces;
using Galvinia.Util.Interfaces;

namespace Galvinia.TraceNetCloud.Command.DomainEventHandlers.PostCommit;

public class ControllerChangedPostCommitSubscriber : IPostCommitDomainEventSubscriber
{
    private readonly IApplicationSettingsProvider _applicationSettingsProvider;
    private readonly ILogHelper _logHelper;

    private readonly IAppSettings _genesisServerAppSettings;

    private static readonly IEnumerable<Type> _supportedEventTypes = new List<Type>
    {
        typeof(ControllerCreatedEvent),
        typeof(ControllerDeletedEvent)
    };

    public ControllerChangedPostCommitSubscriber(IGenesisServerSettingsProvider genesisServerSettingsProvider , IApplicationSettingsProvider applicationSettingsProvider, ILogHelper logHelper)
    {
        _genesisServerAppSettings = genesisServerSettingsProvider.GetAppSettings();
        _applicationSettingsProvider = applicationSettingsProvider;
        _logHelper = logHelper;
    }

    public void Handle(IDomainEvent domainEvent)
    {
        _logHelper.LogTrace($"{domainEvent.GetType().Name} was received by {GetType().Name}");
        // The switch compares the short type name, and each case guard casts only after that name
        // has matched; events whose name matches neither case fall through to the send.
        switch (domainEvent.GetType().Name)
        {
            case "ControllerCreatedEvent" when ((ControllerCreatedEvent)domainEvent).ControllerId == Guid.Empty:
            case "ControllerDeletedEvent" when ((ControllerDeletedEvent)domainEvent).ControllerId == Guid.Empty:
                return;
        }
        var client = new RestClient(_genesisServerAppSettings.RestUrl);
        _logHelper.LogTrace($"Created client: {client}");
        // Every event reaching this line must implement ICreateControllerChangedMessage, otherwise
        // the cast throws InvalidCastException.
        var dto = ((ICreateControllerChangedMessage)domainEvent).ToControllerChangedMessage();
        RestHelper.SendRestMessageAsync(_genesisServerAppSettings, _applicationSettingsProvider.ReceiverServiceSettings, _logHelper, "v1/event/controllerchanged", dto);
    }

    /// <summary>
    /// Returns the static list itself rather than a copy, so all callers share one instance.
    /// </summary>
    public IEnumerable<Type> SupportedEventTypes => _supportedEventTypes;
}
