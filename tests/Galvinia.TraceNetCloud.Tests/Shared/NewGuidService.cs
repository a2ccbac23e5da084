using Galvinia.TraceNetCloud.Core.Interface;

namespace Galvinia.TraceNetCloud.Tests.Shared;

/// <summary>
/// Plain new Guids in place of the product's sequential ones, which come from a Windows API.
/// </summary>
public sealed class NewGuidService : IIdentityGenerationService
{
    public Guid GenerateNewGuid() => Guid.NewGuid();
}
