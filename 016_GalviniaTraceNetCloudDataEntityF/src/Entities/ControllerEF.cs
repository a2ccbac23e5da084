/*
 * Maps a controller that sits on a network device, may belong to a panel and owns a list of
 * circuits. It holds a name, a type and subtype as strings, and an availability flag. Creation and
 * update tracking come from ITrackCreated and ITrackUpdated.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;
using Galvinia.TraceNetCloud.Data.EntityFramework.Interfaces;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Entities
{
    public class ControllerEF : ITrackCreated, ITrackUpdated
    {
        [Key]
        public Guid ControllerId { get; set; }

        /// <summary>
        /// Nullable, so a controller can exist without a panel.
        /// </summary>
        public Guid? PanelId { get; set; }
        public virtual PanelEF Panel { get; set; }

        /// <summary>
        /// Non-nullable, so each controller points at the network device that hosts it.
        /// </summary>
        public Guid NetworkDeviceId { get; set; }
        public virtual NetworkDeviceEF NetworkDevice { get; set; }

        [Column(TypeName = "nvarchar(1028)")]
        public string Name { get; set; } = "";

        [Column(TypeName = "nvarchar(32)")]
        public string ControllerSubType { get; set; } = "";

        /// <summary>
        /// Starts as an empty list, so circuits can be added to a new controller without a null
        /// check.
        /// </summary>
        public virtual IList<CircuitEF> Circuits { get; set; } = new List<CircuitEF>();
        public bool IsAvailable { get; set; } = true;

        /// <summary>
        /// [Required] makes the column non-nullable, and there is no default, so a controller saved
        /// without a type fails.
        /// </summary>
        [Required]
        [Column(TypeName = "nvarchar(32)")]
        public string ControllerType { get; set; }

        [Column(TypeName = "nvarchar(16)")]
        public string CreatedBy { get; set; }

        public DateTimeOffset CreatedDate { get; set; }

        [Column(TypeName = "nvarchar(16)")]
        public string RegistrationStatus { get; set; }

        public string LastUpdatedBy { get; set; }

        public DateTimeOffset? LastUpdatedDate { get; set; }
    }
}
