/*
 * Base panel entity that NVentPanelEF, RtdPodEF and SteamPanelEF extend without adding columns. It
 * stores a name, who created it and when, an optional link to a network device, and the
 * controllers attached to the panel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;
using Galvinia.TraceNetCloud.Data.EntityFramework.Interfaces;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Entities;

public class PanelEF : ITrackCreated
{
    [Key]
    public Guid PanelId { get; set; }

    /// <summary>
    /// Defaults to an empty string, so Name is never null on a newly built panel.
    /// </summary>
    [Column(TypeName = "nvarchar(1028)")]
    public string Name { get; set; } = "";

    // ITrackCreated
    [Column(TypeName = "nvarchar(16)")]
    public string CreatedBy { get; set; }
    public DateTimeOffset CreatedDate { get; set; }

    // NetworkDevice
    public Guid? NetworkDeviceId { get; set; }

    public virtual NetworkDeviceEF NetworkDevice { get; set; }

    // Controllers
    public virtual IList<ControllerEF> Controllers { get; set; } = new List<ControllerEF>();
}
