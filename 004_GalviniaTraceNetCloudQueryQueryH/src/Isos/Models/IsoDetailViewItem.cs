/*
 * Dapper fills the id, device, name and stored file paths from dbo.Iso, and the handlers then set
 * IsoImage and IsoThumbnail from downloaded bytes.
 */
using System;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Isos.Models
{
    public class IsoDetailViewItem
    {
        public long IsoId { get; set; }
        public Guid DeviceId { get; set; }
        public string IsoName { get; set; }
        public string IsoFilePath { get; set; }
        public string IsoThumbnailPath { get; set; }
        public byte[] IsoImage { get; set; }
        public byte[] IsoThumbnail { get; set; }
    }
}
