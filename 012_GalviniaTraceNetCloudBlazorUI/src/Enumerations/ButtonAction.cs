/*
 * Actions a button can trigger; Enable is value 0 and therefore the default for an unset field.
 */
namespace Galvinia.TraceNetCloud.BlazorUI.Enumerations;

public enum ButtonAction
{
    Enable,
    Disable,
    ForceOn,
    ForceOff,
    LoadShed,
    SetAsSpare,
    SetHeaterPercentage,
    UpdateSettings,
    Export,
    Upload
}
