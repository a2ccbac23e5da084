/*
 * Contract that supplies new Guid values, so callers can swap how identities are produced.
 */
using System;

namespace Galvinia.TraceNetCloud.Core.Interface
{
    public interface IIdentityGenerationService
    {
        Guid GenerateNewGuid();
    }
}
