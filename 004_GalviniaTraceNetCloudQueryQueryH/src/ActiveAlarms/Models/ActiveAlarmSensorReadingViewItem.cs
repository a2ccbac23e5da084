/*
 * Holds one timestamped sensor reading, whose init-only values are fixed at construction.
 */
using System;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.ActiveAlarms.Models
{
    public class ActiveAlarmSensorReadingViewItem
    {
        public DateTimeOffset ReadingDate { get; init; }
        public decimal SensorReading { get; init; }
    }
}
