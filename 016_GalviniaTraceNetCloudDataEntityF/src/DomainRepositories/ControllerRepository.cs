/*
 * Stores heating-trace controllers across the Controller, Device and DeviceSetting tables and
 * rebuilds them as concrete controller subclasses. Every read goes through GetControllers, which
 * joins each controller to its current device row (the one whose EndDate is null), applies
 * optional filters, attaches settings and, on request, circuits from the circuit repository.
 * Insert writes a new controller with its device row and settings. Update replays the controller's
 * pending domain events against the loaded rows and saves once at the end. ProcessEvents accepts
 * only creation and deletion events, routing them to Insert and Delete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using ServiceStack;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Core.Exceptions;
using Galvinia.TraceNetCloud.Data.EntityFramework.Entities;
using Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork;
using Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork.Definitions;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Circuits;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.Events.Controllers;
using Galvinia.TraceNetCloud.Domain.Events.Devices;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Dalrevik;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;


namespace Galvinia.TraceNetCloud.Data.EntityFramework.DomainRepositories
{
    public partial class ControllerRepository : IControllerRepository
    {
        /// <summary>
        /// Loads circuits for each controller when children are requested, and re-saves circuits
        /// after a device address change in Update.
        /// </summary>
        private readonly ICircuitRepository _circuitRepository;
        /// <summary>
        /// Every method reads CurrentContext from this provider rather than holding a context, so
        /// all work in one call shares whatever context the provider currently supplies.
        /// </summary>
        private readonly IEfContextProvider _contextProvider;


        public ControllerRepository(IEfContextProvider contextProvider, ICircuitRepository circuitRepository)
        {
            _contextProvider = contextProvider;
            _circuitRepository = circuitRepository;
        }


        /// <summary>
        /// Adds the controller row, its current device row, an optional name setting and one
        /// setting row per entry in Settings, then commits them with a single SaveChanges.
        /// </summary>
        public void Insert(ControllerBase newController)
        {
            // The same context instance receives every Add below, so nothing is written until the
            // SaveChanges at the end of the method.
            var context = _contextProvider.CurrentContext;

            //Create the Controller
            var controller = new ControllerEF
            {
                ControllerId = newController.ControllerId,
                Name = newController.Name,
                ControllerType = newController.GetType().Name,
                ControllerSubType = (newController as ECM)?.Configuration.ToString() ?? "",
                PanelId = newController.PanelId == Guid.Empty ? null : newController.PanelId,
                RegistrationStatus = newController.RegistrationStatus.ToString(),
                NetworkDeviceId = newController.BonefishId
            };

            //Create the device entry
            context.Device.Add(DeviceHelper.AddDevice(newController.ControllerId, newController.ExternalId, newController.GetType().Name));

            //If there is no device name setting, then add one with the name from the add controller request
            if (!newController.Settings.ContainsKey(EmbryxControllerSetting.Name))
            {
                // A name setting is created only when the incoming Settings lack
                // EmbryxControllerSetting.Name, so an explicit name setting is never written
                // twice.
                DeviceHelper.CreateNameSetting( _contextProvider, newController.ControllerId, EmbryxControllerSetting.Name.ToString(), newController.Name, newController.Name);
            }

            //Add theController to the Context
            context.Controller.Add(controller);

            //Add the Device Settings to the context
            foreach (var setting in newController.Settings)
            {
                // Each stored setting starts now in UTC and takes its current value, requested
                // value and unit directly from the incoming setting.
                var deviceSetting = new DeviceSettingEF
                {
                    DeviceId = controller.ControllerId,
                    SettingType = setting.Key.ToString(),
                    StartDate = DateTimeOffset.UtcNow,
                    CurrentValue = setting.Value.CurrentValue,
                    RequestedValue = setting.Value.RequestedValue,
                    SettingUnit = setting.Value.Unit
                };

                context.DeviceSetting.Add(deviceSetting);
            }

            // All rows added above are committed together here; if the save fails, none of them is
            // written by this call.
            context.SaveChanges();
        }

        /// <summary>
        /// Passes only the external ID, leaving the other filters null, so every controller whose
        /// current device row carries that external ID is returned.
        /// </summary>
        public IEnumerable<ControllerBase> GetByExternalId(string externalId, bool loadChildren = true)
        {
            // GetControllers lowercases the ID before comparing, so callers may pass any casing.
            return GetControllers(externalId, null, null, null, null, loadChildren);
        }

        //Eventually, this is the only method that will need to be used to query data from the database
        private IEnumerable<ControllerBase> GetControllers(string externalId = null, Guid? controllerId = null, Guid? networkDeviceId = null, Guid? panelId = null, string name = null, bool loadChildren = true)
        {
            // The stored ExternalId is compared with this lowercased value, so only lowercase
            // stored IDs can match.
            externalId = externalId?.ToLower();

            var context = _contextProvider.CurrentContext;

            // The join keeps only device rows with no EndDate, so ended device rows never produce
            // a controller.
            var query = from c in context.Controller
                        join d in context.Device on c.ControllerId equals d.DeviceId
                            where d.EndDate == null
                            select new
                            {
                                // Anonymous projection carries only the columns needed to rebuild
                                // the domain object.
                                c.ControllerId,
                                d.ExternalId,
                                c.Name,
                                c.NetworkDeviceId,
                                c.PanelId,
                                c.ControllerType,
                                c.ControllerSubType,
                                c.RegistrationStatus,
                                c.IsAvailable
                            };

            // and assemble the dynamic where clause
            query = query.Where(c =>
                                (externalId == null || c.ExternalId.Equals(externalId)) &&
                                (!controllerId.HasValue || c.ControllerId.Equals(controllerId)) &&
                                (!networkDeviceId.HasValue || c.NetworkDeviceId.Equals(networkDeviceId))    &&
                                (!panelId.HasValue || c.PanelId.Equals(panelId)) &&
                                (name == null || c.Name.Equals(name)));

            // This executes the filtered query once to collect the IDs; the foreach below executes
            // it again to read the rows.
            var settings = DeviceHelper.GetDeviceSettings(_contextProvider, query.Select(i => i.ControllerId).ToList());

            var controllers = new List<ControllerBase>();

            // Each row becomes one domain controller built from its stored type name, settings,
            // registration status and optional circuits.
            foreach (var item in query)
            {
                // Enum.Parse throws when the stored ControllerType is not a DeviceType name, so an
                // unrecognized row fails the whole read.
                var controllerType = Enum.Parse<DeviceType>(item.ControllerType);

                // Keeps only settings for this controller whose SettingType exactly matches a
                // defined EmbryxControllerSetting name; any other stored setting types are skipped
                // rather than causing an error.
                var controllerSettings = settings.Where(i=>i.DeviceId.Equals(item.ControllerId) && Enum.IsDefined(typeof(EmbryxControllerSetting), i.SettingType)).Select(j =>
                    new ControllerSetting(Enum.Parse<EmbryxControllerSetting>(j.SettingType), j.SettingUnit, j.CurrentValue, j.RequestedValue, j.DeviceIndex)).AsEnumerable();

                // An unknown or empty stored status is read as NotRegistered instead of throwing.
                if (!Enum.TryParse(item.RegistrationStatus, out DeviceRegistrationStatus registrationStatus))
                    registrationStatus = DeviceRegistrationStatus.NotRegistered;

                // With loadChildren false every controller gets an empty circuit list, which saves
                // one circuit query per controller.
                var circuits = loadChildren ? _circuitRepository.FindByControllerId(item.ControllerId).ToList() : new List<CircuitBase>();

                // The switch chooses the concrete class from the stored type. ECM, GenesisDuo,
                // GenesisDuoWithLimiter and Limiter are built without a PanelId. A plain ECM
                // parses its configuration from ControllerSubType, using None when that column is
                // empty. Each ECM_* type fixes its own configuration and ignores the column. A
                // DeviceType with no case here throws ArgumentOutOfRangeException.
                ControllerBase controller = controllerType switch
                {
                    DeviceType.TC101 => new TC101(item.ControllerId, item.ExternalId, item.PanelId, item.NetworkDeviceId, item.Name, controllerSettings, circuits, registrationStatus,item.IsAvailable),
                    DeviceType.TC201 => new TC201(item.ControllerId, item.ExternalId, item.PanelId, item.NetworkDeviceId, item.Name, controllerSettings, circuits, registrationStatus, item.IsAvailable),
                    DeviceType.TC202 => new TC202(item.ControllerId, item.ExternalId, item.PanelId, item.NetworkDeviceId, item.Name, controllerSettings, circuits, registrationStatus, item.IsAvailable),
                    DeviceType.TC1818 => new TC1818(item.ControllerId, item.ExternalId, item.PanelId, item.NetworkDeviceId, item.Name, controllerSettings, circuits, registrationStatus, item.IsAvailable),
                    DeviceType.TC1818_SR => new TC1818_SR(item.ControllerId, item.ExternalId, item.PanelId, item.NetworkDeviceId, item.Name, controllerSettings, circuits, registrationStatus, item.IsAvailable),
                    DeviceType.ECM => new ECM(item.ControllerId, item.ExternalId, item.NetworkDeviceId, item.Name, controllerSettings, Enum.Parse<EcmConfiguration>(string.IsNullOrEmpty(item.ControllerSubType) ? EcmConfiguration.None.ToString() : item.ControllerSubType), circuits, registrationStatus, item.IsAvailable),
                    DeviceType.TCM2 => new TCM2(item.ControllerId, item.ExternalId, item.PanelId, item.NetworkDeviceId, item.Name, controllerSettings, circuits, registrationStatus, item.IsAvailable),
                    DeviceType.TCM18 => new TCM18(item.ControllerId, item.ExternalId, item.PanelId, item.NetworkDeviceId, item.Name, controllerSettings, circuits, registrationStatus, item.IsAvailable),
                    DeviceType.DCM => new DCM(item.ControllerId, item.ExternalId, item.PanelId, item.NetworkDeviceId, item.Name, controllerSettings, circuits, registrationStatus, item.IsAvailable),
                    DeviceType.DTM => new DTM(item.ControllerId, item.ExternalId, item.PanelId, item.NetworkDeviceId, item.Name, controllerSettings, circuits, registrationStatus, item.IsAvailable),
                    DeviceType.GenesisPanel485 => new GenesisPanel485(item.ControllerId, item.ExternalId, item.PanelId, item.NetworkDeviceId, item.Name, controllerSettings, circuits, registrationStatus, item.IsAvailable),
                    DeviceType.T2000 => new T2000(item.ControllerId, item.ExternalId, item.PanelId, item.NetworkDeviceId, item.Name, controllerSettings, circuits, registrationStatus, item.IsAvailable),
                    DeviceType.NV910 => new NV910(item.ControllerId, item.ExternalId, item.PanelId, item.NetworkDeviceId, item.Name, controllerSettings, circuits, registrationStatus,item.IsAvailable),
                    DeviceType.NV920 => new NV920(item.ControllerId, item.ExternalId, item.PanelId, item.NetworkDeviceId, item.Name, controllerSettings, circuits, registrationStatus, item.IsAvailable),
                    DeviceType.ECM_SINGLE_SENSOR => new ECM(item.ControllerId, item.ExternalId, item.NetworkDeviceId, item.Name, controllerSettings, EcmConfiguration.SingleSensor, circuits, registrationStatus, item.IsAvailable),
                    DeviceType.ECM_SINGLE_SENSOR_2_NONPID => new ECM(item.ControllerId, item.ExternalId, item.NetworkDeviceId, item.Name, controllerSettings, EcmConfiguration.SingleSensor2Nonpid, circuits, registrationStatus, item.IsAvailable),
                    DeviceType.ECM_SINGLE_SENSOR_PID => new ECM(item.ControllerId, item.ExternalId, item.NetworkDeviceId, item.Name, controllerSettings, EcmConfiguration.SingleSensorPid, circuits, registrationStatus,item.IsAvailable),
                    DeviceType.ECM_MULTI_SENSOR => new ECM(item.ControllerId, item.ExternalId, item.NetworkDeviceId, item.Name, controllerSettings, EcmConfiguration.MultiSensor, circuits, registrationStatus, item.IsAvailable),
                    DeviceType.NGC30_Module => new NGC30_Module(item.ControllerId, item.ExternalId, item.PanelId, item.NetworkDeviceId, item.Name, controllerSettings, circuits, registrationStatus, item.IsAvailable),
                    DeviceType.TS101 => new TS101(item.ControllerId, item.ExternalId, item.PanelId, item.NetworkDeviceId, item.Name, controllerSettings, circuits, registrationStatus, item.IsAvailable),
                    DeviceType.TS202 => new TS202(item.ControllerId, item.ExternalId, item.PanelId, item.NetworkDeviceId, item.Name, controllerSettings, circuits, registrationStatus, item.IsAvailable),
                    DeviceType.TS366 => new TS366(item.ControllerId, item.ExternalId, item.PanelId, item.NetworkDeviceId, item.Name, controllerSettings, circuits, registrationStatus, item.IsAvailable),
                    DeviceType.AS_TS366 => new AS_TS366(item.ControllerId, item.ExternalId, item.PanelId, item.NetworkDeviceId, item.Name, controllerSettings, circuits, registrationStatus, item.IsAvailable),
                    DeviceType.TS566 => new TS566(item.ControllerId, item.ExternalId, item.PanelId, item.NetworkDeviceId, item.Name, controllerSettings, circuits, registrationStatus, item.IsAvailable),
                    DeviceType.HTC => new HTC(item.ControllerId, item.ExternalId, item.PanelId, item.NetworkDeviceId, item.Name, controllerSettings, circuits, registrationStatus, item.IsAvailable),
                    DeviceType.HTC3 => new HTC3(item.ControllerId, item.ExternalId, item.PanelId, item.NetworkDeviceId, item.Name, controllerSettings, circuits, registrationStatus, item.IsAvailable),
                    DeviceType.GenesisDuo => new GenesisDuo(item.ControllerId, item.ExternalId, item.NetworkDeviceId, item.Name, controllerSettings, circuits, registrationStatus, item.IsAvailable),
                    DeviceType.GenesisDuoWithLimiter => new GenesisDuoWithLimiter(item.ControllerId, item.ExternalId, item.NetworkDeviceId, item.Name, controllerSettings, circuits, registrationStatus, item.IsAvailable),
                    DeviceType.Limiter => new Limiter(item.ControllerId, item.ExternalId, item.NetworkDeviceId, item.Name, controllerSettings, circuits, registrationStatus, item.IsAvailable),
                    DeviceType.SteamController => new SteamController(item.ControllerId, item.ExternalId, item.PanelId, item.NetworkDeviceId, item.Name, controllerSettings, circuits, registrationStatus, item.IsAvailable),
                    _ => throw new ArgumentOutOfRangeException()
                };

                if (controller != null)
                    controllers.Add(controller);
            }

            // The list is fully built before returning, so callers get materialized objects, not a
            // deferred query.
            return controllers;
        }

        /// <summary>
        /// SingleOrDefault returns null when no current controller has this ID, and throws if the
        /// join yields more than one row.
        /// </summary>
        public ControllerBase GetById(Guid controllerId, bool loadChildren)
        {
            return GetControllers(controllerId:controllerId, loadChildren: loadChildren).SingleOrDefault();

        }

        /// <summary>
        /// Matches the stored Name exactly and always loads circuits. It returns null when there is
        /// no match and throws if more than one controller has the name.
        /// </summary>
        public ControllerBase GetByName(string entityName)
        {
            return GetControllers(name: entityName).SingleOrDefault();

        }

        /// <summary>
        /// Returns every controller assigned to the panel, and an empty sequence when there are
        /// none.
        /// </summary>
        public IEnumerable<ControllerBase> GetByPanel(Guid panelId, bool loadChildren)
        {
            return GetControllers(panelId: panelId, loadChildren: loadChildren );
        }

        /// <summary>
        /// Filters on the stored NetworkDeviceId, which Insert fills from the controller's
        /// BonefishId.
        /// </summary>
        public IEnumerable<ControllerBase> GetByNetworkDeviceId(Guid networkDeviceId, bool loadChildren)
        {
            return GetControllers(networkDeviceId: networkDeviceId, loadChildren: loadChildren);
        }

        /// <summary>
        /// Applies the controller's pending events one by one to the tracked controller, device and
        /// setting rows, then saves once. Each event is first checked against the stored row where
        /// it can be.
        /// </summary>
        public void Update(ControllerBase controller)
        {
            if (controller == null)
                throw new ArgumentNullException(nameof(controller));

            // A controller with no changes returns before the database is touched.
            if (!controller.HasChanges)
                return;

            // Exists counts only controllers with a current device row, so a controller whose
            // device rows have all ended throws here.
            if(!Exists(controller.ControllerId))
                throw new EntityNotFoundException($"{controller.GetType().Name} with ID {controller.ControllerId} was not found");

            var context = _contextProvider.CurrentContext;

            //Load up the two entries for the Controller
            var controllerEf = context.Controller.Single(i => i.ControllerId.Equals(controller.ControllerId));
            // Single throws unless exactly one open device row exists. The serial-number event
            // below ends this row and adds a new one.
            var deviceEf = context.Device.Single(o => o.DeviceId.Equals(controller.ControllerId) && o.EndDate == null);

            // Keyed by setting type and device index. ToDictionary throws if two stored settings
            // share both, and a lookup that misses leaves the setting null.
            var deviceSettings = DeviceHelper.GetDeviceSettings(_contextProvider, new List<Guid> {controller.ControllerId}).ToDictionary(o => new ValueTuple<string, byte>(o.SettingType, o.DeviceIndex));


            //Process all the domain events that have been raised since the last save has happened
            foreach (var evt in controller.GetPendingEvents().ToList())
            {
                if (evt is ControllerNameChangedEvent nameChangedEvent)
                {
                    // Validate Event
                    if (controllerEf.Name != nameChangedEvent.OldName) continue;

                    //Update the entity
                    controllerEf.Name = nameChangedEvent.NewName;

                    //Update the context
                    context.Entry(controllerEf).State = EntityState.Modified;
                }
                else if (evt is ControllerBonefishChangedEvent bonefishChangedEvent)
                {
                    // Validate Event
                    if (controllerEf.NetworkDeviceId != bonefishChangedEvent.PrevBonefishId) continue;

                    //Update the entity
                    controllerEf.NetworkDeviceId = bonefishChangedEvent.BonefishDeviceId;

                    //Update the context
                    context.Entry(controllerEf).State = EntityState.Modified;
                }
                else if (evt is ControllerRegistrationStatusChangedEvent registrationStatusChangedEvent)
                {
                    // Validate Event
                    if (controllerEf.RegistrationStatus != registrationStatusChangedEvent.OldValue.ToString()) continue;

                    //Update the entity
                    controllerEf.RegistrationStatus = registrationStatusChangedEvent.NewValue.ToString();

                    //Update the context
                    context.Entry(controllerEf).State = EntityState.Modified;

                    // Besides updating the column, a status record named "RegistrationStatus" is
                    // added with the new value and the event's transaction date.
                    DeviceHelper.AddDeviceStatus(_contextProvider, registrationStatusChangedEvent.ControllerId, registrationStatusChangedEvent.ExternalId, nameof(controllerEf.RegistrationStatus), registrationStatusChangedEvent.NewValue.ToString(), registrationStatusChangedEvent.TransactionDate);
                }
                else if (evt is ControllerPanelChangedEvent panelChangedEvent)
                {
                    // Validate Event
                    //Not needed, any change can be good, as long as it makes it to the system

                    //Update the entity
                    controllerEf.PanelId = panelChangedEvent.PanelId;

                    //Update the context
                    context.Entry(controllerEf).State = EntityState.Modified;
                }
                else if (evt is ControllerSerialNumberChangedEvent serialNumberChangedEvent)
                {
                    // Validate Event
                    if (deviceEf.ExternalId != serialNumberChangedEvent.OldEmbryxId.ToString()) continue;
                    // The stored ExternalId is matched against the whole old ID's ToString, while
                    // the new device row receives only the ExternalId part of the new ID.
                    var externalId = serialNumberChangedEvent.NewEmbryxId.ExternalId;

                    //Update the entity
                    deviceEf.EndDate = DateTimeOffset.UtcNow;

                    //Update the context
                    context.Entry(deviceEf).State = EntityState.Modified;

                    //Add the device entry
                    context.Device.Add(DeviceHelper.AddDevice(controller.ControllerId, externalId, controller.GetType().Name));
                    
                }
                else if (evt is ControllerSettingChangedEvent changedEvent)
                {
                    //Validate Event
                    deviceSettings.TryGetValue(new ValueTuple<string, byte>(changedEvent.SettingType.ToString(), changedEvent.DeviceIndex), out var deviceSetting);

                    //Does not validate event, as too many moving pieces to track, fire and forget
                    DeviceHelper.UpdateDeviceSetting(_contextProvider, controller.ControllerId, deviceSetting, changedEvent.SettingType.ToString(), changedEvent.NewValue, changedEvent.NewValue, changedEvent.Unit, changedEvent.DeviceIndex);
                }
                else if (evt is ControllerSettingChangeRequestedEvent changeRequestedEvent)
                {
                    // A requested change is checked against the stored current value before it is
                    // written.
                    deviceSettings.TryGetValue(new ValueTuple<string, byte>(changeRequestedEvent.SettingType.ToString(), changeRequestedEvent.DeviceIndex), out var deviceSetting);

                    // If a stored setting exists, its current value must equal the one the request
                    // was based on, ignoring case. For example, stored "40" with an event current
                    // value of "40" passes, but stored "45" throws. This happens before the
                    // SaveChanges at the end of Update. With no stored setting, no check is made.
                    if (deviceSetting != null)
                        if (!deviceSetting.CurrentValue.Equals(changeRequestedEvent.CurrentValue,
                            StringComparison.InvariantCultureIgnoreCase))
                            throw new Exception(
                                $"This Setting was updated by the Controller. Please reload and try again.");

                    // The current value comes from the request's base value and the requested
                    // value from its target. Presenting both is how a pending request is told
                    // apart from a confirmed change.
                    DeviceHelper.UpdateDeviceSetting(_contextProvider, controller.ControllerId, deviceSetting, changeRequestedEvent.SettingType.ToString(), changeRequestedEvent.CurrentValue, changeRequestedEvent.RequestedValue, changeRequestedEvent.Unit, changeRequestedEvent.DeviceIndex);
                }
                else if (evt is DeviceAvailabilityChangedEvent availabilityChangedEvent)
                {
                    // The IsAvailable column changes only when the event targets this controller,
                    // but the status record below is added for whichever device ID the event
                    // carries.
                    if (controllerEf.ControllerId == availabilityChangedEvent.DeviceId)
                        controllerEf.IsAvailable = availabilityChangedEvent.NewStatus;


                    // Availability history is recorded under the fixed name "DeviceAvailability"
                    // with the new status as text.
                    DeviceHelper.AddDeviceStatus(_contextProvider, availabilityChangedEvent.DeviceId,
                        availabilityChangedEvent.ExternalId, "DeviceAvailability",
                        availabilityChangedEvent.NewStatus.ToString(), availabilityChangedEvent.TransactionDate);
                }
                else if (evt is ControllerExternalIdChangedEvent embryxIdChangedEvent)
                {
                    // Queries the current device row again rather than reusing deviceEf. A missing
                    // row or controller entity throws EntityNotFoundException below instead of a
                    // null dereference.
                    var device = _contextProvider.CurrentContext.Device.FirstOrDefault(d => d.DeviceId == embryxIdChangedEvent.ControllerId && d.EndDate == null);

                    if (device == null || controllerEf == null)
                        throw new EntityNotFoundException($"Could not service Controller Replaced Event, as one of the Device or Controller object could not be loaded\n{embryxIdChangedEvent}");

                    // Ending the old row and adding a new one with the same DeviceId keeps the
                    // earlier external ID in history while the new row becomes current.
                    device.EndDate = DateTime.UtcNow;
                    _contextProvider.CurrentContext.Entry(device).State = EntityState.Modified;

                    // ContextId is read as hexadecimal and cast to EmbryxEnums.Contexts, and that
                    // name must also be a DeviceType name. For example, "1A" becomes 26, and the
                    // Contexts name for 26 is then parsed as a DeviceType. Enum.Parse throws if
                    // the name is not a DeviceType member.
                    var controllertype = Enum.Parse<DeviceType>(((EmbryxEnums.Contexts)Convert.ToInt32(embryxIdChangedEvent.NewEmbryxId.ContextId, 16)).ToString()).ToString();

                    // The controller's type is rewritten so later reads build the subclass that
                    // matches the new ID.
                    controllerEf.ControllerType = controllertype;
                    _contextProvider.CurrentContext.Entry(controllerEf).State = EntityState.Modified;

                    // The replacement row keeps the DeviceId and SerialNumber of the ended row and
                    // takes the full new ID text as its ExternalId.
                    var newdevice = new DeviceEF
                    {
                        DeviceId = device.DeviceId,
                        ExternalId = embryxIdChangedEvent.NewEmbryxId.ToString(),
                        SerialNumber = device.SerialNumber,
                        DeviceType = controllertype,
                        StartDate = DateTime.UtcNow,
                        EndDate = null
                    };

                    _contextProvider.CurrentContext.Device.Add(newdevice);
                }
                else if (evt is ControllerDeviceAddressChangedEvent controllerAddressChangedEvent)
                {
                    // Validate Event (Validate the device ID has already been validated in the first if)

                    //Update the entity
                    controllerEf.ControllerType = controllerAddressChangedEvent.NewControllerType.ToString();

                    //Update the context
                    context.Entry(controllerEf).State = EntityState.Modified;

                    // The controller's open device row is handed to DeviceHelper.TerminateDevice
                    // before the new row with the new external ID and type is added.
                    DeviceHelper.TerminateDevice(_contextProvider, controllerAddressChangedEvent.ControllerId);
                    context.Device.Add(DeviceHelper.AddDevice(controllerAddressChangedEvent.ControllerId, controllerAddressChangedEvent.NewExternalId, controllerAddressChangedEvent.NewControllerType.ToString()));


                    //Currently this fires whenever the ControllerEvent has its address changed. Doesnt need the checking of the serial
                    //(e.g. Change of configuration), it just needs to fire. Subsequent calls only update existing trace values, they do not change timebase configs
                    controller.Circuits.ToList().ForEach(_circuitRepository.Update);
                }

            }

            // All event changes are committed in one save, so an exception thrown by any earlier
            // event prevents this save for the whole batch.
            context.SaveChanges();
        }

        /// <summary>
        /// Deletion is delegated entirely to DeviceHelper.TerminateDevice, and its boolean result
        /// is returned unchanged.
        /// </summary>
        public bool Delete(Guid controllerId)
        {
            return DeviceHelper.TerminateDevice(_contextProvider, controllerId);
        }

        public IEnumerable<ControllerBase> GetAll()
        {
            // With no filters this returns every controller with a current device row, with
            // circuits loaded for each.
            return GetControllers();
        }

        /// <summary>
        /// Returns the external ID of the controller's current device row.
        /// </summary>
        public string GetExternalId(Guid deviceId)
        {
            var context = _contextProvider.CurrentContext;
            var queryableController = context.Controller;
            var queryableDevice = context.Device;
            // Only a device row with no EndDate counts, so a controller whose rows have all ended
            // yields no result.
            var query = from c in queryableController
                        join d in queryableDevice on c.ControllerId equals d.DeviceId
                        where c.ControllerId == deviceId && !d.EndDate.HasValue
                        select new
                        {
                            d.ExternalId
                        };

            // and execute the query.
            var result = query.SingleOrDefault();

            // An empty string stands for "not found", so callers cannot tell a missing controller
            // from one whose stored ID is null. SingleOrDefault throws if two open device rows
            // exist.
            return result?.ExternalId ?? string.Empty;
        }

        /// <summary>
        /// True when any controller's open device row carries this external ID.
        /// </summary>
        public bool Exists(string externalId)
        {
            // Lowercased like GetControllers, so this check and the reads compare external IDs the
            // same way.
            externalId = externalId?.ToLower();

            var context = _contextProvider.CurrentContext;
            var queryableController = context.Controller;
            var queryableDevice = context.Device;
            var query = from c in queryableController
                join d in queryableDevice on c.ControllerId equals d.DeviceId
                where d.ExternalId == externalId && !d.EndDate.HasValue
                select new
                {
                    d.ExternalId
                };

            // and execute the query.
            return query.Any();
        }

        /// <summary>
        /// True only when the controller has an open device row. Update relies on this before
        /// loading the rows with Single.
        /// </summary>
        public bool Exists(Guid controllerId)
        {
            var context = _contextProvider.CurrentContext;
            var queryableController = context.Controller;
            var queryableDevice = context.Device;
            var query = from c in queryableController
                join d in queryableDevice on c.ControllerId equals d.DeviceId
                where c.ControllerId == controllerId && !d.EndDate.HasValue
                select new
                {
                    d.ExternalId
                };

            // and execute the query.
            return query.Any();
        }

        /// <summary>
        /// Events are processed in the order given, and each one saves or fails on its own. An
        /// unsupported event stops the loop, while the ones before it stay applied.
        /// </summary>
        public void ProcessEvents(IEnumerable<IDomainEvent> domainEvents)
        {
            foreach (var domainEvent in domainEvents) 
            {
                ProcessEvent(domainEvent);
            }
        }

        /// <summary>
        /// Stores a creation or a deletion; the other controller events are applied by Update,
        /// which checks each against the stored row.
        /// </summary>
        private void ProcessEvent(IDomainEvent domainEvent)
        {
            // Only these two event types are handled here; each one calls a method that does its
            // own writing.
            switch (domainEvent)
            {
                case ControllerCreatedEvent createdEvent:
                    // Insert saves immediately, so one creation event produces one SaveChanges.
                    Insert(createdEvent.NewController);
                    break;
                case ControllerDeletedEvent deletedEvent:
                    // The boolean returned by Delete is discarded, so a delete that reports
                    // failure is not surfaced to the caller.
                    Delete(deletedEvent.ControllerId);
                    break;
                default:
                    // Other events, such as name or setting changes, throw here. They must reach
                    // the repository through Update, which reads them from the controller's
                    // pending events.
                    throw new NotSupportedException($"{domainEvent.GetType().Name} is applied through Update.");
            }
        }
    }
}
