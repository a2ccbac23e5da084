using Microsoft.AspNetCore.Components;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.Shared
{
    public partial class HeaterPercentageSign : ComponentBase
    {
    }
}
