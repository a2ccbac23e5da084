namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations;

/// <summary>
/// The controller a Duo bridge reports under a T2000: a Duo, or a solo backup whose second relay
/// is a limiter.
/// </summary>
public enum DeviceDefinition : ulong
{
    T2000Duo = DeviceType.GenesisDuo,
    T2000SoloBackup = DeviceType.GenesisDuoWithLimiter
}
