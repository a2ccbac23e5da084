/*
 * Reads a single SystemAlert, selected by its associated item string together with its
 * SystemAlertType.
 */
using Galvinia.TraceNetCloud.Core.Enumerations.SystemAlerts;
using Galvinia.TraceNetCloud.Domain.Entities.SystemAlerts;

namespace Galvinia.TraceNetCloud.Domain.Repositories;

public interface ILiveSystemAlertRepository
{
    SystemAlert GetSystemAlert(string associatedItem, SystemAlertType systemAlertType);
}
