/*
 * Immutable event holding a circuit setting type and a circuit address with an index and an RTD
 * address; the base ToString writes the setting as its enum name and the two ints as numbers.
 */
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Domain.Events.Sensors
{
    public class DuoRtdMappedEvent : DomainEventBase<DuoRtdMappedEvent>
    {
        public DuoRtdMappedEvent(EmbryxCircuitSetting settinType, string circuitAddress, int index, int rtdAddress)
        {
            SettinType = settinType;
            CircuitAddress = circuitAddress;
            Index = index;
            RtdAddress = rtdAddress;
        }

        public string CircuitAddress { get; }
        public int Index { get; }
        public int RtdAddress { get; }
        public EmbryxCircuitSetting SettinType { get; }
    }
}
