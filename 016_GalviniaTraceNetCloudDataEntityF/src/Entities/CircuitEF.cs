/*
 * Maps a circuit with a Guid key, a number and name, and an availability flag. Each circuit has a
 * required link to its controller and optional links to a limiter device and a process tag.
 * Creation and update tracking come from ITrackCreated and ITrackUpdated.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Galvinia.TraceNetCloud.Data.EntityFramework.Interfaces;
using Microsoft.EntityFrameworkCore;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Entities
{
    public class CircuitEF : ITrackCreated, ITrackUpdated
    {
        [Key]
        public Guid CircuitId { get; set; }

        public int CircuitNumber { get; set; }

        [Column(TypeName = "nvarchar(1028)")]
        public string CircuitName { get; set; } = "";

        public bool IsAvailable { get; set; } = true;

        /// <summary>
        /// Non-nullable foreign key, so each circuit belongs to one controller;
        /// ControllerEF.Circuits is the other side of this link.
        /// </summary>
        public Guid ControllerId { get; set; }
        public virtual ControllerEF Controller { get; set; }

        /// <summary>
        /// Nullable, so a circuit can be stored with no limiter; the limiter is itself a
        /// ControllerEF row.
        /// </summary>
        public Guid? LimiterDeviceId { get; set; }
        public virtual ControllerEF LimiterDevice { get; set; }

        /// <summary>
        /// Nullable, so a process tag is optional.
        /// </summary>
        public Guid? ProcessTagId { get; set; }
        public virtual ProcessTagEF ProcessTag { get; set; }

        [Column(TypeName = "nvarchar(16)")]
        public string CreatedBy { get; set; }

        public DateTimeOffset CreatedDate { get; set; }

        [Column(TypeName = "nvarchar(16)")]
        public string RegistrationStatus { get; set; }

        public string LastUpdatedBy { get; set; }

        public DateTimeOffset? LastUpdatedDate { get; set; }
    }
}
