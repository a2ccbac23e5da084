/*
 * Entity for a named snapshot with a timestamp, an icon and a color, plus audit columns. Its Notes
 * list exists only in memory; EF Core neither stores nor loads it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;
using Galvinia.TraceNetCloud.Data.EntityFramework.Interfaces;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Entities;

public class SystemSnapshotEF : ITrackCreated, ITrackUpdated
{
    [Key]
    public Guid SnapshotId { get; set; }
    /// <summary>
    /// No initializer, so this holds default(DateTimeOffset) until assigned.
    /// </summary>
    public DateTimeOffset Timestamp { get; set; }

    [Column(TypeName = "nvarchar(1028)")]
    public string SnapshotName { get; set; } = "";
    /// <summary>
    /// Icon has no Column attribute, so its SQL type is left to the provider's default string
    /// mapping.
    /// </summary>
    public string Icon { get; set; } = "";
    [Column(TypeName = "nvarchar(32)")]
    public string Color { get; set; } = "";

    /// <summary>
    /// [NotMapped] keeps EF Core from persisting this list. It starts empty on every loaded
    /// snapshot, and notes added to it are not saved through this entity.
    /// </summary>
    [NotMapped]
    public virtual IList<NotesEF> Notes { get; set; } = new List<NotesEF>();


    // ITrackCreated
    [Column(TypeName = "nvarchar(16)")]
    public string CreatedBy { get; set; }
    public DateTimeOffset CreatedDate { get; set; }

    // ITrackUpdated
    [Column(TypeName = "nvarchar(16)")]
    public string LastUpdatedBy { get; set; }
    public DateTimeOffset? LastUpdatedDate { get; set; }
}
