/*
 * Immutable record of one drive's name with its total and available space, kept exactly as the
 * constructor receives them, with no check on null names, negative sizes or available space
 * exceeding total space.
 */
namespace Galvinia.TraceNetCloud.Core.ValueObjects
{
    public class ValueDiskDriveStat
    {
        public ValueDiskDriveStat(string driveName, long totalSpace, long availableSpace)
        {
            DriveName = driveName;
            TotalSpace = totalSpace;
            AvailableSpace = availableSpace;
        }

        public string DriveName { get; }
        public long TotalSpace { get; }
        public long AvailableSpace { get; }
    }

}
