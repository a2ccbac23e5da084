/*
 * Maps an entity that holds only a Guid key and no other data.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Entities
{
    public class DTMEF
    {
        [Key]
        public Guid DtmId { get; set; }
    }
}
