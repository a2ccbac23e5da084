/*
 * Immutable request to create a panel. It carries the panel's id, name, bridge id and device type,
 * a dictionary of creation settings keyed by DeviceCreationSettings with untyped object values,
 * and an optional location.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Panels.Commands;

public class AddNewPanelCommand : ICommand
{
    /// <summary>
    /// locationId defaults to null, so callers may leave out the location and LocationId will be
    /// null.
    /// </summary>
    public AddNewPanelCommand(Guid panelId, string panelName, Guid bridgeId, DeviceType panelType, Dictionary<DeviceCreationSettings, object> settings, Guid? locationId = null)
    {
        PanelId = panelId;
        PanelName = panelName;
        BridgeId = bridgeId;
        PanelType = panelType;
        // The caller's dictionary reference is kept as is, so later changes the caller makes to it
        // show through Settings.
        Settings = settings;
        LocationId = locationId;
    }

    public Guid PanelId { get; }
    public string PanelName { get; }
    public Guid BridgeId { get; }
    public Guid? LocationId { get; }
    public DeviceType PanelType { get; }
    public Dictionary<DeviceCreationSettings, object> Settings { get; }
}
