/*
 * Renames one configuration entity chosen by a type name string. ChangeName parses the string into
 * NamedDeviceType, and GetEntityById loads the entity from the matching repository as an
 * IRenamable. The entity then renames itself, and UpdateEntity writes it back through the same
 * repository and hands its pending domain events to the collector. The type name must parse before
 * anything is loaded, and nothing is saved or collected when the rename leaves the entity
 * unchanged.
 */
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Circuits;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Locations;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.NetworkDevices;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.ProcessTags;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Sensors;
using Galvinia.TraceNetCloud.Domain.Interfaces;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.Definitions;

namespace Galvinia.TraceNetCloud.Domain.Services;

public class NameChangeService : INameChangeService
{
    private readonly ILocationRepository _locationRepository;
    private readonly INetworkDeviceRepository _networkDeviceRepository;
    private readonly IPanelRepository _panelRepository;
    private readonly IControllerRepository _controllerRepository;
    private readonly ICircuitRepository _circuitRepository;
    private readonly IProcessTagRepository _processTagRepository;
    private readonly ISensorRepository _sensorRepository;
    private readonly IDomainEventCollector _domainEventCollector;

    /// <summary>
    /// Model names share the numeric value of their base kind. After parsing, "Bridge" or
    /// "Swordfish" is the value 4, equal to NetworkDevice, and "RTD" is 9, equal to Sensor, so the
    /// switches below need cases only for the base kinds. No member has the value 2.
    /// </summary>
    private enum NamedDeviceType
    {
        // Root site
        Site = 1,

        // Device model types map onto their base entity kind
        Location = 3,
        /// <summary>
        /// C# enums may refer to a member before it is declared, so this alias takes the value 4.
        /// </summary>
        Bridge = NetworkDevice,
        Swordfish = NetworkDevice,
        Bonefish = NetworkDevice,
        NetworkDevice = 4,
        GenesisPanel = Panel,
        Panel = 5,
        TC101 = Controller,
        TCM18 = Controller,
        TCM2 = Controller,
        DCM = Controller,
        ECM = Controller,
        TC1818 = Controller,
        TC201 = Controller,
        TC202 = Controller,
        Starfish = Controller,
        Controller = 6,
        Circuit = 7,
        ProcessTag = 8,
        Sensor = 9,
        RTD = Sensor,
        CurrentSensor = Sensor,
        GroundCurrentSensor = Sensor
    }

    public NameChangeService(ILocationRepository locationRepository, INetworkDeviceRepository networkDeviceRepository, IPanelRepository panelRepository,
        IControllerRepository controllerRepository, ICircuitRepository circuitRepository, IProcessTagRepository processTagRepository, 
        ISensorRepository sensorRepository, IDomainEventCollector domainEventCollector)
    {
        _locationRepository = locationRepository;
        _networkDeviceRepository = networkDeviceRepository;
        _panelRepository = panelRepository;
        _controllerRepository = controllerRepository;
        _circuitRepository = circuitRepository;
        _processTagRepository = processTagRepository;
        _sensorRepository = sensorRepository;
        _domainEventCollector = domainEventCollector;
    }


    /// <summary>
    /// Changes the name of a named entity.
    /// </summary>
    /// <param name="id"></param>
    /// <param name="newName"></param>
    /// <param name="entityType"></param>
    /// <exception cref="ArgumentOutOfRangeException"></exception>
    public void ChangeName(Guid id, string newName, string entityType)
    {
        // Enum.Parse matches names case-sensitively and throws ArgumentException for an unknown
        // name. It also accepts a numeric string: "7" parses to Circuit.
        var deviceType = Enum.Parse<NamedDeviceType>(entityType);

        var entity = GetEntityById(id, deviceType);
        entity.Rename(newName);
        UpdateEntity(entity, deviceType);
    }

    /// <summary>
    /// Site has no case here, so a rename request for "Site" ends in ArgumentOutOfRangeException
    /// before any entity is loaded.
    /// </summary>
    private IRenamable GetEntityById(Guid id, NamedDeviceType deviceType)
    {
        return deviceType switch
        {
            NamedDeviceType.Location => _locationRepository.GetById(id),
            NamedDeviceType.NetworkDevice => _networkDeviceRepository.GetById(id),
            NamedDeviceType.Panel => _panelRepository.GetById(id),
            NamedDeviceType.Controller => _controllerRepository.GetById(id),
            NamedDeviceType.Circuit => _circuitRepository.GetById(id),
            NamedDeviceType.ProcessTag => _processTagRepository.GetById(id),
            NamedDeviceType.Sensor => _sensorRepository.GetById(id),
          
            _ => throw new ArgumentOutOfRangeException(nameof(deviceType), deviceType, null)
        };
    }

    private void UpdateEntity(IRenamable entity, NamedDeviceType deviceType)
    {
        // When HasChanges is false the method returns early, so neither the repository nor the
        // collector is touched.
        if (!entity.HasChanges)
        {
            return;
        }

        switch (deviceType)
        {
            // Site makes no update call but still reaches the event collection below. ChangeName
            // never gets here with Site because GetEntityById throws first.
            case NamedDeviceType.Site: break;
            case NamedDeviceType.Location:
                // Each cast expects the loaded entity to be the concrete base type of its kind.
                // This holds as long as GetEntityById and this switch use the same repository for
                // each kind.
                _locationRepository.Update((Location)entity);
                break;
            case NamedDeviceType.NetworkDevice:
                _networkDeviceRepository.Update((NetworkDeviceBase)entity);
                break;
            case NamedDeviceType.Panel:
                _panelRepository.Update((PanelBase)entity);
                break;
            case NamedDeviceType.Controller:
                _controllerRepository.Update((ControllerBase)entity);
                break;
            case NamedDeviceType.Circuit:
                _circuitRepository.Update((CircuitBase)entity);
                break;
            case NamedDeviceType.ProcessTag:
                _processTagRepository.Update((ProcessTag)entity);
                break;
            case NamedDeviceType.Sensor:
                _sensorRepository.Update((SensorBase)entity);
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(deviceType), deviceType, null);
        }

        // Events are collected only after the repository update call has returned.
        var pendingEvents = entity.GetPendingEvents(false);
        _domainEventCollector.Collect(pendingEvents);
    }
}
