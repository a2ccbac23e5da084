/*
 * Records a newly reported alarm state for a device and publishes the domain events the new alarm
 * raises. AddAlarmState creates the alarm entity, inserts it into the repository under the device
 * id, and takes the alarm's pending events. It then adds the device's name hierarchy and the
 * current user name to each AlarmStateUpdatedEvent in that list. Finally it hands the whole list
 * to the event collector. Enrichment has to come before Collect, so that the collected events
 * already carry the names.
 */
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Domain.Events.Alarms;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.Alarms.Definitions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Alarms;

namespace Galvinia.TraceNetCloud.Domain.Services.Alarms;

public class AddAlarmStateService : IAddAlarmStateService
{
    private readonly ILogHelper _logHelper;
    private readonly IAlarmRepository _alarmRepository;
    private readonly IUserProvider _userProvider;
    private readonly IDomainEventCollector _domainEventCollector;
    private readonly INameHierarchyCache _nameHierarchyCache;

    public AddAlarmStateService(ILogHelper logHelper, IAlarmRepository alarmRepository, IUserProvider userProvider, IDomainEventCollector domainEventCollector, INameHierarchyCache nameHierarchyCache)
    {
        _logHelper = logHelper;
        _alarmRepository = alarmRepository;
        _userProvider = userProvider;
        _domainEventCollector = domainEventCollector;
        _nameHierarchyCache = nameHierarchyCache;

        _logHelper.LogTrace($"AddAlarmStateService instantiated.");
    }

    public void AddAlarmState(string externalId, Guid deviceId, EmbryxAlarmType alarmType, EmbryxAlarmState alarmState, DateTimeOffset eventDate, byte deviceIndex)
    {
        _logHelper.LogTrace($"AddAlarmState method called with externalId: {externalId}, deviceId: {deviceId}, alarmType: {alarmType}, alarmState: {alarmState}, eventDate: {eventDate}, deviceIndex: {deviceIndex}");

        var alarm = Entities.Alarms.Alarm.CreateNew(externalId, deviceId, alarmType, alarmState, eventDate, deviceIndex);
        _logHelper.LogTrace("New AlarmState created.");

        _alarmRepository.Insert(deviceId, alarm);
        _logHelper.LogTrace("AlarmState inserted into repository.");

        // The pending events are put into a list once, so that the same list is enriched and then
        // collected and List.ForEach can be used on it.
        var pendingEvents = alarm.GetPendingEvents().ToList();
        _logHelper.LogTrace($"Retrieved {pendingEvents.Count} pending domain events from AlarmState.");

        // Add the Device's friendly name and name hierarchy to each domain event prior to collection.
        pendingEvents.ForEach(e =>
        {
            AddDeviceNameHierarchy(domainEvent: e, externalId: externalId);
        });
        _logHelper.LogTrace("Device name hierarchy added to each domain event.");

        _domainEventCollector.Collect(pendingEvents);
        _logHelper.LogTrace("Domain events collected.");
    }

    /// <summary>
    /// Changes the event in place and returns nothing; any other event type is left untouched.
    /// </summary>
    private void AddDeviceNameHierarchy(IDomainEvent domainEvent, string externalId)
    {
        _logHelper.LogTrace("AddDeviceNameHierarchy method called.");

        if (domainEvent is not AlarmStateUpdatedEvent @event)
        {
            _logHelper.LogTrace("Domain event is not AlarmStateUpdatedEvent; exiting method.");
            return;
        }

        _logHelper.LogTrace($"Setting device name hierarchy and user name for domain event with externalId: {externalId}.");
        // The hierarchy is looked up by the alarm's external id, not by deviceId. The user name is
        // whatever the provider returns at collection time.
        @event.SetDeviceNameHierarchy(_nameHierarchyCache.GetDeviceNameHierarchyByExternalId(externalId));
        @event.SetUserName(_userProvider.GetUserName());
        _logHelper.LogTrace("Device name hierarchy and user name set for AlarmStateUpdatedEvent.");
    }
}
