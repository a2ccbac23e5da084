/*
 * Applies a batch of reported setting values to one circuit, found by external id or by device id,
 * then saves the circuit and hands its pending domain events to the collector. Both public
 * overloads load the circuit and share AddSettingsInternal. That method converts each value's
 * unit, picks a display unit through GetDisplayUnit and adds the setting to the circuit.
 * Temperature display units come from the injected per-controller cache. A static timer clears a
 * static dictionary every 15 minutes.
 */
using System.Collections.Concurrent;
using System.Text;
using System.Timers;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Constants;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Circuits;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;

namespace Galvinia.TraceNetCloud.Domain.Services.Circuits;

public class AddCircuitSettingsService : IAddCircuitSettingsService
{
    private static ConcurrentDictionary<Guid, Unit> ControllerTemperatureDisplayUnits =
        new ConcurrentDictionary<Guid, Unit>();
    static System.Timers.Timer _cacheInvalidator = new(900000); // 15 minutes

    private readonly ICircuitRepository _circuitRepository;
    private readonly ILogHelper _logHelper;
    private readonly IDomainEventCollector _domainEventCollector;
    private readonly IControllerTemperatureDisplayUnitCache _controllerTemperatureDisplayUnitCache;


    static AddCircuitSettingsService()
    {
        // Elapsed runs on a thread-pool thread. AutoReset keeps its default of true, so this clear
        // repeats every interval for the life of the process.
        _cacheInvalidator.Elapsed += (o, e) => { AddCircuitSettingsService.ControllerTemperatureDisplayUnits.Clear(); };
        _cacheInvalidator.Start();
    }

    public AddCircuitSettingsService(
        ICircuitRepository circuitRepository,
        ILogHelper logHelper,
        IDomainEventCollector domainEventCollector,
        IControllerTemperatureDisplayUnitCache controllerTemperatureDisplayUnitCache
        )
    {
        _circuitRepository = circuitRepository;
        _logHelper = logHelper;
        _domainEventCollector = domainEventCollector;
        _controllerTemperatureDisplayUnitCache = controllerTemperatureDisplayUnitCache;
    }

    public void AddSettings(string externalId,
        IReadOnlyDictionary<EmbryxCircuitSetting, UnitValue> settings)
    {
        var circuit = _circuitRepository.GetByExternalId(externalId, true);
        AddSettingsInternal(circuit, settings);
    }
    private void AddSettingsInternal(CircuitBase circuit,
        IReadOnlyDictionary<EmbryxCircuitSetting, UnitValue> settings)
    {
        // A missing circuit is not reported to the caller. Each requested setting goes into one
        // error log entry, one line per setting, and nothing is saved or collected.
        if (circuit == null)
        {
            var builder = new StringBuilder($"{Environment.NewLine}No {"circuit"} with the given ExternalId exists: {circuit?.ExternalId}");

            foreach (var (setting, value) in settings)
            {
                builder.AppendLine($"{Environment.NewLine}Setting: {setting}={value.Value}{value.Unit}");
            }

            _logHelper.LogError(builder.ToString());

            return;
        }

        foreach (var (setting, value) in settings)
        {
            // The unit text is mapped to its device form and then looked up to get the server-side
            // Unit. That Unit is stored with the setting and also drives the display unit choice.
            var unit = (Unit)Units.UnitsStringToValue[value.Unit.ToEmbryxUnit()];

            circuit.AddSetting(setting, value.Value, unit, GetDisplayUnit(circuit.ControllerId, unit), 0);
        }



        // The save is skipped when adding the settings raised no events. The collector is still
        // called, possibly with an empty list.
        if (circuit.GetPendingEvents().Any())
        {
            _circuitRepository.Update(circuit);
        }

        _domainEventCollector.Collect(circuit.GetPendingEvents());
    }

    private Unit GetDisplayUnit(Guid controllerId, Unit serverUnit)
    {
        // Only temperatures have a per-controller display unit. For example, an amps value is
        // returned unchanged, while a temperature goes to the cache with the controller id and the
        // server unit.
        if (serverUnit.UnitType() != UnitType.Temperature)
        {
            return serverUnit;
        }

        var displayUnit = _controllerTemperatureDisplayUnitCache.GetControllerTemperatureDisplayUnit(controllerId, serverUnit);

        return displayUnit;
    }

    public void AddSettings(Guid deviceId, IReadOnlyDictionary<EmbryxCircuitSetting, UnitValue> commandSettings)
    {
        var circuit = _circuitRepository.GetById(deviceId, true);

        AddSettingsInternal(circuit, commandSettings);
    }
}
