/*
 * Wraps a Guid, with implicit conversions both ways so Guid and DeviceId values can be used in
 * place of each other.
 */
using System;

namespace Galvinia.TraceNetCloud.VirtualControllerServer.Models
{
    public record DeviceId(Guid Value)
    {
        public static implicit operator DeviceId(Guid value) => new DeviceId(value);

        public static implicit operator Guid(DeviceId value) => value.Value;
    }
}
