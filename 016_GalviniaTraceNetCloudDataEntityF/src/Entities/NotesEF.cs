/*
 * Entity for a text note linked to a device through DeviceId. It carries the created and
 * last-updated audit columns that ITrackCreated and ITrackUpdated require.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;
using Galvinia.TraceNetCloud.Data.EntityFramework.Interfaces;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Entities;

public class NotesEF : ITrackCreated, ITrackUpdated
{
    [Key]
    public long NoteId { get; set; }

    public Guid DeviceId { get; set; }
    
    /// <summary>
    /// The default "None" means a note built without text still stores a value rather than null.
    /// </summary>
    [Column(TypeName = "nvarchar(max)")]
    public string NoteText { get; set; } = "None";

    // ITrackCreated
    [Column(TypeName = "nvarchar(16)")]
    public string CreatedBy { get; set; }
    public DateTimeOffset CreatedDate { get; set; }

    // ITrackUpdated
    [Column(TypeName = "nvarchar(16)")]
    public string LastUpdatedBy { get; set; }
    /// <summary>
    /// Nullable, so a note that has never been updated can leave this empty.
    /// </summary>
    public DateTimeOffset? LastUpdatedDate { get; set; }
}
