/*
 * Deletes a DCM by handing its id straight to the shared controller-deletion service; no
 * Genesis-panel-specific checks run here, so any rules come from that service.
 */
using System;
using Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions;
using Galvinia.TraceNetCloud.Domain.Services.GenesisPanels.Definitions;
namespace Galvinia.TraceNetCloud.Domain.Services.GenesisPanels;

public class DeleteDcmFromGenesisPanelService : IDeleteDcmFromGenesisPanelService
{
    private readonly IDeleteControllerService _deleteControllerService;
    
    public DeleteDcmFromGenesisPanelService(IDeleteControllerService deleteControllerService)
    {
        _deleteControllerService = deleteControllerService;
    }
    
    public void DeleteDcm(Guid dcmId)
    {
        _deleteControllerService.DeleteController(dcmId);
    }
}
