/*
 * Declares a panel subtype of PanelEF whose only added member is an external id string of up to 16
 * characters.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Entities
{
    public class GenesisPanelEF : PanelEF
    {
        [Column(TypeName = "nvarchar(16)")]
        public string ExternalId { get; set; } = "";
    }
}
