/*
 * Creates a controller of any supported device type under a parent that is either a network device
 * or a panel. CreateController first resolves the parent into a network device id and, for a panel
 * parent, a panel id. It then reads the address, circuit count and starting circuit number from
 * the settings dictionary. Finally it hands the work to the one type-specific creation service
 * that matches the device type. Apart from its injected repositories and services the class keeps
 * no state between calls, and device types without a case fail with an exception.
 */
using System.Collections.Generic;
using System;
using Galvinia.TraceNetCloud.Core.Exceptions;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions;
using Galvinia.TraceNetCloud.Domain.Services.Sensors.Definitions;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Domain.Services.Controllers.CreateController
{
    public class CreateControllerService : ICreateControllerService
    {
        /// <summary>
        /// The two repositories serve only to decide whether the parent id names a network device
        /// or a panel, and to read a panel's network device id.
        /// </summary>
        private readonly IPanelRepository _panelRepository;
        private readonly INetworkDeviceRepository _networkDeviceRepository;
        /// <summary>
        /// One creation service per device family; the switch in CreateController calls exactly one
        /// per request, and a single service can cover several device types, as the ECM one covers
        /// four.
        /// </summary>
        private readonly ICreateECMService _createECMService;
        private readonly ICreateTC101Service _createTC101Service;
        private readonly ICreateTC1818Service _createTC1818Service;
        private readonly ICreateTC201Service _createTC201Service;
        private readonly ICreateTC202Service _createTC202Service;
        private readonly ICreateTCM18Service _createTCM18Service;
        private readonly ICreateTCM2Service _createTCM2Service;
        private readonly ICreateDCMService _createDCMService;
        private readonly ICreateGenesisPanel485Service _createGenesisPanel485Service;
        private readonly ICreateT2000Service _createT2000Service;
        private readonly ICreateNV910Service _createNv910Service;
        private readonly ICreateNV920Service _createNv920Service;
        private readonly ICreateNGC_UIT2Service _createNGC_UIT2Service;
        private readonly ICreateHtcService _createHtcService;
        private readonly ICreateHtc3Service _createHtc3Service;
        private readonly ICreateTS101Service _createTS101Service;
        private readonly ICreateTS202Service _createTS202Service;
        private readonly ICreateTS366Service _createTS366Service;
        private readonly ICreateAS_TS366Service _createAS_TS366Service;
        private readonly ICreateTS566Service _createTS566Service;
        private readonly ICreateGenesisDuoService _createGenesisDuoService;
        private readonly ICreateGenesisDuoWithLimiterService _createGenesisDuoWithLimiterService;
        private readonly ICreateSteamControllerService _createSteamControllerService;
        private readonly ICreateDtmService _createDtmService;

        /// <summary>
        /// All 26 collaborators arrive by injection and are stored unchanged; supporting another
        /// device type means adding a parameter here, a field above and a case in the switch.
        /// </summary>
        public CreateControllerService(IPanelRepository panelRepository,
                                       INetworkDeviceRepository networkDeviceRepository,
                                       ICreateECMService createECMService,
                                       ICreateTC101Service createTC101Service,
                                       ICreateTC1818Service createTC1818Service,
                                       ICreateTC201Service createTC201Service,
                                       ICreateTC202Service createTC202Service,
                                       ICreateTCM18Service createTCM18Service,
                                       ICreateTCM2Service createTCM2Service,
                                       ICreateDCMService createDCMService,
                                       ICreateGenesisPanel485Service createGenesisPanel485Service,
                                       ICreateT2000Service createT2000Service,
                                       ICreateNV910Service createNV910Service,
                                       ICreateNV920Service createNV920Service,
                                       ICreateNGC_UIT2Service createNGC_UIT2Service,
                                       ICreateHtcService createHtcService,
                                       ICreateHtc3Service createHtc3Service,
                                       ICreateTS101Service createTS101Service,
                                       ICreateTS202Service createTS202Service,
                                       ICreateTS366Service createTS366Service,
                                       ICreateAS_TS366Service createAS_TS366Service,
                                       ICreateTS566Service createTS566Service,
                                       ICreateGenesisDuoService createGenesisDuoService,
                                       ICreateGenesisDuoWithLimiterService createGenesisDuoWithLimiterService,
                                       ICreateSteamControllerService createSteamControllerService,
                                       ICreateDtmService createDtmService)
        {
            _panelRepository = panelRepository;
            _networkDeviceRepository = networkDeviceRepository;
            _createECMService = createECMService;
            _createTC101Service = createTC101Service;
            _createTC1818Service = createTC1818Service;
            _createTC201Service = createTC201Service;
            _createTC202Service = createTC202Service;
            _createTCM18Service = createTCM18Service;
            _createTCM2Service = createTCM2Service;
            _createDCMService = createDCMService;
            _createGenesisPanel485Service = createGenesisPanel485Service;
            _createT2000Service = createT2000Service;
            _createNv910Service = createNV910Service;
            _createNv920Service = createNV920Service;
            _createNGC_UIT2Service = createNGC_UIT2Service;
            _createHtcService = createHtcService;
            _createHtc3Service = createHtc3Service;
            _createTS101Service = createTS101Service;
            _createTS202Service = createTS202Service;
            _createTS366Service = createTS366Service;
            _createAS_TS366Service = createAS_TS366Service;
            _createTS566Service = createTS566Service;
            _createGenesisDuoService = createGenesisDuoService;
            _createGenesisDuoWithLimiterService = createGenesisDuoWithLimiterService;
            _createSteamControllerService = createSteamControllerService;
            _createDtmService = createDtmService;
        }

        /// <summary>
        /// parentId may be a network device id or a panel id, and settings may be null.
        /// createCircuits reaches only the DCM service, and circuitIds reaches only the TC1818,
        /// TCM18 and DTM services. Parent resolution and settings parsing both run before the type
        /// switch, so even an unsupported type can fail first with a panel or settings error.
        /// </summary>
        public void CreateController(Guid controllerId, Guid parentId, DeviceType controllerType, string controllerName, Dictionary<DeviceCreationSettings, object> settings, bool createCircuits = true, Dictionary<int, Guid> circuitIds = null)
        {
            Guid networkDeviceId;
            Guid? panelId = null;

            // Replacing null with an empty dictionary lets the three helpers below fall back to
            // their defaults instead of failing on ContainsKey.
            settings = settings ?? new Dictionary<DeviceCreationSettings, object>();

            // A parent that exists as a network device is used directly and leaves panelId null,
            // so the controller is created without a panel id.
            if (_networkDeviceRepository.Exists(parentId))
            {
                networkDeviceId = parentId;
            }
            else
            {
                // Otherwise the parent is loaded as a panel; the controller takes the panel's
                // network device, and a panel with no network device is rejected before any
                // controller is created.
                var panel = _panelRepository.GetById(parentId, true);
                if (!panel.NetworkDeviceId.HasValue)
                {
                    throw new TraceNetCloudException("Can not create a Controller without a NetworkDevice");
                }
                networkDeviceId = panel.NetworkDeviceId.Value;
                panelId = panel.PanelId;
            }

            // These values are parsed for every type, even when the chosen service ignores them,
            // so a non-numeric address or count in settings throws here whatever the type. With
            // neither address key present the address is 0.
            var address = GetAddressValue(settings);
            var numCircuits = GetNumberOfCircuits(settings);
            var startingCircuitNumber = GetStartingCircuitNumber(settings);

            switch (controllerType)
            {
                // All four ECM variants share one service, which receives the device type itself
                // so it can choose the ECM configuration; ECM controllers get no panel id.
                case DeviceType.ECM_C:
                case DeviceType.ECM_CL:
                case DeviceType.ECM_CH:
                case DeviceType.ECM_L:
                    _createECMService.CreateController(controllerId, networkDeviceId, controllerName, controllerType, address);
                    break;
                case DeviceType.TC101:
                    _createTC101Service.CreateController(controllerId, panelId, networkDeviceId, controllerName, address, startingCircuitNumber);
                    break;
                case DeviceType.TC1818:
                case DeviceType.TC1818_SR:
                    // The 16-circuit variant is signalled by a flag, set by a NumberOfCircuits
                    // setting of 16; any other count creates the 8-circuit layout.
                    _createTC1818Service.CreateController(controllerId, panelId, networkDeviceId, controllerName, address, numCircuits == 16, startingCircuitNumber, circuitIds);
                    break;
                case DeviceType.TC201:
                    _createTC201Service.CreateController(controllerId, panelId, networkDeviceId, controllerName, address);
                    break;
                case DeviceType.TC202:
                    _createTC202Service.CreateController(controllerId, panelId, networkDeviceId, controllerName, address, startingCircuitNumber);
                    break;
                case DeviceType.TCM18:
                    _createTCM18Service.CreateController(controllerId, panelId, networkDeviceId, controllerName, address, startingCircuitNumber, circuitIds);
                    break;
                case DeviceType.TCM2:
                    _createTCM2Service.CreateController(controllerId, panelId, networkDeviceId, controllerName, address, startingCircuitNumber);
                    break;
                case DeviceType.DCM:
                    _createDCMService.CreateController(controllerId, panelId, networkDeviceId, controllerName, address, startingCircuitNumber, createCircuits);
                    break;
                case DeviceType.GenesisPanel485:
                    // Without a NumberOfCircuits setting the Genesis 485 panel is created with 72
                    // circuits, whereas T2000 below receives the nullable count unchanged.
                    _createGenesisPanel485Service.CreateController(controllerId, panelId, networkDeviceId, controllerName, address, numCircuits ?? 72);
                    break;
                case DeviceType.T2000:
                    _createT2000Service.CreateController(controllerId, panelId, networkDeviceId, controllerName, numCircuits, address);
                    break;
                case DeviceType.NV910:
                    // These five types read their own options straight from the settings
                    // dictionary rather than from the pre-parsed address and circuit values.
                    _createNv910Service.CreateController(controllerId, panelId, networkDeviceId, controllerName, settings);
                    break;
                case DeviceType.NV920:
                    _createNv920Service.CreateController(controllerId, panelId, networkDeviceId, controllerName, settings);
                    break;
                case DeviceType.NGC30_Module:
                    _createNGC_UIT2Service.CreateController(controllerId, panelId, networkDeviceId, controllerName, settings);
                    break;
                case DeviceType.HTC:
                    _createHtcService.CreateController(controllerId, panelId, networkDeviceId, controllerName, settings);
                    break;
                case DeviceType.HTC3:
                    _createHtc3Service.CreateController(controllerId, panelId, networkDeviceId, controllerName, settings);
                    break;
                case DeviceType.TS101:
                    _createTS101Service.CreateController(controllerId, panelId, networkDeviceId, controllerName, address, startingCircuitNumber);
                    break;
                case DeviceType.TS202:
                    _createTS202Service.CreateController(controllerId, panelId, networkDeviceId, controllerName, address, startingCircuitNumber);
                    break;
                case DeviceType.TS366:
                    _createTS366Service.CreateController(controllerId, panelId, networkDeviceId, controllerName, address, startingCircuitNumber);
                    break;
                case DeviceType.AS_TS366:
                    _createAS_TS366Service.CreateController(controllerId, panelId, networkDeviceId, controllerName, address, startingCircuitNumber);
                    break;
                case DeviceType.TS566:
                    _createTS566Service.CreateController(controllerId, panelId, networkDeviceId, controllerName, address, startingCircuitNumber);
                    break;
                case DeviceType.GenesisDuo:
                    // The GenesisDuo service creates its own panel and uses address 1, so panelId,
                    // address and settings are not forwarded; the limiter variant receives the
                    // same three arguments.
                    _createGenesisDuoService.CreateController(controllerId, networkDeviceId, controllerName);
                    break;
                case DeviceType.GenesisDuoWithLimiter:
                    _createGenesisDuoWithLimiterService.CreateController(controllerId, networkDeviceId, controllerName);
                    break;
                case DeviceType.SteamController:
                    // The Steam controller gets the starting circuit number twice, once defaulted
                    // to 1 when the setting is absent and once as the raw nullable value, and gets
                    // no address.
                    _createSteamControllerService.CreateController(controllerId, panelId, networkDeviceId, controllerName, startingCircuitNumber ?? 1, startingCircuitNumber);
                    break;
                case DeviceType.DTM:
                    _createDtmService.CreateDtm(controllerId, panelId, networkDeviceId, controllerName, address, circuitIds);
                    break;
                default:
                    // Any device type without a case ends here, after the parent has already been
                    // resolved and the settings parsed.
                    throw new TraceNetCloudException($"Unsupported Controller Type: {controllerType}");
            }
        }

        #region Private Methods

        /// <summary>
        /// CANbusAddress wins when both address keys are present, ModbusAddress is used only when
        /// CANbus is absent, and 0 when neither is. Convert.ToInt32 accepts boxed numbers or
        /// numeric strings, so a stored "5" yields 5 and a null value yields 0.
        /// </summary>
        private static int GetAddressValue(IReadOnlyDictionary<DeviceCreationSettings, object> settings)
        {
            return settings.ContainsKey(DeviceCreationSettings.CANbusAddress)
                ? Convert.ToInt32(settings[DeviceCreationSettings.CANbusAddress])
                : settings.ContainsKey(DeviceCreationSettings.ModbusAddress)
                    ? Convert.ToInt32(settings[DeviceCreationSettings.ModbusAddress])
                    : 0;
        }

        /// <summary>
        /// Returns null rather than 0 when the key is absent, so callers can tell an omitted count
        /// from a given one; the TC1818 case compares it with 16 and GenesisPanel485 substitutes
        /// 72.
        /// </summary>
        private static int? GetNumberOfCircuits(IReadOnlyDictionary<DeviceCreationSettings, object> settings)
        {
            return settings.ContainsKey(DeviceCreationSettings.NumberOfCircuits)
                ? Convert.ToInt32(settings[DeviceCreationSettings.NumberOfCircuits])
                : (int?)null;
        }

        /// <summary>
        /// Uses the same pattern as the circuit count: null means no starting circuit number was
        /// given, and each service applies its own default or passes the null on.
        /// </summary>
        private static int? GetStartingCircuitNumber(IReadOnlyDictionary<DeviceCreationSettings, object> settings)
        {
            return settings.ContainsKey(DeviceCreationSettings.StartingCircuitNumber)
                ? Convert.ToInt32(settings[DeviceCreationSettings.StartingCircuitNumber])
                : (int?)null;
        }

        private (string htcCardSlots, string htc3CardSlots) GetNGC40CardSlots(IReadOnlyDictionary<DeviceCreationSettings, object> settings)
        {
            var htcCardSlots = settings.ContainsKey(DeviceCreationSettings.HTCCardSlots)
                ? (string)settings[DeviceCreationSettings.HTCCardSlots]
                : null;
            var htc3CardSlots = settings.ContainsKey(DeviceCreationSettings.HTC3CardSlots)
                ? (string)settings[DeviceCreationSettings.HTC3CardSlots]
                : null;

            if (string.IsNullOrWhiteSpace(htc3CardSlots) && string.IsNullOrWhiteSpace(htcCardSlots))
            {
                throw new TraceNetCloudException("No HTC or HTC3 card slots provided");
            }

            return (htcCardSlots, htc3CardSlots);
        }

        #endregion
    }
}
