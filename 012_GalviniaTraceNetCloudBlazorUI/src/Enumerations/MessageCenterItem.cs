/*
 * Kinds of item the message center lists; ActiveAlarm is value 0 and so the default.
 */
namespace Galvinia.TraceNetCloud.BlazorUI.Enumerations;

public enum MessageCenterItem
{
    ActiveAlarm,
    AcknowledgedAlarm,
    CommsError
}
