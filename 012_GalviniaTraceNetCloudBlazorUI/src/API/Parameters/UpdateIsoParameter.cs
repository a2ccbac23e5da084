/*
 * Request shape pairing an iso's long id with a name; the name stays "None" when the body omits
 * it.
 */
namespace Galvinia.TraceNetCloud.BlazorUI.API.Parameters;

public class UpdateIsoParameter
{
    public long IsoId { get; set; }

    public string IsoName { get; set; } = "None";
}
