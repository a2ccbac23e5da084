/*
 * Declares a calculation that reduces a list of readings to one pair of values: a steam
 * temperature and a return temperature.
 */
using System.Collections.Generic;
using Galvinia.TraceNetCloud.VirtualControllerServer.Models;

namespace Galvinia.TraceNetCloud.VirtualControllerServer.Definitions
{
    public interface ITemperatureCalculationStrategy
    {
        (UnitValue SteamTemperature, UnitValue ReturnTemperature) CalculateTemperature(List<Reading> readings);
    }
}
