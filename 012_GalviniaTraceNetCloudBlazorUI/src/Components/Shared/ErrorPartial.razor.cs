/*
 * Code-behind holding one nullable error message passed in by the parent.
 */
using Microsoft.AspNetCore.Components;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.Shared
{
    public partial class ErrorPartial : ComponentBase
    {
        [Parameter]
        public string? ErrorMessage { get; set; }
    }
}
