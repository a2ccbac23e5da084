/*
 * Declares a panel subtype of PanelEF that adds no members of its own.
 */
using Microsoft.EntityFrameworkCore;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Entities
{
    public class NGC40PanelEF : PanelEF
    {
        public NGC40PanelEF() { }
    }
}
