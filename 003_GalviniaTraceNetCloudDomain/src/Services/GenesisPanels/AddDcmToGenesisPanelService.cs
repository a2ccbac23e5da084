/*
 * Adds a DCM controller to an existing Genesis panel. Checks run in this order: the panel exists,
 * its controller collection is loaded, it holds fewer than 12 DCMs, no controller already uses the
 * requested address, and the panel has a network device. Creation then goes through the inherited
 * DoCreateController, which works with this class's ControllerType, DefaultCircuitSettings and
 * CreateNewController.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Domain.Services.Controllers.CreateController;
using Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Domain.Services.GenesisPanels.Definitions;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Core.Exceptions;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Dalrevik.Model;
namespace Galvinia.TraceNetCloud.Domain.Services.GenesisPanels;

public class AddDcmToGenesisPanelService : CreateControllerBase, IAddDcmToGenesisPanelService
{
    private readonly IGenesisPanelRepository _genesisPanelRepository;
    
    public AddDcmToGenesisPanelService(IGenesisPanelRepository genesisPanelRepository, 
        IControllerBaseDependencies controllerBaseDependencies)
        : base(controllerBaseDependencies
        )
    {
        _genesisPanelRepository = genesisPanelRepository;
    }
    
    public void AddDcm(Guid dcmId, Guid genesisPanelId, int address, int? startingCircuitIndex = null)
    {
        var existingPanel = _genesisPanelRepository.GetById(genesisPanelId);
        if (existingPanel == null)
        {
            throw new TraceNetCloudException($"The Genesis Panel with ID [{genesisPanelId}] does not exist, or was removed from the system");
        }
        
        if (existingPanel.Controllers == null)
        {
            throw new TraceNetCloudException($"The Genesis Panel with ID [{genesisPanelId}] did not load properly (null DCM collection)");
        }

        // Only controllers of type DCM count toward the limit, so a panel with 11 DCMs passes and
        // one with 12 is refused; other controller types are not counted.
        if (existingPanel.Controllers.OfType<DCM>().Count() >= 12)
        {
            throw new TraceNetCloudException("Genesis Panels can only support 12 DCMs");
        }

        // Every controller is checked, whatever its type, by comparing its parsed channel with the
        // address as two-digit uppercase hex: address 10 becomes "0A".
        var panelHasControllerAtAddress = existingPanel.Controllers.Any(o=> new EmbryxId(o.ExternalId).CircuitChannel == address.ToString("X2"));
        if (panelHasControllerAtAddress)
        {
            throw new TraceNetCloudException($"Specified Genesis Panel already has a DCM at address {address}");
        }
        
        if (existingPanel.NetworkDeviceId == null)
        {
            throw new TraceNetCloudException($"Genesis Panel must be assigned a Bonefish before controllers can be added");
        }
        
        // The same hex form builds the name, so address 10 gives "DCM-0A"; the null check above
        // makes unwrapping NetworkDeviceId here sound.
        DoCreateController(dcmId, existingPanel, existingPanel.NetworkDeviceId.Value, $"DCM-{address:X2}", address, 
            startingCircuitIndex, null);
    }
    
    public override DeviceType ControllerType => DeviceType.DCM;

    public override IEnumerable<CircuitSetting> DefaultCircuitSettings => new List<CircuitSetting>();

    protected override ControllerBase CreateNewController(Guid controllerId, string? externalId, Guid? panelId,
        Guid networkDeviceId, string controllerName)
    {
        return DCM.CreateNew(controllerId, externalId, panelId, networkDeviceId, controllerName);
    }
}
