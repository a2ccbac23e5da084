using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Data.EntityFramework.Entities;
using Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork.Definitions;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.SensorMapping;
using Galvinia.TraceNetCloud.Domain.Repositories;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.DomainRepositories
{

    /// <summary>
    /// Records and queries which sensors are attached to which device. Only Insert, SaveSensorMap,
    /// RemoveSensorMap and the searches are supported.
    /// </summary>
    public class DeviceSensorMappingRepository : IDeviceSensorMappingRepository
    {
        private readonly IEfContextProvider _contextProvider;

        private const string sqlFetchMappings = @"
SELECT
	d.DeviceId,
	dsm.SensorIndex,
	s.SensorId SensorId,
	s.SensorType
FROM Sensor s
	JOIN Device sensorDevice ON sensorDevice.DeviceId = s.SensorId AND sensorDevice.EndDate IS NULL
	JOIN DeviceSensorMapping dsm ON dsm.SensorId = s.SensorId AND dsm.EndDate IS NULL
	JOIN Device d ON d.DeviceId = dsm.DeviceId AND d.EndDate IS NULL
WHERE
	(@sensorId IS NULL OR s.SensorId = @sensorId)
	AND (@deviceId IS NULL OR d.DeviceId = @deviceId)
    AND (@sensorIndex < 0 OR dsm.SensorIndex = @sensorIndex)
	AND (@sensorType IS NULL OR s.SensorType = @sensorType)
";

        public DeviceSensorMappingRepository(IEfContextProvider contextProvider)
        {
            _contextProvider = contextProvider;
        }

        public void Update(DeviceSensorMapping entity)
        {
            // Mappings are changed by ending them in RemoveSensorMap and adding new rows, not by
            // editing.
            throw new NotSupportedException();
        }

        public void Insert(DeviceSensorMapping newEntity)
        {
            var context = _contextProvider.CurrentContext;

            // StartDate uses local time here, while DeviceHelper uses UtcNow.
            var sensorMapping = new DeviceSensorMappingEF
            {
                SensorId = newEntity.SensorId,
                SensorIndex = newEntity.SensorIndex,
                DeviceId = newEntity.DeviceId,
                StartDate = DateTimeOffset.Now
            };
            context.DeviceSensorMapping.Add(sensorMapping);
            // Saves immediately, committing any other pending changes on the shared context as
            // well.
            context.SaveChanges();
        }

        public bool Delete(Guid entityId)
        {
            throw new NotSupportedException();
        }

        public DeviceSensorMapping GetById(Guid entityId, bool loadChildren = true)
        {
            throw new NotSupportedException();
        }

        public DeviceSensorMapping GetByName(string entityName)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<DeviceSensorMapping> GetAll()
        {
            // With every filter off, this returns all open mappings.
            return Search();
        }

        public void ProcessEvents(IEnumerable<IDomainEvent> domainEvents)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// saves the sensor mapping to the database
        /// </summary>
        public void SaveSensorMap(DeviceSensorMapping sensorMap)
        {
            var context = _contextProvider.CurrentContext;

            var sensorMapping = new DeviceSensorMappingEF
            {
                SensorId = sensorMap.SensorId,
                SensorIndex = sensorMap.SensorIndex,
                DeviceId = sensorMap.DeviceId,
                StartDate = DateTimeOffset.Now
            };
            context.DeviceSensorMapping.Add(sensorMapping);
            context.SaveChanges();
        }

        public void RemoveSensorMap(DeviceSensorMapping sensorMapping)
        {
            var context = _contextProvider.CurrentContext;

            //find all sensor maps associated with the device and sensor
            foreach (var deviceSensorMapping in context.DeviceSensorMapping.Where(dsm =>
                dsm.DeviceId == sensorMapping.DeviceId && dsm.SensorId == sensorMapping.SensorId && dsm.EndDate == null))
            {
                deviceSensorMapping.EndDate = DateTimeOffset.Now;
                context.Entry(deviceSensorMapping).State = EntityState.Modified;
            }
            context.SaveChanges();
        }

        /// <summary>
        /// gets a sensor map by the device id
        /// </summary>
        public IEnumerable<DeviceSensorMapping> GetMapsByDeviceId(Guid deviceId)
        {
            return Search(deviceId);
        }

        /// <summary>
        /// gets the list of sensor maps based on a sensor Id
        /// </summary>
        public IEnumerable<DeviceSensorMapping> GetMapsBySensorId(Guid sensorId)
        {
            return Search(sensorId: sensorId);
        }

        /// <summary>
        /// Get the sensor mapping for the queried condition.
        /// If all sensors are required, null overrides the condition. If partial sensors are required, set the condition.
        /// </summary>
        /// <param name="deviceId">Optional. The device guid to search. If null, this condition is excluded.</param>
        /// <param name="sensorId">Optional. The the sensor guid to search. if null, this condition is excluded.</param>
        /// <param name="sensorIndex">Optional. The the sensor index to search. if negative, this condition is excluded.</param>
        /// <param name="sensorType">Optional. The the sensor typev to search. if null, this condition is excluded.</param>
        private IEnumerable<DeviceSensorMapping> Search(Guid? deviceId = null, Guid? sensorId = null, int sensorIndex = -1, string sensorType = null)
        {
            var context = _contextProvider.CurrentContext;
            // The command runs on the context's own connection, which stays open after the read.
            using var sqlStoredProcCommand = context.Database.GetDbConnection().CreateCommand();

            sqlStoredProcCommand.CommandText = sqlFetchMappings;

            sqlStoredProcCommand.Parameters.Add(new SqlParameter("@deviceId", deviceId ??(object)DBNull.Value));
            sqlStoredProcCommand.Parameters.Add(new SqlParameter("@sensorId", sensorId ?? (object)DBNull.Value));
            // The default of -1 disables the index filter. Pass a value of 0 or more to filter.
            sqlStoredProcCommand.Parameters.Add(new SqlParameter("@sensorIndex", sensorIndex));
            sqlStoredProcCommand.Parameters.Add(new SqlParameter("@sensorType", sensorType ?? (object)DBNull.Value));

            // The command needs an open connection; this opens the context's connection if it is
            // closed.
            context.Database.OpenConnection();

            using var dtoResults = sqlStoredProcCommand.ExecuteReader();

            var resultTable = new DataTable();
            // Rows are buffered into a DataTable before anything is yielded. Because this is an
            // iterator, nothing runs until the caller enumerates the result, and each enumeration
            // queries again.
            resultTable.Load(dtoResults);
            foreach (DataRow resultRow in resultTable.Rows)
            {
                // Values go through ToString and Parse, so a null column here throws.
                yield return new DeviceSensorMapping(Guid.Parse(resultRow["DeviceId"].ToString()),
                    Guid.Parse(resultRow["SensorId"].ToString()),
                    int.Parse(resultRow["SensorIndex"].ToString()));
            }
        }
    }
}
