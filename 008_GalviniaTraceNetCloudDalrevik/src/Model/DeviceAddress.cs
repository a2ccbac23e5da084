/*
 * An ExternalId record that converts implicitly from a string through StringHexadecimal16 and back
 * to its Value string.
 */
using Galvinia.TraceNetCloud.Core.UtilityTypes.String.Hexadecimal;

namespace Galvinia.TraceNetCloud.Dalrevik.Model;

public record DeviceAddress : ExternalId
{
    public DeviceAddress(StringHexadecimal Value) : base(Value) { }
    
    public static implicit operator DeviceAddress(string value)
    {
        return new DeviceAddress(new StringHexadecimal16(value));
    }

    public static implicit operator string(DeviceAddress value)
    {
        return value.Value;
    }
}
