/*
 * Key that only this assembly can create, through a private constructor and an internal factory.
 */
namespace Galvinia.TraceNetCloud.Domain.Entities;

public class SecretKey
{
    private SecretKey() { }
    internal static SecretKey Create() => new();
}
