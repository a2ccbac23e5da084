/*
 * Declares the creator's name and creation timestamp, with offset, for tracked entities.
 */
using System;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Interfaces
{
    public interface ITrackCreated
    {
        string CreatedBy { get; set; }
        DateTimeOffset CreatedDate { get; set; }
    }
}
