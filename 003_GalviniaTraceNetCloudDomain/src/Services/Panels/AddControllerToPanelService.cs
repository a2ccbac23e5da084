/*
 * Moves a controller onto the network device of the panel it is being added to. The panel and the
 * controller are loaded with their children, and the panel checks the controller first. The
 * panel's network device then supplies its device id and the first eight characters of its
 * external id, which the controller takes on. The controller is saved, and its pending events are
 * passed to the collector, only when that change left it modified.
 */
namespace Galvinia.TraceNetCloud.Domain.Services.Panels;

using System;

using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.Panels.Definitions;
using Galvinia.TraceNetCloud.Domain.Validation.Panels;

public class AddControllerToPanelService(
        IPanelRepository panelRepository,
        INetworkDeviceRepository networkDeviceRepository,
        IControllerRepository controllerRepository,
        IPanelValidator panelValidator,
        IDomainEventCollector domainEventCollector
    ) : IAddControllerToPanelService
{
    private readonly IPanelRepository _panelRepository = panelRepository;
    private readonly INetworkDeviceRepository _networkDeviceRepository = networkDeviceRepository;
    private readonly IControllerRepository _controllerRepository = controllerRepository;
    private readonly IPanelValidator _panelValidator = panelValidator;
    private readonly IDomainEventCollector _domainEventCollector = domainEventCollector;

    public void AddController(Guid panelId, Guid controllerId)
    {
        PanelBase panel = _panelRepository.GetById(panelId, loadChildren: true);
        ControllerBase controller = _controllerRepository.GetById(controllerId, loadChildren: true);

        // Validate can add to panel
        panel.TestAddController(controller);

        // Ensure Controller is in the same device family
        var networkDevice = _networkDeviceRepository.GetById(panel.NetworkDeviceId!.Value, loadChildren: true);
        // The panel must already have a network device, because a null id makes .Value throw. The
        // range 0..8 keeps characters 0 through 7, so the device's external id must be at least
        // eight characters long or the slice throws.
        string externalId = networkDevice.ExternalId[0..8];    // Only need Physical Id
        controller.ChangeNetworkDevice(networkDevice.DeviceId, externalId);

        // Save changes
        if (controller.HasChanges)
        {
            // An unchanged controller is neither saved nor reported, so events leave only for a
            // controller that really moved.
            _controllerRepository.Update(controller);

            // Collect events for dispatch
            _domainEventCollector.Collect(controller.GetPendingEvents());
        }
    }
}
