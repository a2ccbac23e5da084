/*
 * Declares a check that compares a calculated low/high temperature pair with a set point and
 * returns a yes/no result.
 */
using Galvinia.TraceNetCloud.VirtualControllerServer.Models;

namespace Galvinia.TraceNetCloud.VirtualControllerServer.Definitions
{
    public interface ISetPointEvaluationStrategy
    {
        bool Evaluate((UnitValue Low, UnitValue High) calculatedTemperatures, UnitValue setPointUnitValue);
    }
}
