/*
 * An IFocusCircuit whose start and stop methods do nothing; FocusModeParameters carries an
 * interval and a timeout, both in seconds, from its primary constructor.
 */
namespace Galvinia.TraceNetCloud.BlazorUI.Models;

using System;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;

public class FocusCircuit : IFocusCircuit
{
    public Guid CircuitId { get; set; }
    public void FocusModeStarted(Guid circuitId, FocusModeParameters parameters)
    {
    }

    public void FocusModeStopped(Guid circuitId)
    {
    }
}

public class FocusModeParameters(int intervalSeconds, int timeoutSeconds)
{
    public int IntervalSeconds { get; set; } = intervalSeconds;
    public int TimeoutSeconds { get; set; } = timeoutSeconds;
}
