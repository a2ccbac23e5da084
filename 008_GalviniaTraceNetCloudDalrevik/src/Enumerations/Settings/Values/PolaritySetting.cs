/*
 * Byte enum of polarity: NormallyOff is 0 and so the default, and NormallyOn is 1.
 */
namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values
{
    public enum PolaritySetting : byte
    {
        NormallyOff = 0,
        NormallyOn = 1
    }
}
