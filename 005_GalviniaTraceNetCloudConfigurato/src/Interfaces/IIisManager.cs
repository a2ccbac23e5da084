/*
 * Exposes a single operation that restarts IIS.
 */
namespace Galvinia.TraceNetCloud.Configurator.Interfaces;
public interface IIisManager
{
    void RestartIis();
}
