/*
 * Declares the last updater and last update time, which may be null.
 */
using System;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Interfaces
{
    public interface ITrackUpdated
    {
        string LastUpdatedBy { get; set; }
        DateTimeOffset? LastUpdatedDate { get; set; }
    }
}
