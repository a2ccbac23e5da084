/*
 * Holds one isometric drawing's id, name and PDF bytes. Clear resets them and leaves an empty byte
 * array rather than null.
 */
namespace Galvinia.TraceNetCloud.BlazorUI.Models;

    public class IsometricPdfView 
    {
        public long IsoId { get; set; }
        public string? IsoName { get; set; }        
        public byte[]? Pdf { get; set; }
       
        public void Clear()
        {
            IsoId = 0;
            IsoName = null;
            Pdf = new byte[0];
        }
        
    }
