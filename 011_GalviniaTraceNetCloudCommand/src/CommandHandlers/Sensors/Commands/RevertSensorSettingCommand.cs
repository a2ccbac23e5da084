/*
 * Names a device, one sensor setting type, and a value and unit for that setting. Value is an
 * untyped object, so this class does not fix its runtime type.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Sensors.Commands;

public class RevertSensorSettingCommand : ICommand
{
    public RevertSensorSettingCommand(Guid deviceId, EmbryxSensorSetting settingType, object value, string unit)
    {
        DeviceId = deviceId;
        SettingType = settingType;
        Value = value;
        Unit = unit;
    }

    public Guid DeviceId { get; }
    public EmbryxSensorSetting SettingType { get; }
    public object Value { get; }
    public string Unit { get; }
}
