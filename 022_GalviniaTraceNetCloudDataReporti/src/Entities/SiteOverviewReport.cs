/*
 * Maps a row of rpt.SiteOverviewReport, pairing a circuit and its optional panel with display
 * names, tinyint flags and three alarm counts.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Galvinia.TraceNetCloud.Data.Reporting.Entities
{
    [Table(nameof(SiteOverviewReport), Schema = "rpt")]
    public class SiteOverviewReport
    {
        [Key]
        public long Id { get; set; }
                
        /// <summary>
        /// Nullable to match the migration that allowed NULL in this column; rows without a panel
        /// carry null here.
        /// </summary>
        public Guid? PanelId { get; set; }

		[Column(TypeName = "nvarchar(1024)")]
        public string PanelName { get; set; } = string.Empty;

        [Column(TypeName = "nvarchar(50)")]
        public string ExternalId { get; set; } = string.Empty;

        public Guid CircuitId { get; set; }

        [Column(TypeName = "nvarchar(1024)")]
        public string CircuitName { get; set; } = string.Empty;

        public int CircuitNumber { get; set; }		

		[Column(TypeName = "nvarchar(1024)")]
        public string LocationName { get; set; } = string.Empty;

        [Column(TypeName = "nvarchar(1024)")]
        public string ProcessTagName { get; set; } = string.Empty;

		/// <summary>
		/// Like IsDisabled and LockoutTagOut, this is an int property over a tinyint column, so its
		/// values must lie between 0 and 255.
		/// </summary>
		[Column(TypeName = "tinyint")]
        public int  CommError { get; set; }

        public int NumberOfActiveAlarms { get; set; }

        public int NumberOfPendingAlarms { get; set; }

        public int NumberOfAcknowledgedAlarms { get; set; }

        [Column(TypeName = "tinyint")]
        public int  IsDisabled { get; set; }

        [Column(TypeName = "tinyint")]
        public int  LockoutTagOut { get; set; }
    }
}
