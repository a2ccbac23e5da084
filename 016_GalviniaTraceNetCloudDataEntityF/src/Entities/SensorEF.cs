/*
 * Entity for a named, typed sensor with an availability flag and a registration status. It also
 * carries the created and last-updated audit columns.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;
using Galvinia.TraceNetCloud.Data.EntityFramework.Interfaces;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Entities;

public class SensorEF : ITrackCreated, ITrackUpdated
{
    [Key]
    public Guid SensorId { get; set; }

    /// <summary>
    /// Both SensorName and SensorType lack defaults and are [Required], so each must be assigned
    /// before saving.
    /// </summary>
    [Required]
    [Column(TypeName = "nvarchar(1028)")]
    public string SensorName { get; set; }

    [Required]
    [Column(TypeName = "nvarchar(32)")]
    public string SensorType { get; set; }

    /// <summary>
    /// New sensors start out available unless this is set otherwise.
    /// </summary>
    public bool IsAvailable { get; set; } = true;

    // ITrackCreated
    [Column(TypeName = "nvarchar(16)")]
    public string CreatedBy { get; set; }
    public DateTimeOffset CreatedDate { get; set; }

    // ITrackUpdated
    [Column(TypeName = "nvarchar(32)")]
    public string RegistrationStatus { get; set; }
    /// <summary>
    /// Unlike CreatedBy, this has no Column attribute, so its SQL type is left to the provider's
    /// default string mapping.
    /// </summary>
    public string LastUpdatedBy { get; set; }
    public DateTimeOffset? LastUpdatedDate { get; set; }
}
