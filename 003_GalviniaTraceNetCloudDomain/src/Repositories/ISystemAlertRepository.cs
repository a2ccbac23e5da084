/*
 * A store that only accepts new SystemAlert entities through Insert.
 */
using Galvinia.TraceNetCloud.Domain.Entities.SystemAlerts;

namespace Galvinia.TraceNetCloud.Domain.Repositories;

public interface ISystemAlertRepository
{
    void Insert(SystemAlert newSystemAlertState);
}
