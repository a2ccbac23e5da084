/*
 * Supplies new Guid values by passing each request to SqlSequentialGuidGenerator.GetNext; the
 * class holds no state.
 */
using System;
using Galvinia.TraceNetCloud.Core.Identity;
using Galvinia.TraceNetCloud.Core.Interface;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Utility
{
    public class SqlIdentityGenerationService : IIdentityGenerationService
    {
        public Guid GenerateNewGuid()
        {
            return SqlSequentialGuidGenerator.GetNext();
        }
    }
}
