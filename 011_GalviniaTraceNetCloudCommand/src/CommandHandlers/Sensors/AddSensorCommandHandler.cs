/*
 * Creates a sensor under a circuit. It loads the circuit, derives the sensor's external id from
 * the circuit's external id and the sensor index, and passes that id to the creation service.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.Sensors.Commands;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.Sensors.Definitions;
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Sensors;

public class AddSensorCommandHandler : TransactedCommandHandlerBase<AddSensorCommand>
{
    private readonly ICircuitRepository _circuitRepository;
    private readonly ICreateSensorService _addSettingService;

    public AddSensorCommandHandler(ICircuitRepository circuitRepository, ICreateSensorService addSettingService, ITransactedCommandHandlerDependencies baseDependencies) : base(baseDependencies)
    {
        _circuitRepository = circuitRepository;
        _addSettingService = addSettingService;
    }

    protected override void HandleInternal(AddSensorCommand command)
    {
        var circuit = _circuitRepository.GetById(command.CircuitId, true);

        // An unknown CircuitId ends the command silently: no sensor is created and no exception is
        // raised.
        if (circuit is null)
        {
            return;
        }

        // SensorIndex selects which sensor id ToSensorId derives from the circuit's id.
        var embryxId = new EmbryxId(circuit.ExternalId);
        var sensorExternalId = embryxId.ToSensorId(command.SensorIndex).ExternalId;

        _addSettingService.CreateSensorFromExternalId(command.SensorId, command.SensorName, sensorExternalId);
    }
}
