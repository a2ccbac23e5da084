/*
 * Entity for one measured value with its source ExternalId, unit, reading type and device index.
 * Unit and type are stored as text, and it carries the creation audit columns.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;
using Galvinia.TraceNetCloud.Data.EntityFramework.Interfaces;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Entities;

public class ReadingEF : ITrackCreated
{
    [Key]
    public long ReadingId { get; set; }

    /// <summary>
    /// ExternalId is text here, up to 16 characters.
    /// </summary>
    [Column(TypeName = "nvarchar(16)")]
    public string ExternalId { get; set; } = "";

    public double Value { get; set; }

    /// <summary>
    /// Takes the UTC time at which the object is constructed, so an unset OccurredAt still gets a
    /// timestamp.
    /// </summary>
    public DateTimeOffset OccurredAt { get; set; } = DateTimeOffset.UtcNow;
    
    [Column(TypeName = "nvarchar(32)")]
    public string Unit { get; set; } = "";

    [Column(TypeName = "nvarchar(48)")]
    public string ReadingType { get; set; } = "None";

    /// <summary>
    /// A byte, so DeviceIndex is limited to 0–255.
    /// </summary>
    public byte DeviceIndex { get; set; }

    // ITrackCreated
    [Column(TypeName = "nvarchar(16)")]
    public string CreatedBy { get; set; }
    public DateTimeOffset CreatedDate { get; set; }
}
