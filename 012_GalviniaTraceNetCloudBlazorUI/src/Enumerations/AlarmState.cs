/*
 * Alarm states. Active is value 0, so an unset field reads as Active, not Normal.
 */
namespace Galvinia.TraceNetCloud.BlazorUI.Enumerations;

public enum AlarmState
{ 
    Active,
    Acknowledging,
    Acknowledged,
    HasCommunicationIssue,
    Normal
}
