/*
 * Exposes a device's settings grouped by setting type and then by byte index, plus a generic
 * domain-event raise that needs a SecretKey.
 */
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;

namespace Galvinia.TraceNetCloud.Domain.Entities;

public interface IHaveIndexedSettings<TSettingType> where TSettingType : Enum
{
    Guid DeviceId { get; }

    IReadOnlyDictionary<TSettingType, IReadOnlyDictionary<byte, SettingBase<TSettingType>>> IndexedSettings { get; }

    void RaiseDomainEvent<TDomainEvent>(SecretKey key, TDomainEvent domainEvent) where TDomainEvent : IDomainEvent;
}
