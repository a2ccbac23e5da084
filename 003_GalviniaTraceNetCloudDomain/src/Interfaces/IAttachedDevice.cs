/*
 * Marks a type that exposes a BonefishId Guid and nothing else.
 */
namespace Galvinia.TraceNetCloud.Domain.Interfaces;

public interface IAttachedDevice
{
    Guid BonefishId { get; }
}
