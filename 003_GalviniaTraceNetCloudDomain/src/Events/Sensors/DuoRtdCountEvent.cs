/*
 * Immutable event pairing a circuit setting type and a circuit address with an RTD count; the base
 * ToString writes the setting as its enum name.
 */
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Domain.Events.Sensors
{
    public class DuoRtdCountEvent : DomainEventBase<DuoRtdCountEvent>
    {
        public DuoRtdCountEvent(EmbryxCircuitSetting settinType, string circuitAddress, int rtdCount)
        {
            SettinType = settinType;
            CircuitAddress = circuitAddress;
            RtdCount = rtdCount;
        }

        public string CircuitAddress { get; }
        public int RtdCount { get; }
        public EmbryxCircuitSetting SettinType { get; }
    }
}
