/*
 * Maps between the domain Iso object and the IsoEF entity, reading and writing through whatever
 * context the injected provider exposes as current. Reads copy entity fields into new Iso objects.
 * Delete, Insert and Update each call SaveChanges at once.
 */
using System.Collections.Generic;
using System.Linq;
using Galvinia.TraceNetCloud.Data.EntityFramework.Entities;
using Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork.Definitions;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Iso;
using Galvinia.TraceNetCloud.Domain.Repositories;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.DomainRepositories
{
    public class IsoRepository : IIsoRepository
    {
        private readonly IEfContextProvider _contextProvider;
        #region Published Interface
        public IsoRepository(IEfContextProvider contextProvider)
        {
            _contextProvider = contextProvider;
        }
    
        public bool Delete(long isoId)
        {
            var iso = _contextProvider.CurrentContext.Isos.FirstOrDefault(i => i.IsoId == isoId);
            
            // When no row has this id, nothing is removed or saved and the caller gets false.
            if (iso is null)
            {
                return false;
            }

            _contextProvider.CurrentContext.Isos.Remove(iso);
            _contextProvider.CurrentContext.SaveChanges();
            return true;
        }

        public Iso? GetIso(long isoId)
        {
            var iso = _contextProvider.CurrentContext.Isos.FirstOrDefault(i => i.IsoId.Equals(isoId));
            // Returns null when no row matches the id.
            return iso is not null 
                ? new Iso(iso.IsoId, iso.DeviceId, iso.IsoName, iso.IsoFilePath, iso.IsoThumbnailPath) : null;
        }

        public IEnumerable<Iso> GetIsosForDevice(System.Guid deviceId)
        {
            // The query runs only when the caller enumerates the result, so each enumeration
            // queries the database again.
            return _contextProvider.CurrentContext.Isos
                .Where(i => i.DeviceId.Equals(deviceId))
                .Select(iso => new Iso(
                        iso.IsoId, 
                        iso.DeviceId, 
                        iso.IsoName, 
                        iso.IsoFilePath, 
                        iso.IsoThumbnailPath)
                );
        }

        public void Insert(Iso newIso)
        {
            // IsoId is not copied, so any id already on newIso is ignored. IsoPath and
            // IsoThumbnail map onto the differently named entity columns.
            var entity = new IsoEF
            {
                DeviceId = newIso.DeviceId,
                IsoName = newIso.IsoName,
                IsoFilePath = newIso.IsoPath,
                IsoThumbnailPath = newIso.IsoThumbnail
            };

            _contextProvider.CurrentContext.Isos.Add(entity);
            _contextProvider.CurrentContext.SaveChanges();
        }

        public void Update(Iso currentIso)
        {
            var existingIso = _contextProvider.CurrentContext.Isos.FirstOrDefault(i => i.IsoId == currentIso.IsoId);

            // An unknown id is a silent no-op. Only IsoName is taken from currentIso, and its
            // other fields are not written.
            if (existingIso is not null)
            {
                existingIso.IsoName = currentIso.IsoName;
                // Setting the state to Modified marks every property of the entity for update, not
                // just the name.
                _contextProvider.CurrentContext.Entry(existingIso).State = Microsoft.EntityFrameworkCore.EntityState.Modified;
                _contextProvider.CurrentContext.SaveChanges();
            }
        }
        #endregion
    }
}
