namespace Galvinia.TraceNetCloud.BlazorUI.Enumerations;

public enum NodeCategory
{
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
    None
}
