/*
 * String constants whose values equal their names via nameof, so New is "New". Renaming a member
 * therefore changes its value.
 */
namespace Galvinia.TraceNetCloud.Core.Constants;

public static class AlarmStateTypes
{
    public const string New = nameof(New);
    public const string Acknowledging = nameof(Acknowledging);
    public const string Acknowledged = nameof(Acknowledged);
    public const string Cleared = nameof(Cleared);
    public const string Unacknowledged = nameof(Unacknowledged);
}
