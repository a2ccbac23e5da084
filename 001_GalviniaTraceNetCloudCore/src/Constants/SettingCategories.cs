/*
 * Three constants equal to their names, matching the same-named ReadingTypes values.
 */
namespace Galvinia.TraceNetCloud.Core.Constants;

public static class SettingCategories
{
    public const string Temperature = nameof(Temperature);
    public const string Current = nameof(Current);
    public const string GroundCurrent = nameof(GroundCurrent);
}
