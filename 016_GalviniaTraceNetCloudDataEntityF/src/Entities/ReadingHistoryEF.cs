/*
 * Stores a reading in compact form: ExternalId, unit and reading type are numeric codes rather
 * than text, and it has no audit fields.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Entities;

public class ReadingHistoryEF
{
    /// <summary>
    /// Explicit SQL types fix each column: bigint for the ids, float for the value and tinyint for
    /// the byte codes.
    /// </summary>
    [Key]
    [Column(TypeName = "bigint")]
    public long ReadingId { get; set; }

    [Column(TypeName = "bigint")]
    public long ExternalId { get; set; }

    [Column(TypeName = "float")]
    public double ReadingValue { get; set; }

    /// <summary>
    /// Defaults to the UTC time at construction when not assigned.
    /// </summary>
    public DateTimeOffset OccurredAt { get; set; } = DateTimeOffset.UtcNow;

    [Column(TypeName = "tinyint")]
    public byte Unit { get; set; }

    [Column(TypeName = "tinyint")]
    public byte ReadingType { get; set; }

    [Column(TypeName = "tinyint")]
    public byte DeviceIndex { get; set; }
}
