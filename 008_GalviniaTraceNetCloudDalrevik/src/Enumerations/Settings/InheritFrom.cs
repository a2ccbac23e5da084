namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

/// <summary>
/// This enum indicates where a setting takes its value from.
/// </summary>
public enum InheritFrom : byte
{
    /// <summary>
    /// Values are stored as byte and must stay within 0 to 255.
    /// </summary>
    None = 0,
    Parent = 1,
    ParentInverse = 2,
    Self = 3,
    SelfInverse = 4,
}
