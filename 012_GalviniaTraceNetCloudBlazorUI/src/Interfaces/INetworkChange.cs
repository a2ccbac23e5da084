/*
 * One pending edit to a network node's setting, holding original and updated values and an update
 * status. ApplyChange returns an optional Guid and Undo reports success. SaveChangeAsync is the
 * asynchronous save step, and OnUpdateStatusChanged signals status changes.
 */
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;
using Galvinia.TraceNetCloud.BlazorUI.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;

namespace Galvinia.TraceNetCloud.BlazorUI.Interfaces;

public interface INetworkChange
{
    string Message { get; }
    string Icon { get; }
    string ErrorMessage { get; }
    Action OnUpdateStatusChanged { get; set; }
    UpdatingStatus UpdatingStatus { get; }
    NodeData Node { get; }
    ChangeType Type { get; }
    ConfigurationSetting OriginalSetting { get; }
    string OriginalValue { get; }
    string UpdatedValue { get; set; }

    Guid? ApplyChange();
    bool Undo();

    Task SaveChangeAsync();
}
