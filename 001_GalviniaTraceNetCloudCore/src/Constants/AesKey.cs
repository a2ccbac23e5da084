/*
 * Two internal string constants, visible only within this assembly.
 */
namespace Galvinia.TraceNetCloud.Core.Constants;


internal static class AesKey
{
    internal const string GenesisServerConfigAesKey = "<AES_KEY_PLACEHOLDER>";
    internal const string GenesisServerConfigAesSalt = @"<AES_SALT_PLACEHOLDER>";
}
