using System.Linq;
using System.Runtime.Versioning;
using System.Text;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;

namespace Galvinia.TraceNetCloud.Domain.Services.Circuits;

/// <seealso cref="Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions.IAddCircuitSettingService" />
public class AddCircuitSettingService : IAddCircuitSettingService
{
    private readonly ICircuitRepository _circuitRepository;
    private readonly ILogHelper _logHelper;
    private readonly IDomainEventCollector _domainEventCollector;
    private readonly IControllerTemperatureDisplayUnitCache _controllerTemperatureDisplayUnitCache;

    /// <summary>
    /// Initializes a new instance of the <see cref="AddCircuitSettingService"/> class.
    /// </summary>
    /// <param name="circuitRepository">The circuit repository.</param>
    /// <param name="logHelper">The log helper.</param>
    /// <param name="domainEventCollector">The domain event collector.</param>
    /// <param name="controllerTemperatureDisplayUnitCache">Temperature display unit management.</param>
    public AddCircuitSettingService(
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


    /// <summary>
    /// Adds the setting value to the respective channel
    /// </summary>
    /// <param name="externalId">The external identifier.</param>
    /// <param name="settingType">Type of the setting.</param>
    /// <param name="value">The value.</param>
    /// <param name="serverUnit">The server unit.</param>
    /// <param name="deviceIndex">Optional index of the RTD within the channel, for circuits with multiple RTD's.</param>
    public void AddSetting(string externalId, EmbryxCircuitSetting settingType, object value, string serverUnit, byte deviceIndex)
    {
        // The boolean argument is passed on to the repository as is. The lookup can return null,
        // and that case is handled below rather than thrown.
        var dbChannel = _circuitRepository.GetByExternalId(externalId, true);

        // The unit is resolved before the null check so the error log can include it. A null,
        // empty or whitespace unit becomes Unit.None. Any other string must map to a key in
        // UnitsStringToValue after ToEmbryxUnit, or the dictionary indexer throws before anything
        // is logged.
        var unit = string.IsNullOrWhiteSpace(serverUnit)
            ? Dalrevik.Enumerations.Unit.None
            : (Dalrevik.Enumerations.Unit)Core.Constants.Units.UnitsStringToValue[serverUnit.ToEmbryxUnit()];

        // A reading for an unknown circuit is logged and dropped, so a device reporting against a
        // missing circuit does not stop processing.
        if (dbChannel == null)
        {
            // The message starts with a newline so the multi-line details begin on their own line
            // in the log.
            StringBuilder errorMessage = 
                new($"{System.Environment.NewLine}No item with the given ExternalId exists: {externalId}");
            // The value and unit are written together, so a reading of 40 with unit C appears as
            // "=40C".
            errorMessage.AppendLine($"{System.Environment.NewLine}Setting: {settingType}={value}{unit} RTDIndex={deviceIndex}");
            // This method only logs here. Nothing is updated and no events are collected.
            _logHelper.LogError(errorMessage.ToString());
            return;
        }

        //Unit conversion
        var displayUnit = GetDisplayUnit(dbChannel.ControllerId, unit);

        // The value is stored as text. A null value would throw at ToString here. Both the
        // reported unit and the resolved display unit are passed on, so any conversion happens
        // inside the circuit.
        dbChannel.AddSettingWithValidation(settingType, value.ToString(), unit, displayUnit, deviceIndex);

        // The circuit is persisted only when adding the setting raised events. A setting that
        // changes nothing causes no write.
        if(dbChannel.GetPendingEvents().Any())
            _circuitRepository.Update(dbChannel);

        // Events are collected after Update, so they are handed on only once the changed circuit
        // has been given to the repository. An empty set of events is still passed to the
        // collector.
        _domainEventCollector.Collect(dbChannel.GetPendingEvents());

    }

    /// <summary>
    /// Gets the display unit based on the server unit from the controller
    /// </summary>
    /// <param name="controllerId">Related circuit's controller id</param>
    private Unit GetDisplayUnit(System.Guid controllerId, Dalrevik.Enumerations.Unit serverUnit)
    {
        //Temperature Units are resolved to controller level preferences.
        // All other units are returned as-is.
        if (serverUnit.UnitType() is not UnitType.Temperature)
            return serverUnit;

        // controllerDisplayUnit
        return _controllerTemperatureDisplayUnitCache.GetControllerTemperatureDisplayUnit(controllerId, serverUnit);
    }
}
