/*
 * Holds one circuit's name, number and RtdCount value.
 */
namespace Galvinia.TraceNetCloud.BlazorUI.Models
{
    public class NodeCircuitSetting
    {
        public string Name { get; set; }
        public int Number { get; set; }
        public int RtdCount { get; set; }
    }
}
