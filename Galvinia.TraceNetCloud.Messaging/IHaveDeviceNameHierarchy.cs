namespace Galvinia.TraceNetCloud.Messaging;

/// <summary>
/// Names of a device's place in the site hierarchy; a level the device does not sit under is null or empty.
/// </summary>
public interface IHaveDeviceNameHierarchy
{
    string SiteName { get; }
    string LocationName { get; }
    string BridgeName { get; }
    string PanelName { get; }
    string ControllerName { get; }
    string CircuitName { get; }
}
