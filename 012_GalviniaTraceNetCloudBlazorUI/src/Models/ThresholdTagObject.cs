/*
 * Holds one threshold tag's type, label and floating-point value.
 */
namespace Galvinia.TraceNetCloud.BlazorUI.Models;

public class ThresholdTagObject
{
    public string Type { get; set; }
    public string Label { get; set; }
    public float Value { get; set; }
}
