/*
 * Immutable command naming one controller setting to revert, by device Guid and typed setting,
 * with the target value and unit. The constructor only stores its arguments.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Controllers.Commands;

public class RevertControllerSettingCommand : ICommand
{
    public RevertControllerSettingCommand(
        Guid deviceId,
        EmbryxControllerSetting settingType,
        object value,
        string unit)
    {
        DeviceId = deviceId;
        SettingType = settingType;
        Value = value;
        Unit = unit;
    }

    public Guid DeviceId { get; }
    public EmbryxControllerSetting SettingType { get; }
    
    /// <summary>
    /// Value is an untyped object, so the command places no limit on its type. Whoever consumes it
    /// must know what each setting type expects.
    /// </summary>
    public object Value { get; }
    public string Unit { get; }
}
