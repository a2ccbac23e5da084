/*
 * Pairs a Unit with its value, which is kept as text.
 */
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
namespace Galvinia.TraceNetCloud.Dalrevik.Model
{
    public class UnitValue
       {
        public UnitValue(Unit unit, string value)
        {
            Unit = unit;
            Value = value;
        }

        public Unit Unit { get; }

        public string Value { get; }

        /// <summary>
        /// Builds a new instance on every read, with Unit.None and an empty string.
        /// </summary>
        public static UnitValue Empty => new(Unit.None, string.Empty);
    }
}
