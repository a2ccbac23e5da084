/*
 * Tracks focus-mode participants. Register and Unregister manage them, while BeginFocusMode and
 * EndFocusMode start and end a session. ActiveFocusModes and FocusModeIsActive report active
 * circuit ids, and two Action slots signal updates and stops per participant.
 */
using Galvinia.TraceNetCloud.BlazorUI.Models;

namespace Galvinia.TraceNetCloud.BlazorUI.Interfaces;

public interface IFocusModeManager
{
    Action<IFocusCircuit> FocusModeUpdate { get; set; }
    Action<IFocusCircuit> StopFocusModeUpdate { get; set; }

    IEnumerable<Guid> ActiveFocusModes { get; }

    void FetchSetting(Guid circuitId);

    void FetchReading(Guid circuitId);

    void Register(IFocusCircuit focusCircuit);

    void BeginFocusMode(IFocusCircuit focusCircuit, FocusModeParameters parameters);

    void EndFocusMode(IFocusCircuit focusCircuit);

    void Unregister(IFocusCircuit focusCircuit);

    bool FocusModeIsActive(Guid circuitId);
}
