/*
 * Holds a DialogOpen flag; OpenModal and CloseModal set it and call StateHasChanged so the modal
 * re-renders.
 */
using Microsoft.AspNetCore.Components;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.Shared
{
  public partial class ConfigurationLink : ComponentBase
  {
    public bool DialogOpen { get; set; }

    public void CloseModal(bool accepted)
    {
      DialogOpen = false;
      StateHasChanged();
    }

    public void OpenModal()
    {
      DialogOpen = true;
      StateHasChanged();
    }
  }
}
