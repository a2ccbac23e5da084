/*
 * Byte enum for lockout-tagout state; although On is declared first, a default value is Off, which
 * is 0.
 */
namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values
{
    public enum LockoutTagOutValue : byte
    {
        On = 1,
        Off = 0
    }
}
