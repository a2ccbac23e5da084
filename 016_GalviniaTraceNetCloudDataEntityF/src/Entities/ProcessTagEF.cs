/*
 * Entity for a named process tag with an optional termination date. It carries the created and
 * last-updated audit columns.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;
using Galvinia.TraceNetCloud.Data.EntityFramework.Interfaces;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Entities;

public class ProcessTagEF : ITrackCreated, ITrackUpdated
{
    [Key]
    public Guid ProcessTagId { get; set; }

    /// <summary>
    /// Name has no default, unlike most text fields in these entities, and [Required] makes its
    /// column non-null, so it must be set before saving.
    /// </summary>
    [Required]
    [Column(TypeName = "nvarchar(1028)")]
    public string Name { get; set; }

    /// <summary>
    /// Null while no termination date is recorded.
    /// </summary>
    public DateTimeOffset? TerminateDate { get; set; }

    // ITrackCreated
    [Column(TypeName = "nvarchar(16)")]
    public string CreatedBy { get; set; }
    public DateTimeOffset CreatedDate { get; set; }

    // ITrackUpdated
    [Column(TypeName = "nvarchar(16)")]
    public string LastUpdatedBy { get; set; }
    public DateTimeOffset? LastUpdatedDate { get; set; }
}
