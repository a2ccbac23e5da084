/*
 * Records a new state for a system alert. The handler logs the associated item at trace level,
 * then passes the item, alert type, state, severity and event date to the alert state service.
 */
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Command.CommandHandlers.SystemAlerts.Commands;
using Galvinia.TraceNetCloud.Core.Enumerations.SystemAlerts;
using Galvinia.TraceNetCloud.Domain.Services.SystemAlerts.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.SystemAlerts;

public class AddSystemAlertStateCommandHandler : TransactedCommandHandlerBase<AddSystemAlertStateCommand>
{
    private readonly IAddSystemAlertStateService _addSystemAlertSateService;
    private readonly ILogHelper _logHelper;

    public AddSystemAlertStateCommandHandler(
        IAddSystemAlertStateService addSystemAlertStateService,
        ITransactedCommandHandlerDependencies baseDependencies) : base(baseDependencies)
    {
        _addSystemAlertSateService = addSystemAlertStateService;
        // Taken from the base-class dependencies rather than injected separately.
        _logHelper = baseDependencies.LogHelper;
    }

    protected override void HandleInternal(AddSystemAlertStateCommand command)
    {
        // The log label calls AssociatedItem an ExternalDeviceId. Only this one value is logged,
        // and it is logged before the service call.
        _logHelper.LogTrace($"[AddSystemAlertStateCommand] ExternalDeviceId: {command.AssociatedItem}");
        _addSystemAlertSateService.AddSystemAlertState(
            command.AssociatedItem,
            command.SystemAlertType,
            command.SystemAlertState,
            command.SystemAlertSeverity,
            command.EventDate);
    }
}
