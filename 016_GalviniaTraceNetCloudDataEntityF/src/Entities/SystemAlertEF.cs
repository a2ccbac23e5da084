/*
 * Entity for a system alert: when it occurred, the item it concerns, and its type, state and
 * severity held as text. It also carries the creation audit columns.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;
using Galvinia.TraceNetCloud.Data.EntityFramework.Interfaces;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Entities;

public class SystemAlertEF : ITrackCreated
{
    [Key]
    public long SystemAlertId { get; set; }

    /// <summary>
    /// Defaults to the UTC time at construction when not assigned.
    /// </summary>
    public DateTimeOffset OccurredAt { get; set; } = DateTimeOffset.UtcNow;

    /// <summary>
    /// No initializer, so this stays null unless assigned.
    /// </summary>
    [Column(TypeName = "nvarchar(1024)")]
    public string AssociatedItem { get; set; }

    /// <summary>
    /// Type, state and severity all default to "None", so unset values are stored as that text
    /// rather than null.
    /// </summary>
    [Column(TypeName = "nvarchar(48)")]
    public string SystemAlertType { get; set; } = "None";

    [Column(TypeName = "nvarchar(48)")]
    public string SystemAlertState { get; set; } = "None";

    [Column(TypeName = "nvarchar(48)")]
    public string SystemAlertSeverity { get; set; } = "None";

    // ITrackCreated
    [Column(TypeName = "nvarchar(16)")]
    public string CreatedBy { get; set; }
    public DateTimeOffset CreatedDate { get; set; }
}
