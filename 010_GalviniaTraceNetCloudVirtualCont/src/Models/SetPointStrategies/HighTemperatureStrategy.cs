/*
 * Decides whether a high-temperature alarm is active by converting the set point into the unit of
 * the calculated high reading and comparing the two.
 */
using Galvinia.TraceNetCloud.Dalrevik.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Helper;
using Galvinia.TraceNetCloud.VirtualControllerServer.Definitions;

namespace Galvinia.TraceNetCloud.VirtualControllerServer.Models.SetPointStrategies
{
    public class HighTemperatureStrategy : ISetPointEvaluationStrategy
    {
        public bool Evaluate((UnitValue Low, UnitValue High) calculatedTemperatures, UnitValue setPointUnitValue)
        {
            var targetUnit = calculatedTemperatures.High.Unit.UnitFromEmbryxString();
            var originalSetPointUnit = setPointUnitValue.Unit.UnitFromEmbryxString();


            var convertedSetPoint = UnitConverter.Convert(setPointUnitValue.Value, originalSetPointUnit, targetUnit);
            // The comparison is strict: a high of 80 against a converted set point of 80 stays
            // inactive, while 80.1 activates.
            return calculatedTemperatures.High.Value > convertedSetPoint;
        }
    }
}
