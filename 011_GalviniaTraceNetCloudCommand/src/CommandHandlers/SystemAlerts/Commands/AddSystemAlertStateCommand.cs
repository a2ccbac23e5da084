/*
 * Immutable description of one alert state change: the item it concerns, the alert's type, state
 * and severity, and when the event happened as a DateTimeOffset.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.Enumerations.SystemAlerts;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.SystemAlerts.Commands;

public class AddSystemAlertStateCommand : ICommand
{
    /// <summary>
    /// Parameter names differ from the property names: alertType and alertState become
    /// SystemAlertType and SystemAlertState.
    /// </summary>
    public AddSystemAlertStateCommand(
        string associatedItem,
        SystemAlertType alertType,
        SystemAlertState alertState,
        SystemAlertSeverity systemAlertSeverity,
        DateTimeOffset eventDate)
    {
        AssociatedItem = associatedItem;
        SystemAlertType = alertType;
        SystemAlertState = alertState;
        SystemAlertSeverity = systemAlertSeverity;
        EventDate = eventDate;
    }

    public string AssociatedItem { get; }
    public SystemAlertType SystemAlertType { get; }
    public SystemAlertState SystemAlertState { get; }
    public SystemAlertSeverity SystemAlertSeverity { get; }
    public DateTimeOffset EventDate { get; }
}
