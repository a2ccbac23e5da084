/*
 * Handles the stop-firmware-update command. The handler logs the incoming command at trace level
 * and then calls the stop service, which takes no arguments because the command carries no data.
 */
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Firmware.Commands;
using Galvinia.TraceNetCloud.Domain.Services.Firmware.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Firmware;

public class StopFirmwareUpdateCommandHandler :
    TransactedCommandHandlerBase<StopFirmwareUpdateCommand>
{
    private readonly ILogHelper _logHelper;
    private readonly IStopFirmwareUpdateService _stopFirmwareUpdateService;

    /// <summary>
    /// Unlike handlers that read LogHelper from the base dependencies, this one receives its log
    /// helper as a separate constructor argument.
    /// </summary>
    public StopFirmwareUpdateCommandHandler(
        ILogHelper logHelper, IStopFirmwareUpdateService stopFirmwareUpdateService, ITransactedCommandHandlerDependencies dependencies) : 
        base(dependencies)
    {
        _logHelper = logHelper;
        _stopFirmwareUpdateService = stopFirmwareUpdateService;
    }

    protected override void HandleInternal(StopFirmwareUpdateCommand command)
    {
        _logHelper.LogTrace(command);
        _stopFirmwareUpdateService.StopFirmwareUpdate();
    }
}
