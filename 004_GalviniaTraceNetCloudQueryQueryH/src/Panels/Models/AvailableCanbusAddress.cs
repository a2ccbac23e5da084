/*
 * A value type that pairs a byte slot number with a canbus address string.
 */
namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Panels.Models
{
    public struct AvailableCanbusAddress
    {
        public byte SlotNumber { get; set; }
        public string CanbusAddress { get; set; }
    }
    
}
