/*
 * Updates a controller's registration status. It prefers the external id carried by the command
 * and falls back to a device id cache lookup from the controller id.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.Controllers.Commands;
using Galvinia.TraceNetCloud.Command.Interfaces;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Controllers;

public class UpdateControllerRegistrationStatusCommandHandler : TransactedCommandHandlerBase<UpdateControllerRegistrationStatusCommand>
{
    private readonly IUpdateControllerRegistrationStatusService _updateControllerRegistrationStatusService;
    private readonly IDeviceIdCache _deviceIdCache;

    public UpdateControllerRegistrationStatusCommandHandler(IUpdateControllerRegistrationStatusService updateControllerRegistrationStatusService, IDeviceIdCache deviceIdCache,
                                                            ITransactedCommandHandlerDependencies baseDependencies)
        : base(baseDependencies)
    {
        _updateControllerRegistrationStatusService = updateControllerRegistrationStatusService;
        _deviceIdCache = deviceIdCache;
    }

    protected override void HandleInternal(UpdateControllerRegistrationStatusCommand command)
    {
        // If ExternalId is null or empty and ControllerId is also null, GetValueOrDefault supplies
        // the default Guid instead of throwing, and whatever the cache returns for it is passed
        // on.
        string externalId = command.ExternalId.IsNotNullOrEmpty() ? command.ExternalId! : _deviceIdCache.GetExternalId(command.ControllerId.GetValueOrDefault());

        // The ! only silences the nullable warning; a null result from the cache reaches the
        // service as is.
        _updateControllerRegistrationStatusService.UpdateController(externalId!, command.NewStatus);
    }
}
