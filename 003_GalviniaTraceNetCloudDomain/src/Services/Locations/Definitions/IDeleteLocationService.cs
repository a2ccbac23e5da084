/*
 * Declares deleting a location identified by its Guid id.
 */
using System;

namespace Galvinia.TraceNetCloud.Domain.Services.Locations.Definitions
{
    public interface IDeleteLocationService
    {
        void DeleteLocation(Guid locationId);
    }
}
