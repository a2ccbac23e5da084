/*
 * Request shape carrying a circuit's Guid, a file name and the file contents as a byte array.
 */
using Microsoft.AspNetCore.Http;

namespace Galvinia.TraceNetCloud.BlazorUI.API.Parameters;

public class NewCircuitIso
{
    public Guid circuitId { get; set; }

    public string filename { get; set; }

    public byte[] data { get; set; }

}
