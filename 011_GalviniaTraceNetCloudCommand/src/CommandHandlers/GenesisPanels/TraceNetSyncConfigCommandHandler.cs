/*
 * Processes a TraceNetSync file for Genesis panel configuration. HandleInternal writes a fixed
 * trace message and then hands the bridge id and the command's memory stream to the service's
 * ProcessGenesisPanelCreation. The log helper comes from the shared base dependencies.
 */
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Command.CommandHandlers.GenesisPanels.Commands;
using Galvinia.TraceNetCloud.Domain.Services.GenesisPanels.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.GenesisPanels;

public class TraceNetSyncConfigCommandHandler : TransactedCommandHandlerBase<TraceNetSyncConfigCommand>
{
    private readonly ITraceNetSyncConfigService _traceNetSyncConfigService;
    private readonly ILogHelper _logHelper;

    public TraceNetSyncConfigCommandHandler(
        ITraceNetSyncConfigService traceNetSyncConfigService,
        ITransactedCommandHandlerDependencies dependencies) : base(dependencies)
    {
        _traceNetSyncConfigService = traceNetSyncConfigService;
        _logHelper = dependencies.LogHelper;
    }

    protected override void HandleInternal(TraceNetSyncConfigCommand command)
    {
        _logHelper.LogTrace("Processing TraceNetSync File for Genesis Panel Configuration.");
        // The stream is passed on exactly as the command holds it, and this code neither copies
        // nor rewinds it, so its position is wherever the sender left it.
        _traceNetSyncConfigService.ProcessGenesisPanelCreation(command.BridgeId, command.MemoryStream);
    }
}
