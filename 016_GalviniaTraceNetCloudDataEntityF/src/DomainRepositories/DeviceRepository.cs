/*
 * Resolves between device ids and their external ids (addresses), reading only device rows with no
 * EndDate through the provider's current context. When several open rows match, each lookup takes
 * the one with the latest CreatedDate. A miss returns an empty string or Guid.Empty, or leaves the
 * id out of the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galvinia.TraceNetCloud.Data.EntityFramework.Entities;
using Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork.Definitions;
using Galvinia.TraceNetCloud.Domain.Repositories;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.DomainRepositories
{
    public class DeviceRepository : IDeviceRepository
    {
        private readonly IEfContextProvider _contextProvider;

        public DeviceRepository(IEfContextProvider contextProvider)
        {
            _contextProvider = contextProvider;
        }

        public string GetDeviceAddressForDevice(Guid deviceId)
        {
            var retList = _contextProvider.CurrentContext.Device
                .Where(d => d.DeviceId == deviceId && d.EndDate == null).OrderByDescending(d => d.CreatedDate).FirstOrDefault();
            
            return retList is not null ? retList.ExternalId : string.Empty;
        }

        public Dictionary<Guid, string> GetDeviceAddressForDevice(List<Guid> deviceIds)
        {
            var retList = _contextProvider.CurrentContext.Device
                .Where(d => deviceIds.Contains(d.DeviceId) && d.EndDate == null).OrderByDescending(d => d.CreatedDate).ToList();

            if (retList == null)
            {
                return new Dictionary<Guid, string>();
            }

            // The list is already newest first and grouping keeps that order, so First gives each
            // id's latest address; an id with no open row gets no entry.
            return retList.GroupBy(i => i.DeviceId).ToDictionary(g => g.Key, g => g.First().ExternalId);
        }

        public Guid GetDeviceIdForDeviceAddress(string deviceAddress)
        {
            var retList = _contextProvider.CurrentContext.Device
                .Where(d => d.ExternalId == deviceAddress && d.EndDate == null).OrderByDescending(d => d.CreatedDate)
                .FirstOrDefault();

            // The address is compared as given, while DeviceHelper.AddDevice stores ExternalId
            // lowercased.
            return retList?.DeviceId ?? Guid.Empty;
        }
    }
}
