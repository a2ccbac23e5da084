/*
 * Focus-mode participant that exposes its circuit id and is told when focus mode starts, with
 * parameters, or stops.
 */
using Galvinia.TraceNetCloud.BlazorUI.Models;

namespace Galvinia.TraceNetCloud.BlazorUI.Interfaces;

public interface IFocusCircuit
{
    Guid CircuitId { get; }

    void FocusModeStarted(Guid circuitId, FocusModeParameters parameters);

    void FocusModeStopped(Guid circuitId);
}
