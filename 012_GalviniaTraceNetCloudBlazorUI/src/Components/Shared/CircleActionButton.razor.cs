/*
 * Renders a circular button that forwards clicks to the parent's ActionButtonClicked delegate
 * unless Updating is true; a non-blank Value adds a left border.
 */
using Microsoft.AspNetCore.Components;
using System;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;

namespace Galvinia.TraceNetCloud.BlazorUI.Components.Shared
{
  public partial class CircleActionButton : ComponentBase
  {
    [Parameter]
    public bool Updating { get; set; }

    [Parameter]
    public string Text { get; set; } = string.Empty;

    [Parameter]
    public string Value { get; set; } = string.Empty;

    [Parameter]
    public string Icon { get; set; } = string.Empty;

    [Parameter]
    public ButtonAction ActionButtonName { get; set; }
    
    [Parameter]
    public Action ActionButtonClicked { get; set; }
    
    [Parameter]
    public string IconColor { get; set; } = string.Empty;

    /// <summary>
    /// Gives the border-left class only when Value has visible text, so an empty or whitespace-only
    /// Value draws no divider.
    /// </summary>
    private string valueBorderCss
    {
      get
      {
        if (!string.IsNullOrWhiteSpace(Value))
          return "border-left";
        else
          return "";
      }
    }

    private void OnButtonClicked()
    {
      // Clicks are dropped while Updating is true, so the parent's action is not invoked during an
      // update.
      if (!Updating)
      {
        ActionButtonClicked();
      }
    }
  }
}
