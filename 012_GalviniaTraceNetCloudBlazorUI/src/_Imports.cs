/*
 * An empty component: its render method adds nothing to the builder.
 */
using global::Microsoft.AspNetCore.Components;
namespace Galvinia.TraceNetCloud.BlazorUI
{
    public class _Imports : ComponentBase
    {
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
        }
    }
}
