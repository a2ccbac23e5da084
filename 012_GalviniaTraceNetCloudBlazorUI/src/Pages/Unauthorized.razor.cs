/*
 * Shows a fixed, centered Unauthorized heading and a message suggesting a different login at
 * /Unauthorized. The page has no parameters or state and no Authorize attribute of its own.
 */
namespace Galvinia.TraceNetCloud.BlazorUI.Pages
{
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;

    /// <summary>
    /// The unauthorized page.
    /// </summary>
    [Route("/Unauthorized")]
    public class Unauthorized : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<header class=\"text-center\"><h1 class=\"text-danger\">Unauthorized</h1></header>\r\n");
            builder.AddMarkupContent(1, "<div class=\"text-center p-3\"><p>Sorry, you are not authorized to reach this page. You may need to log in as a different user.</p></div>");
        }
    }
}
