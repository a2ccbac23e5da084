/*
 * Renders a navigation button that, when clicked, reports its own ActionName to the parent through
 * ActionNameChanged; SelectedPane is passed in alongside it.
 */
using Microsoft.AspNetCore.Components;
using System.Threading.Tasks;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.Shared
{
  public partial class CircleNavigationButton : ComponentBase
  {
    [Parameter]
    public string Text { get; set; }

    [Parameter]
    public string Icon { get; set; }

    [Parameter]
    public NavigationOption ActionName { get; set; }

    [Parameter]
    public NavigationOption SelectedPane { get; set; }

    [Parameter]
    public EventCallback<NavigationOption> ActionNameChanged { get; set; }

    private async Task OnButtonClicked()
    {
      // Awaiting the callback lets the parent's handler finish before the click completes.
      await ActionNameChanged.InvokeAsync(ActionName);
    }
  }
}
