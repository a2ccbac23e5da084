/*
 * Byte enum of ECM subtypes (controller, controller with limiter, controller without limiter, and
 * limiter alone), all listed for ECM only. C is written as 00, a plain decimal 0, while the others
 * use hex 0x01 to 0x03.
 */
using Galvinia.TraceNetCloud.Dalrevik.Attributes;

namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values
{
    public enum Subtype : byte
    {
        [EmbryxEnumValueMetadata("C", "Controller", 0)]
        [DeviceCompatibility(DeviceType.ECM)]
        C = 00,
        [EmbryxEnumValueMetadata("CL", "Controller and Limiter", 1)]
        [DeviceCompatibility(DeviceType.ECM)]
        CL = 0x01,
        [EmbryxEnumValueMetadata("CH", "Controller design without Limiter", 2)]
        [DeviceCompatibility(DeviceType.ECM)]
        CH = 0x02,
        [EmbryxEnumValueMetadata("L", "Limiter", 2)]
        [DeviceCompatibility(DeviceType.ECM)]
        L = 0x03
    }
}
