/*
 * Records a firmware completion date for an external id. HandleInternal traces the whole command
 * first and then passes its id and date to the completion service. Because of that order, the
 * trace call has already run even when the service call throws.
 */
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Firmware.Commands;
using Galvinia.TraceNetCloud.Domain.Services.Firmware.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Firmware;

public class UpdateFirmwareProgressCompletionCommandHandler :
    TransactedCommandHandlerBase<UpdateFirmwareCompletionDateCommand>
{
    private readonly ILogHelper _logHelper;
    private readonly IUpdateFirmwareCompletionService _updateFirmwareCompletionService;

    /// <summary>
    /// The log helper is injected directly rather than taken from the base dependencies.
    /// </summary>
    public UpdateFirmwareProgressCompletionCommandHandler(
        ILogHelper logHelper, IUpdateFirmwareCompletionService updateFirmwareCompletionService, ITransactedCommandHandlerDependencies dependencies) : 
        base(dependencies)
    {
        _logHelper = logHelper;
        _updateFirmwareCompletionService = updateFirmwareCompletionService;
    }

    protected override void HandleInternal(UpdateFirmwareCompletionDateCommand command)
    {
        _logHelper.LogTrace(command);
        _updateFirmwareCompletionService.UpdateCompletionDate(command.ExternalId, command.CompletionDate);
    }
}
