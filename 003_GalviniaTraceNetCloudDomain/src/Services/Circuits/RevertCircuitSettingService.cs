/*
 * Reverts a single setting on a circuit and records the result as domain events. When the circuit
 * id is unknown, an error naming the id, setting, value, unit and device index is logged and
 * nothing else happens. Otherwise the unit string is converted to a Unit, temperature units are
 * swapped for the controller's display unit from a cache, and the circuit applies the revert
 * itself. The circuit is saved only when the revert raised pending events, but those events are
 * always handed to the collector.
 */
using System.Text;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Constants;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;
using IDomainEventCollector = Galvinia.TraceNetCloud.Core.Domain.Events.IDomainEventCollector;

namespace Galvinia.TraceNetCloud.Domain.Services.Circuits
{
    public class RevertCircuitSettingService : IRevertCircuitSettingService
    {
        private readonly ICircuitRepository _circuitRepository;
        private readonly ILogHelper _logHelper;
        private readonly IDomainEventCollector _domainEventCollector;
        private readonly IControllerTemperatureDisplayUnitCache _controllerTemperatureDisplayUnitCache;

        public RevertCircuitSettingService(ICircuitRepository circuitRepository, ILogHelper logHelper, IDomainEventCollector domainEventCollector, IControllerTemperatureDisplayUnitCache controllerTemperatureDisplayUnitCache)
        {
            _circuitRepository = circuitRepository;
            _logHelper = logHelper;
            _domainEventCollector = domainEventCollector;
            _controllerTemperatureDisplayUnitCache = controllerTemperatureDisplayUnitCache;
        }

        public void RevertSetting(Guid circuitId, EmbryxCircuitSetting settingType, object value, string unit, byte deviceIndex)
        {
            var circuit = _circuitRepository.GetById(circuitId, true);

            if (circuit == null)
            {
                // The message starts with a newline, and the second line with the setting details
                // is added on its own line below it.
                StringBuilder message = new StringBuilder($"{Environment.NewLine}No {nameof(circuit)} with the given Id exists: {circuitId}");

                message.AppendLine($"{Environment.NewLine}Setting: {settingType}={value}{unit} RTDIndex={deviceIndex}");

                _logHelper.LogError(message.ToString());
                return;
            }

            // The converted string is the key into UnitsStringToValue, and the value "None" is
            // rewritten to lowercase "none" before that lookup; any other result is used exactly
            // as returned.
            var embryxUnit = unit.ToEmbryxUnit();
            
            if (embryxUnit.Equals("None"))
            {
                embryxUnit = "none";
            }
            
            var revertedUnits = (Unit)Units.UnitsStringToValue[embryxUnit];

            // A null value becomes an empty string, so the circuit always receives a non-null
            // setting value.
            circuit.RevertSetting(settingType, value?.ToString() ?? string.Empty, GetDisplayUnit(circuit.ControllerId, revertedUnits), deviceIndex);

            // Without pending events the revert changed nothing, so the write to the repository is
            // skipped.
            if (circuit.GetPendingEvents().Any())
            {
                _circuitRepository.Update(circuit);
            }

            _domainEventCollector.Collect(circuit.GetPendingEvents());
        }

        /// <summary>
        /// Units that are not temperatures pass through unchanged. For temperatures, the
        /// controller's cached display unit is fetched, and the server unit is passed along with
        /// the controller id.
        /// </summary>
        private Unit GetDisplayUnit(Guid controllerId, Unit serverUnit)
        {
            if (serverUnit.UnitType() != UnitType.Temperature)
            {
                return serverUnit;
            }

            return _controllerTemperatureDisplayUnitCache.GetControllerTemperatureDisplayUnit(controllerId, serverUnit);
        }
    }
}
