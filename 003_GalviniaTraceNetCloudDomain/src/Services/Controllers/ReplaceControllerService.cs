/*
 * Converts an existing controller into another controller type in place. It keeps the same entity
 * and circuits but gives it a new name and a device address whose context matches the new type and
 * whose Modbus address comes from the settings. An optional starting circuit number renumbers the
 * circuits and re-adds their settings. For a controller on an existing panel, it also checks the
 * new range against the panel before TestAddController. Afterwards the address-change events are
 * turned into delete events for the old identities, followed by create events for the new ones,
 * all handed to the domain event collector.
 */
namespace Galvinia.TraceNetCloud.Domain.Services.Controllers;

using System.Linq;
using Core.Domain.Events;
using Core.Exceptions;
using Core.Extensions;
using Dalrevik;
using Dalrevik.Enumerations;
using Dalrevik.Enumerations.Settings;
using Dalrevik.Extensions;
using Dalrevik.Model;
using Events.Circuits;
using Events.Controllers;
using Definitions;
using Repositories;
using System;
using System.Collections.Generic;
using Domain.Entities.Configuration.Circuits;

public class ReplaceControllerService : IReplaceControllerService
{
    private readonly ICircuitRepository _circuitRepository;
    private readonly IControllerRepository _controllerRepository;
    private readonly IPanelRepository _panelRepository;
    private readonly IDomainEventCollector _domainEventCollector;

    public ReplaceControllerService(ICircuitRepository circuitRepository,
        IControllerRepository controllerRepository,
        IPanelRepository panelRepository,
        IDomainEventCollector domainEventCollector)
    {
        this._circuitRepository = circuitRepository;
        this._controllerRepository = controllerRepository;
        this._panelRepository = panelRepository;
        this._domainEventCollector = domainEventCollector;
    }

    public void ReplaceController(Guid existingControllerId, DeviceType newControllerType, string newControllerName, Dictionary<DeviceCreationSettings, object> settings)
    {
        var existingController = this._controllerRepository.GetById(existingControllerId);

        if (existingController == null)
        {
            throw new TraceNetCloudException("Controller doesn't exist!");
        }

        var newDeviceAddress = this.GetNewDeviceAddress(newControllerType, settings, existingController);

        // The new address is built from the existing ExternalId, and this Exists check runs before
        // any mutation, so a clash leaves the controller untouched.
        if (this._controllerRepository.Exists(newDeviceAddress.ExternalId))
        {
            throw new TraceNetCloudException("Target Controller already exists!");
        }

        existingController.Rename(newName: newControllerName);
        existingController.ChangeDeviceAddress(newDeviceAddress: newDeviceAddress);

        this._controllerRepository.Update(existingController);

        // Renumbering happens only when the settings hold a StartingCircuitNumber whose ToString()
        // parses as an int. Otherwise circuits keep their numbers and no panel check runs.
        if (settings != null && settings.TryGetValue(DeviceCreationSettings.StartingCircuitNumber, out var value)
            && int.TryParse(value.ToString(), out var intVal))
        {
            // circuitNumber is incremented after each use, so with a start of 5, three circuits
            // become 5, 6 and 7 in the order Circuits yields them.
            var circuitNumber = intVal;
            existingController.Circuits.ToList().ForEach(c =>
            {
                c.ChangeCircuitNumber(newCircuitNumber: circuitNumber++);
                this._circuitRepository.Update(c);
                // Every parameter of every setting is added again with its current value and
                // device index, using the unit parsed from its Embryx unit string for both unit
                // arguments. The circuit is then updated a second time.
                foreach (var setting in c.Settings)
                {
                    foreach (var settingParameter in setting.Value)
                    {
                        var parameter = settingParameter.Value;
                        var unit = parameter.Unit.UnitFromEmbryxString();
                        c.AddSetting(setting.Key, parameter.CurrentValue, unit, unit, parameter.DeviceIndex);
                    }
                }

                this._circuitRepository.Update(c);
            });

            if (existingController.PanelId != null && this._panelRepository.Exists((Guid)existingController.PanelId))
            {
                // Runs only when PanelId is set and that panel exists. intVal is the start value
                // before any incrementing, and MaxCircuits sets the width of the range.
                ValidatePanelStartingCircuitNumber(panelId: (Guid)existingController.PanelId, circuitList: existingController.Circuits, from: intVal, controllerCircuitCount: existingController.MaxCircuits);

                var panel = this._panelRepository.GetById(entityId: (Guid)existingController.PanelId, loadChildren: false);
                panel.TestAddController(newController: existingController);
            }
        }

        // Only circuit address and circuit number change events are kept here. The delete and
        // create loops below read just the address-change ones.
        var pendingEvents = existingController.Circuits.SelectMany(c => c.GetPendingEvents()).Where(e => e is CircuitDeviceAddressChangedEvent or CircuitCircuitNumberChangedEvent).ToList();
        // Single() throws unless the address change raised exactly one device address change
        // event.
        var controllerDeviceAddressChangedEvent = existingController.GetPendingEvents().OfType<ControllerDeviceAddressChangedEvent>().Single();
        // Maps each circuit id to the same circuit object, which CircuitCreatedEvent receives
        // below. ToDictionary throws if two circuits share an id.
        var cloneCircuitList = existingController.Circuits.ToDictionary(c => c.CircuitId);

        // Event order is fixed: circuit deletions under each OldExternalId, then controller
        // deletion, then controller creation, then circuit creation.
        foreach (var removedCircuitEvent in pendingEvents.OfType<CircuitDeviceAddressChangedEvent>())
        {
            this._domainEventCollector.Collect(new CircuitDeletedEvent(
                circuitId: removedCircuitEvent.CircuitId,
                externalId: removedCircuitEvent.OldExternalId));
        }

        // Type and ExternalId come from the event's old values, while the name is the one already
        // set by Rename.
        this._domainEventCollector.Collect(new ControllerDeletedEvent(
            controllerId: controllerDeviceAddressChangedEvent.ControllerId,
            controllerType: controllerDeviceAddressChangedEvent.OldControllerType,
            controllerName: existingController.Name,
            controllerExternalId: controllerDeviceAddressChangedEvent.OldExternalId));

        this._domainEventCollector.Collect(new ControllerCreatedEvent(existingController, newControllerType));
        foreach (var addedCircuitEvent in pendingEvents.OfType<CircuitDeviceAddressChangedEvent>())
        {
            this._domainEventCollector.Collect(new CircuitCreatedEvent(cloneCircuitList[addedCircuitEvent.CircuitId]));
        }

        // Throws on the first failing rule: first an overlap with circuits of other controllers on
        // the panel, then a range outside 1 to MaxCircuits. This controller's own circuits are
        // excluded, so its previous numbers never count as conflicts.
        void ValidatePanelStartingCircuitNumber(Guid panelId, IEnumerable<CircuitBase> circuitList, int from, int controllerCircuitCount)
        {
            var panel = this._panelRepository.GetById(entityId: panelId, loadChildren: true);
            var exclusionList = circuitList.Select(c => c.CircuitId).ToHashSet();
            var usedCircuitNumbers = panel.Controllers.SelectMany(c => c.Circuits)
                .Where(c => !exclusionList.Contains(c.CircuitId))
                .Select(c => c.CircuitNumber);

            // Example: from 5 with 4 circuits gives to 8, so the range 5 to 8 is checked, and a
            // panel with MaxCircuits 6 then fails the second test.
            var to = from + controllerCircuitCount - 1;

            // Has overlap with existing number
            var overlapCircuitNumbers = usedCircuitNumbers.Where(num => num.Between(from, to)).Order().ToList();
            if (overlapCircuitNumbers.Count > 0)
            {
                throw new TraceNetCloudValidationException(
                    $"The proposed circuit number range ({from} - {to}) conflicts with existing circuits on this Panel: {string.Join(", ", overlapCircuitNumbers)}.");
            }

            if (from < 1 || to > panel.MaxCircuits)
            {
                throw new TraceNetCloudValidationException(
                    $"The proposed circuit number range ({from} - {to}) is outside the valid range for this Panel ({1} - {panel.MaxCircuits}).");
            }
        }
    }

    /// <summary>
    /// A null settings dictionary is treated as empty, which gives Modbus address 0. The existing
    /// ExternalId keeps its other parts, and only context and Modbus address are swapped. Each is
    /// written as two lowercase hex digits, so Modbus address 17 becomes "11".
    /// </summary>
    private EmbryxId GetNewDeviceAddress(DeviceType newControllerType, Dictionary<DeviceCreationSettings, object> settings, Entities.Configuration.Controllers.ControllerBase existingController)
    {
        settings ??= new Dictionary<DeviceCreationSettings, object>();

        var modbusAddress = GetAddressValue(settings);
        var newContext = this.GetContext(newControllerType);
        var deviceAddress = new EmbryxId(existingController.ExternalId)
            .ChangeContext(newContextId: ((int)newContext).ToString("x2"))
            .ChangeModbusAddress(newModbusAddress: modbusAddress.ToString("x2"));

        return deviceAddress;
    }

    /// <summary>
    /// Only Genesis, Blueprint and Lambda map to a context. Any other DeviceType throws
    /// NotSupportedException, and because this runs inside GetNewDeviceAddress, it does so before
    /// the controller is changed.
    /// </summary>
    private EmbryxEnums.Contexts GetContext(DeviceType newControllerType)
    {
        var newContext = newControllerType switch
        {
            DeviceType.Genesis => EmbryxEnums.Contexts.GenesisController,
            DeviceType.Blueprint => EmbryxEnums.Contexts.HawkController,
            DeviceType.Lambda => EmbryxEnums.Contexts.LambdaController,
            _ => throw new NotSupportedException($"Unsupported controller conversion: {newControllerType}")
        };

        return newContext;
    }

    /// <summary>
    /// Convert.ToInt32 accepts boxed numbers or numeric strings and throws FormatException for
    /// other text. A missing key yields 0.
    /// </summary>
    private static int GetAddressValue(IReadOnlyDictionary<DeviceCreationSettings, object> settings)
    {
        return Convert.ToInt32(settings.ContainsKey(DeviceCreationSettings.ModbusAddress)
            ? settings[DeviceCreationSettings.ModbusAddress]
            : settings.ContainsKey(DeviceCreationSettings.ModbusAddress)
                ? settings[DeviceCreationSettings.ModbusAddress]
                : 0);
    }
}
