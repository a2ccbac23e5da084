/*
 * Handles CircuitSettingChangedEvent without queuing any device message. Handle only passes the
 * event and the injected controller repository to
 * CircuitSettingTransmogrifier.TransmogrifyHighAlarm, the same helper the change-requested
 * subscriber calls.
 */
using Galvinia.TraceNetCloud.Command.Helpers;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Events.Circuits;
using Galvinia.TraceNetCloud.Domain.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Galvinia.TraceNetCloud.Command.DomainEventHandlers.PreCommit;

public class CircuitSettingChangedPreCommitSubscriber(IControllerRepository controllerRepository) : IPreCommitDomainEventSubscriber
{
    private static readonly IEnumerable<Type> _supportedEventTypes = new List<Type> { typeof(CircuitSettingChangedEvent) };

    /// <summary>
    /// Returns a fresh copy of the static list.
    /// </summary>
    public IEnumerable<Type> SupportedEventTypes => _supportedEventTypes.ToList();

    public void Handle(IDomainEvent domainEvent)
    {
        // Any other event type returns without touching the repository.
        if (domainEvent is not CircuitSettingChangedEvent settingChangedEvent) return;
        // Check if HighAlarm setting, if so, modify upsteam controller's ExtraAlarmInfo

        CircuitSettingTransmogrifier.TransmogrifyHighAlarm(settingChangedEvent, controllerRepository);
    }
}
