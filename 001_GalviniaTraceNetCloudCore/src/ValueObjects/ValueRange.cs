/*
 * Numeric range whose two bounds each carry a flag saying whether the bound itself belongs to the
 * range; the constructor does not check that MinValue is below MaxValue.
 */
using Newtonsoft.Json.Linq;

namespace Galvinia.TraceNetCloud.Core.ValueObjects
{
    public class ValueRange
    {
        public ValueRange(double minValue, bool minValueInclusive, double maxValue, bool maxValueInclusive)
        {
            MinValue = minValue;
            MinValueInclusive = minValueInclusive;
            MaxValue = maxValue;
            MaxValueInclusive = maxValueInclusive;
        }

        public double MinValue { get; }
        public bool MinValueInclusive { get; }
        public double MaxValue { get; }
        public bool MaxValueInclusive { get; }
        /// <summary>
        /// Spans double.MinValue to double.MaxValue with both ends inclusive, so it covers every
        /// finite double.
        /// </summary>
        public static ValueRange Empty = new ValueRange(double.MinValue, true, double.MaxValue, true);
    }
}
