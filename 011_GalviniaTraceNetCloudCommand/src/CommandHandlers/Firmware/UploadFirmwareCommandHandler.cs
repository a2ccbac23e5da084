/*
 * Uploads a firmware file and can also publish it in the same handling step. HandleInternal stores
 * the file through the upload service, which returns an id. Only when the command asks for
 * auto-publish does it pass that id to the publish service's single-argument overload.
 */
using Galvinia.TraceNetCloud.Command.CommandHandlers.Firmware.Commands;
using Galvinia.TraceNetCloud.Domain.Services.Firmware.Definitions;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Firmware;

public class UploadFirmwareCommandHandler :
    TransactedCommandHandlerBase<UploadFirmwareCommand>
{
    private readonly IUploadFirmwareService _uploadFirmwareService;
    private readonly IPublishFirmwareService _publishFirmwareService;

    public UploadFirmwareCommandHandler(
        IUploadFirmwareService uploadFirmwareService,
        IPublishFirmwareService publishFirmwareService,
        ITransactedCommandHandlerDependencies baseDependencies) : base(baseDependencies)
    {
        _uploadFirmwareService = uploadFirmwareService;
        _publishFirmwareService = publishFirmwareService;
    }

    protected override void HandleInternal(UploadFirmwareCommand command)
    {
        var firmwareFileId = _uploadFirmwareService.UploadFirmware(command.Filename, command.DataStream);

        // When AutoPublishFirmware is false the upload stands alone and the returned id is not
        // used.
        if (command.AutoPublishFirmware) _publishFirmwareService.PublishFirmware(firmwareFileId);
    }
}
