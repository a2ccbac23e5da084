/*
 * Declares a panel subtype of PanelEF that adds no members of its own.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Entities
{
    public class NGC30PanelEF : PanelEF
    {
        public NGC30PanelEF() { }
    }
}
