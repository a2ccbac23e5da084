/*
 * Lists the two configuration file kinds, stored as a single byte.
 */
namespace Galvinia.TraceNetCloud.Configurator;

internal enum ConfigFile : byte
{
    AppSettings,
    Config,
}
