/*
 * Single entry point returning both the application-wide and the per-service settings.
 */
namespace Galvinia.TraceNetCloud.Core.Configuration.Interfaces;

public interface IGenesisServerSettingsProvider
{
    IAppSettings GetAppSettings();
    IConfig GetConfigSettings();
}
