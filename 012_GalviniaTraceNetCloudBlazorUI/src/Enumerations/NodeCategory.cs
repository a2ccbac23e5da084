namespace Galvinia.TraceNetCloud.BlazorUI.Enumerations;

public enum NodeCategory
{
    /// <summary>
    /// Site is 0, the value of an unset NodeCategory. None sits near the end, not at 0.
    /// </summary>
    Site,
    Swordfish,
    Location,
    NetworkDevice,
    Bridge,
    Panel,
    Controller,
    Device,
    Circuit,
    Sensor,
    Remove,
    None,
    // The gateway is the site node of the tree (NetworkNodeType.Swordfish is Site).
    Gateway = Site,
    Repeater
}
