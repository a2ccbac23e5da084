/*
 * Domain entity for one system alert, naming the associated item along with its type, state,
 * severity and time of occurrence. Every property has a public setter, so the alert can be changed
 * after creation.
 */
using Galvinia.TraceNetCloud.Core.Enumerations.SystemAlerts;
using System;
using Galvinia.TraceNetCloud.Core.Domain;

namespace Galvinia.TraceNetCloud.Domain.Entities.SystemAlerts;

public class SystemAlert : DomainEntityBase
{
    public SystemAlert(string associatedItem, SystemAlertType systemAlertType, SystemAlertState systemAlertState,
        SystemAlertSeverity systemAlertSeverity, DateTimeOffset eventDate)
    {
        AssociatedItem = associatedItem;
        SystemAlertType = systemAlertType;
        SystemAlertState = systemAlertState;
        SystemAlertSeverity = systemAlertSeverity;
        OccurredAt = eventDate;
    }

    public string AssociatedItem { get; set; }

    public SystemAlertType SystemAlertType { get; set; }

    public SystemAlertState SystemAlertState { get; set; }

    public SystemAlertSeverity SystemAlertSeverity { get; set; }

    public DateTimeOffset OccurredAt { get; set; }

    /// <summary>
    /// Only forwards to the constructor. Unlike Reading.CreateNew it raises no event, and eventDate
    /// is stored as OccurredAt.
    /// </summary>
    public static SystemAlert CreateNew(string associatedItem, SystemAlertType systemAlertType, SystemAlertState systemAlertState,
        SystemAlertSeverity systemAlertSeverity, DateTimeOffset eventDate)
    {
        return new SystemAlert(associatedItem, systemAlertType, systemAlertState, systemAlertSeverity, eventDate);
    }
}
