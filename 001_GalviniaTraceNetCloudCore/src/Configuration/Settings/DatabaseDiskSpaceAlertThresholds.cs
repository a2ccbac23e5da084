/*
 * Positional record of two megabyte thresholds; instances compare by value.
 */
namespace Galvinia.TraceNetCloud.Core.Configuration.Settings;

public record DatabaseDiskSpaceAlertThresholds(int FreeSpaceMBWarning, int FreeSpaceMBCritical);
