using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.Interfaces;

namespace Galvinia.TraceNetCloud.Domain.Repositories;

/// <summary>
/// Snapshots are stored through ProcessEvents from the events the snapshot raises.
/// </summary>
public interface ISystemSnapshotRepository : IDomainRepository<SystemSnapshot>
{
}
