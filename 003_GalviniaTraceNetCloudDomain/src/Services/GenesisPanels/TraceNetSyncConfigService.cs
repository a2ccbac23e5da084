/*
 * Turns a gzip-compressed tar archive uploaded for a bridge into a panel hierarchy: a Genesis
 * panel with its settings, DCM controllers with their circuits, RTD sensors and circuit settings,
 * DTMs, and ISO files attached to circuits. ProcessGenesisPanelCreation extracts the archive,
 * checks config.json against the ConfigDto schema and the helper's rules, then hands the parsed
 * config to ProcessConfigFile, which creates entities top-down so that each child receives its
 * parent's generated Guid. A dictionary from config circuit ID to created circuit Guid is filled
 * during DCM creation and read afterwards to attach ISO files. The display temperature unit is
 * kept in a field that is set before any circuit settings are built, because those settings use it
 * as their unit label.
 */
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using System.Globalization;
using System.Text;
using Galvinia.TraceNetCloud.Core.Exceptions;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Sensors;
using Galvinia.TraceNetCloud.Domain.Helpers;
using Galvinia.TraceNetCloud.Domain.Services.Circuits;
using Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions;
using Galvinia.TraceNetCloud.Domain.Services.Controllers;
using Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions;
using Galvinia.TraceNetCloud.Domain.Services.GenesisPanels.Definitions;
using Galvinia.TraceNetCloud.Domain.Services.Isos.Definitions;
using Galvinia.TraceNetCloud.Domain.Services.Panels;
using Galvinia.TraceNetCloud.Domain.Services.Panels.Definitions;
using Galvinia.TraceNetCloud.Domain.Services.Sensors;
using Galvinia.TraceNetCloud.Domain.Services.Sensors.Definitions;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Dalrevik;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values;
using Galvinia.TraceNetCloud.Dalrevik.Helper;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using UnitValue = Galvinia.TraceNetCloud.Domain.ValueObjects.UnitValue;
using Galvinia.Util;
using Galvinia.Util.Helpers;
using Galvinia.Util.TraceNetSyncConfig;
using Galvinia.Util.TraceNetSyncConfig.DTO;

namespace Galvinia.TraceNetCloud.Domain.Services.GenesisPanels;

public class TraceNetSyncConfigService : ITraceNetSyncConfigService, IDisposable
{
    private readonly IIdentityGenerationService _identityGenerationService;
    private readonly IAddPanelSettingsService _addPanelSettingsService;
    private readonly ICreateGenesisPanelService _createGenesisPanelService;
    private readonly ICreateCircuitService _createCircuitService;
    private readonly ICreateControllerService _createControllerService;
    private readonly IAddControllerSettingsService _addControllerSettingsService;
    private readonly ICreateSensorService _createSensorService;
    private readonly IUpdateCircuitSettingsService _updateCircuitSettingsService;
    private readonly ICreateDtmService _createDtmService;
    private readonly IAddIsoService _addIsoService;
    /// <summary>
    /// Unit label written on every temperature circuit setting. It starts as degF and is changed
    /// only by SetTemperatureUnit, so it keeps whatever value an earlier config on this same
    /// instance set if a later config names neither known unit.
    /// </summary>
    private TemperatureUnitSetting _currentTemperatureUnitSetting = TemperatureUnitSetting.degF;

    /// <summary>
    /// Only stores the injected services; the class itself holds no resource beyond the temperature
    /// unit field.
    /// </summary>
    public TraceNetSyncConfigService(IIdentityGenerationService identityGenerationService, IAddPanelSettingsService addPanelSettingsService, ICreateGenesisPanelService createGenesisPanelService, ICreateCircuitService createCircuitService, ICreateControllerService createControllerService, IAddControllerSettingsService addControllerSettingsService, ICreateSensorService createSensorService, IUpdateCircuitSettingsService updateCircuitSettingsService, ICreateDtmService createDtmService, IAddIsoService addIsoService)
    {
        _identityGenerationService = identityGenerationService;
        _addPanelSettingsService = addPanelSettingsService;
        _createGenesisPanelService = createGenesisPanelService;
        _createCircuitService = createCircuitService;
        _createControllerService = createControllerService;
        _addControllerSettingsService = addControllerSettingsService;
        _createSensorService = createSensorService;
        _updateCircuitSettingsService = updateCircuitSettingsService;
        _createDtmService = createDtmService;
        _addIsoService = addIsoService;
    }

    /// <summary>
    /// Entry point for one uploaded archive. The order matters: the config must pass both
    /// validations before anything is created, and ISO files can only be attached once
    /// ProcessConfigFile has filled the circuit map.
    /// </summary>
    public void ProcessGenesisPanelCreation(Guid bridgeId, MemoryStream memoryStream)
    {
        // Rewinds the stream so that an archive the caller has just written is read from its first
        // byte rather than from the end.
        memoryStream.Position = 0;
        Dictionary<string, MemoryStream> files = TarballHelper.ExtractTarGz(memoryStream);
        // Indexing throws KeyNotFoundException when the archive has no config.json entry, so an
        // archive without a config stops here before anything is created.
        MemoryStream msConfig = files["config.json"];

        // The file is read as UTF-8, as TraceNetSyncConfigParserService reads it, so non-ASCII
        // names reach the schema check and the deserializer unchanged.
        var jsonExample = Encoding.UTF8.GetString(msConfig.ToArray());
        // The schema check runs on the raw text before deserializing, so a structurally wrong file
        // is rejected before ConfigDto is built.
        CSharpObjectJsonSchemaGenerator.ValidateSchema(typeof(ConfigDto), jsonExample);
        var Config = JsonConvert.DeserializeObject<ConfigDto>(jsonExample);
        // Filled by ValidateConfig with failures keyed by circuit ID and then by setting, and read
        // only to build the exception message.
        var validations = new Dictionary<int, Dictionary<EmbryxCircuitSetting, string>>();

        // Nothing has been created yet at this point, so a rejected config leaves no partial panel
        // behind.
        if (!TraceNetSyncConfigServiceHelper.ValidateConfig(Config, validations))
        {
            throw new TraceNetCloudException(CompileReturnMessage(validations));
        }


        // Maps each config circuit ID to the Guid of the circuit created for it; ProcessConfigFile
        // fills it and the ISO loop below reads it.
        Dictionary<int, Guid> circuits = new Dictionary<int, Guid>();
        ProcessConfigFile(bridgeId, Config, circuits);

        foreach (var circuit in Config.Circuits)
        {
            foreach(var iso in circuit.ISOs)
            {
                // ISO paths listed in the config but missing from the archive are skipped without
                // error.
                if(files.ContainsKey(iso))
                {
                    // The circuit lookup requires that the circuit was created under some DCM.
                    // Every occurrence of "ISOs/" is removed from the path to form the name, so
                    // "ISOs/line1.pdf" is stored as "line1.pdf".
                    _addIsoService.CreateNewIso(circuits[circuit.ID], iso.Replace("ISOs/", ""), string.Empty, files[iso]);
                }
            }
        }
    }

    /// <summary>
    /// Produces one line per failed circuit setting. For circuit 4 with a setting failing with "out
    /// of range", the line reads "Validation failed for circuit 4, setting &lt;enum name&gt;, with
    /// message 'out of range'".
    /// </summary>
    private string CompileReturnMessage(Dictionary<int, Dictionary<EmbryxCircuitSetting, string>> validations)
    {
        StringBuilder stringBuilder = new StringBuilder();
        foreach (KeyValuePair<int, Dictionary<EmbryxCircuitSetting, string>> circuits in validations)
        {
            int Key = circuits.Key;
            Dictionary<EmbryxCircuitSetting, string> value = circuits.Value;
            foreach (KeyValuePair<EmbryxCircuitSetting, string> setting in value)
            {
                stringBuilder.AppendLine(
                    $"Validation failed for circuit {Key}, setting {setting.Key}, with message '{setting.Value}'");
            }
        }

        return stringBuilder.ToString();
    }

    /// <summary>
    /// Creates the panel and its devices for an already validated config and fills the caller's
    /// circuit map as a side effect through CreateDCM.
    /// </summary>
    public void ProcessConfigFile(Guid bonefishId, ConfigDto config, Dictionary<int, Guid> circuits)
    {
        // Must run before any DCM is created, because CreateCircuitSettings reads the unit field
        // while building each circuit's temperature settings.
        SetTemperatureUnit(config.DisplayTemperatureUnits);
        // The panel is created first since every DCM controller needs the panel's Guid as its
        // parent.
        Guid panelId = CreateGenesisPanel(bonefishId, config);

        // Keyed by each DTM's CAN address, so that sensor mappings can be matched to their DTM by
        // address.
        Dictionary<int, Guid> dtmMap = new Dictionary<int, Guid>();
        // Stays null when the config has no DCM device; with several DCMs, each CreateDCM call
        // replaces it, so only the last DCM's RTD map reaches MapDtmSensor.
        Dictionary<int, RTD>? RTDs = null;

        foreach (var device in config.Devices)
        {
            switch (device.Type)
            {
                case ("HMI"):
                    continue;
                case ("DCM"):
                    RTDs = CreateDCM(panelId, device.ID, config, circuits);
                    break;
                case ("DTM"):
                    // Indexing throws KeyNotFoundException if the device has no mapping entry, and
                    // Add throws ArgumentException if two DTMs share a CAN address.
                    var canAddress = config.Mappings.Devices[device.ID].CANAddress;
                    dtmMap.Add(canAddress, CreateDTM(device.ID));
                    continue;
                default:
                    continue;
            }
        }

        MapDtmSensor(dtmMap, RTDs, config);
    }

    /// <summary>
    /// For each sensor mapping, the sensor's CAN address must belong to a DTM created in
    /// ProcessConfigFile; otherwise the indexer throws KeyNotFoundException and creation stops
    /// partway.
    /// </summary>
    private void MapDtmSensor(Dictionary<int, Guid> DtmMap, Dictionary<int, RTD>? RTDs, ConfigDto config)
    {
        foreach (var kvSensor in config.Mappings.Sensors)
        {
            Guid dtmId = DtmMap[kvSensor.Value.CANAddress];
        }
    }

    private Guid CreateDTM(int deviceId)
    {
        // The DTM is created with a fresh Guid and otherwise empty arguments; its CAN address is
        // kept only as the dtmMap key in ProcessConfigFile.
        Guid dtmId = _identityGenerationService.GenerateNewGuid();
        _createDtmService.CreateDtm(dtmId, null, Guid.Empty, string.Empty, 0, null);
        return dtmId;
    }

    /// <summary>
    /// Only the exact, case-sensitive strings "degreesF" and "degreesC" change the unit; any other
    /// value, null included, matches no case and leaves the current setting untouched.
    /// </summary>
    private void SetTemperatureUnit(string value)
    {
        switch (value)
        {
            case "degreesF":
                _currentTemperatureUnitSetting = TemperatureUnitSetting.degF;
                break;
            case "degreesC":
                _currentTemperatureUnitSetting = TemperatureUnitSetting.degC;
                break;
        }
    }

    /// <summary>
    /// Generates the panel Guid, creates the panel under the bridge, then adds its settings; the
    /// settings call needs the panel to exist first.
    /// </summary>
    private Guid CreateGenesisPanel(Guid bonefishId, ConfigDto config)
    {
        Guid panelId = _identityGenerationService.GenerateNewGuid();
        _createGenesisPanelService.CreatePanel(panelId, config.Name, bonefishId);
        CreateGenesisPanelSettings(panelId, config);

        return panelId;
    }

    /// <summary>
    /// Collects panel-level settings with empty unit labels and sends them to the settings service
    /// in a single call. Each setting is added only when its text is non-blank.
    /// </summary>
    private void CreateGenesisPanelSettings(Guid panelId, ConfigDto config)
    {
        //Build Data     
        Dictionary<IndexedSetting<EmbryxPanelSetting>, UnitValue> settings = new();

        if (!string.IsNullOrWhiteSpace(config.IPAddress))
        {
            // Network address settings are copied as given; a blank or whitespace-only address is
            // left out rather than stored as empty.
            settings.Add(EmbryxPanelSetting.IpAddress, new UnitValue() { Unit = "", Value = config.IPAddress });
        }

        if (!string.IsNullOrWhiteSpace(config.DH3IPAddress1))
        {
            settings.Add(EmbryxPanelSetting.DH3IPAddress1, new UnitValue() { Unit = "", Value = config.DH3IPAddress1 });
        }

        if (!string.IsNullOrWhiteSpace(config.DH3IPAddress2))
        {
            settings.Add(EmbryxPanelSetting.DH3IPAddress2, new UnitValue() { Unit = "", Value = config.DH3IPAddress2 });
        }

        if (!string.IsNullOrWhiteSpace(config.SubnetMask))
        {
            settings.Add(EmbryxPanelSetting.SubnetMask, new UnitValue() { Unit = "", Value = config.SubnetMask });
        }

        if (!string.IsNullOrWhiteSpace(config.GatewayIP))
        {
            settings.Add(EmbryxPanelSetting.GatewayIp, new UnitValue() { Unit = "", Value = config.GatewayIP });
        }

        // The numeric settings are formatted with ToString() in the current culture, so a
        // fractional value's decimal separator follows that culture, unlike the invariant
        // formatting CreateDcmSettings uses for the same current value.
        if (!string.IsNullOrWhiteSpace(config.SelfTestIntervalInHours.ToString()))
        {
            settings.Add(EmbryxPanelSetting.SelfTestInterval,
                new UnitValue()
                {
                    Unit = "",
                    Value = config.SelfTestIntervalInHours.ToString()
                });
        }

        if (!string.IsNullOrWhiteSpace(config.MaxCurrentWithHeaterOff.ToString()))
        {
            settings.Add(EmbryxPanelSetting.CurrentMaximumAtPowerOff,
                new UnitValue()
                {
                    Unit = "",
                    Value = config.MaxCurrentWithHeaterOff.ToString()
                });
        }

        if (!string.IsNullOrWhiteSpace(config.GroundFaultSamplesBeforeTrip.ToString()))
        {
            settings.Add(EmbryxPanelSetting.GroundCurrentAlarmsTripSamples,
                new UnitValue()
                {
                    Unit = "",
                    Value = config.GroundFaultSamplesBeforeTrip.ToString()
                });
        }

        if (!string.IsNullOrWhiteSpace(config.StartUpDelayInMinutes.ToString()))
        {
            settings.Add(EmbryxPanelSetting.StartupDelay,
                new UnitValue()
                {
                    Unit = "",
                    Value = config.StartUpDelayInMinutes.ToString()
                });
        }

        if (!string.IsNullOrWhiteSpace(config.HighCurrentAlarmDelayInMinutes.ToString()))
        {
            settings.Add(EmbryxPanelSetting.CurrentAlarmsDelay,
                new UnitValue()
                {
                    Unit = "",
                    Value = config.HighCurrentAlarmDelayInMinutes.ToString()
                });
        }

        if (!string.IsNullOrWhiteSpace(config.TemperatureAlarmDelayInMinutes.ToString()))
        {
            settings.Add(EmbryxPanelSetting.TemperatureAlarmsDelay,
                new UnitValue()
                {
                    Unit = "",
                    Value = config.TemperatureAlarmDelayInMinutes.ToString()
                });
        }

        if (!string.IsNullOrWhiteSpace(config.WirelessRTDFaultTimeout.ToString()))
        {
            settings.Add(EmbryxPanelSetting.WirelessRTDFaultTimeout,
                new UnitValue()
                {
                    Unit = "",
                    Value = config.WirelessRTDFaultTimeout.ToString()
                });
        }

        // The enum values above are converted implicitly to IndexedSetting keys, and ToTuple turns
        // each key into the tuple form that AddSetting takes.
        _addPanelSettingsService.AddSetting(panelId, settings.ToDictionary(entry => entry.Key.ToTuple(), entry => entry.Value));

    }

    /// <summary>
    /// Creates one DCM controller, its circuits, each circuit's control RTDs and the circuit
    /// settings, and records each created circuit in the caller's map. Returns the RTDs created for
    /// this DCM keyed by config sensor ID.
    /// </summary>
    private Dictionary<int, RTD> CreateDCM(Guid panelId, int deviceId, ConfigDto config, Dictionary<int, Guid> circuits)
    {
        int dcmCANAddress = config.Mappings.Devices[deviceId].CANAddress;

        Guid controllerId = _identityGenerationService.GenerateNewGuid();
        // For config name "North" and CAN address 5, the controller is named "North DCM5", while
        // the Name creation setting below becomes "DCMNorth".
        string name = $"{config.Name} DCM{dcmCANAddress}";
        var creationSettings = new Dictionary<DeviceCreationSettings, object>
        {
            { DeviceCreationSettings.Name, $"DCM{config.Name}" },
            { DeviceCreationSettings.CANbusAddress, dcmCANAddress },
        };
        _createControllerService.CreateController(controllerId, panelId, DeviceType.DCM, name, creationSettings);
        // Controller settings are added right after the controller is created, before any circuit
        // is attached to it.
        CreateDcmSettings(controllerId, config);

        // Selects the config circuit IDs whose mapping points at this DCM's CAN address, giving an
        // empty list when none do.
        var circuitIds = config.Mappings.Circuits.Where(c => c.Value.CANAddress == dcmCANAddress)
            .ToDictionary(e => e.Key, e => e.Value).Count == 0
            ? new List<int>()
            : config.Mappings.Circuits.Where(c => c.Value.CANAddress == dcmCANAddress).Select(e => e.Key).ToList();

        Dictionary<int, RTD> RTDMap = new Dictionary<int, RTD>();
        // Circuit numbers restart at 1 for every DCM and follow the order of config.Circuits, not
        // the CAN sub-address; the second matching circuit gets number 2 whatever its sub-address
        // is.
        int circuit_index = 1;
        foreach (CircuitDto circuit in config.Circuits.Where(c => circuitIds.Contains(c.ID)))
        {
            // Throws KeyNotFoundException if the circuit has no mapping entry, although the filter
            // above already ties it to this DCM through that mapping.
            int canSubAddress = config.Mappings.Circuits[circuit.ID].CANSubAddress;

            Guid circuitId =
                CreateCircuit(
                    controllerId,
                    canSubAddress,
                    circuit.Name,
                    circuit_index++,
                    circuit.ProcessTag);

            //Sensors
            var controlSensors =
                config.Sensors.Where(i => circuit.ControlRTDs.Contains(i.ID)).ToList();
            // Mappings for this circuit's control RTDs only; the indexer in the loop throws
            // KeyNotFoundException if a control sensor has no mapping.
            Dictionary<int, CanAddressDto> sensorMappings =
                config.Mappings.Sensors.Where(s => circuit.ControlRTDs.Contains(s.Key)).ToDictionary(d => d.Key, d => d.Value);

            // Sensor indexes restart at 3 for each circuit, so a circuit with two control RTDs
            // gives them 3 and 4.
            int sensorIndex = 3;
            foreach (SensorDto sensor in controlSensors)
            {
                var sensorCANAddress = sensorMappings[sensor.ID].CANSubAddress;
                // The sensor name joins the circuit name and the sensor's CAN sub-address, e.g.
                // circuit "Tank A" with sub-address 2 gives "Tank A--2".
                RTD rtd = CreateSensor($"{circuit.Name}--{sensorCANAddress}", circuitId, sensorIndex++);
                // Throws ArgumentException if the same sensor ID controls two circuits on this
                // DCM.
                RTDMap.Add(sensor.ID, rtd);
            }

            //CircuitSettings
            CreateCircuitSettings(circuitId, circuit);
            // Throws ArgumentException if a circuit ID was already added, e.g. by an earlier DCM.
            circuits.Add(circuit.ID, circuitId);
        }

        return RTDMap;
    }

    /// <summary>
    /// Copies the panel-wide timing and current values onto the controller, each on channel 0, and
    /// sends them in one call.
    /// </summary>
    private void CreateDcmSettings(Guid dcmId, ConfigDto config)
    {
        Dictionary<(EmbryxControllerSetting Setting, byte Channel), UnitValue> settings = new();

        if (!string.IsNullOrWhiteSpace(config.SelfTestIntervalInHours.ToString()))
        {
            settings.Add((EmbryxControllerSetting.SelfTestInterval, 0), new UnitValue() { Unit = "", Value = config.SelfTestIntervalInHours.ToString() });
        }

        // Formatted with the invariant culture, so a value of 2.5 is always written as "2.5"
        // whatever the server culture is.
        if (!string.IsNullOrWhiteSpace(config.MaxCurrentWithHeaterOff.ToString(CultureInfo.InvariantCulture)))
        {
            settings.Add((EmbryxControllerSetting.CurrentAlarmsMaximumAtPowerOff, 0), new UnitValue() { Unit = "", Value = config.MaxCurrentWithHeaterOff.ToString(CultureInfo.InvariantCulture) });
        }

        if (!string.IsNullOrWhiteSpace(config.GroundFaultSamplesBeforeTrip.ToString()))
        {
            settings.Add((EmbryxControllerSetting.GroundCurrentAlarmsTripSamples, 0),
                new UnitValue()
                {
                    Unit = "",
                    Value = config.GroundFaultSamplesBeforeTrip.ToString()
                });
        }

        if (!string.IsNullOrWhiteSpace(config.StartUpDelayInMinutes.ToString()))
        {
            settings.Add((EmbryxControllerSetting.StartupDelay, 0), new UnitValue() { Unit = "", Value = config.StartUpDelayInMinutes.ToString() });
        }

        if (!string.IsNullOrWhiteSpace(config.HighCurrentAlarmDelayInMinutes.ToString()))
        {
            settings.Add((EmbryxControllerSetting.CurrentAlarmsGlobalDelay, 0), new UnitValue() { Unit = "", Value = config.HighCurrentAlarmDelayInMinutes.ToString() });
        }

        if (!string.IsNullOrWhiteSpace(config.TemperatureAlarmDelayInMinutes.ToString()))
        {
            settings.Add((EmbryxControllerSetting.TemperatureAlarmsDelay, 0),
                new UnitValue()
                {
                    Unit = "",
                    Value = config.TemperatureAlarmDelayInMinutes.ToString()
                });
        }

        _addControllerSettingsService.AddSettings(dcmId, settings);
    }

    /// <summary>
    /// Builds the circuit's settings from the non-blank string fields of the config, all on channel
    /// 0, passing each numeric value through GetCorrectedSettingValueString before storing it.
    /// </summary>
    private void CreateCircuitSettings(Guid circuitId, CircuitDto circuit)
    {
        Dictionary<(EmbryxCircuitSetting Setting, byte Channel), UnitValue> settings = new();
        if (!string.IsNullOrWhiteSpace(circuit.ControlType))
        {
            settings.Add((EmbryxCircuitSetting.ControlMethod, 0),
                new UnitValue()
                {
                    Unit = "",
                    Value = EmbryxCircuitSettingValuesHelper.ParseControlMethodSettingValue(circuit.ControlType).ToString()
                });
        }


        if (!string.IsNullOrWhiteSpace(circuit.CircuitEnabled))
        {
            // Enum.Parse is case-sensitive here and throws ArgumentException for text that is not
            // a member name or a number; the value stored is the parsed member's ToString result.
            settings.Add((EmbryxCircuitSetting.PowerState, 0),
                new UnitValue()
                {
                    Unit = "",
                    Value = Enum.Parse<CircuitPowerStateSetting>(circuit.CircuitEnabled).ToString()
                });
        }

        // Every temperature setting takes the display unit chosen by SetTemperatureUnit as its
        // label, so that call has to come first.
        if (!string.IsNullOrWhiteSpace(circuit.ControlBandInDegreesC))
        {
            settings.Add((EmbryxCircuitSetting.TemperatureMaximum, 0),
                new UnitValue()
                {
                    Unit = _currentTemperatureUnitSetting.ToString(),
                    Value = EmbryxCircuitSettingValidationHelper.GetCorrectedSettingValueString(EmbryxCircuitSetting.TemperatureMaximum, circuit.ControlBandInDegreesC)
                });
        }

        if (!string.IsNullOrWhiteSpace(circuit.MaintainTemperatureInDegreesC))
        {
            settings.Add((EmbryxCircuitSetting.TemperatureMaintain, 0),
                new UnitValue()
                {
                    Unit = _currentTemperatureUnitSetting.ToString(),
                    Value = EmbryxCircuitSettingValidationHelper.GetCorrectedSettingValueString(EmbryxCircuitSetting.TemperatureMaintain, circuit.MaintainTemperatureInDegreesC)
                });
        }

        if (!string.IsNullOrWhiteSpace(circuit.LowTemperatureAlarmInDegreesC))
        {
            settings.Add((EmbryxCircuitSetting.TemperatureLowAlarm, 0),
                new UnitValue()
                {
                    Unit = _currentTemperatureUnitSetting.ToString(),
                    Value = EmbryxCircuitSettingValidationHelper.GetCorrectedSettingValueString(EmbryxCircuitSetting.TemperatureLowAlarm, circuit.LowTemperatureAlarmInDegreesC)
                });
        }
        if (!string.IsNullOrWhiteSpace(circuit.HighTemperatureTripInDegreesC))
        {
            settings.Add((EmbryxCircuitSetting.TemperatureHighTrip, 0), new UnitValue() { Unit = _currentTemperatureUnitSetting.ToString(), Value = EmbryxCircuitSettingValidationHelper.GetCorrectedSettingValueString(EmbryxCircuitSetting.TemperatureHighTrip, circuit.HighTemperatureTripInDegreesC) });
        }

        if (!string.IsNullOrWhiteSpace(circuit.HighTemperatureAlarmInDegreesC))
        {
            settings.Add((EmbryxCircuitSetting.TemperatureHighAlarm, 0), new UnitValue() { Unit = _currentTemperatureUnitSetting.ToString(), Value = EmbryxCircuitSettingValidationHelper.GetCorrectedSettingValueString(EmbryxCircuitSetting.TemperatureHighAlarm, circuit.HighTemperatureAlarmInDegreesC) });
        }

        // Current alarm and trip values are labelled in amps, ground current values below in
        // milliamps, and the percentage settings carry no unit label.
        if (!string.IsNullOrWhiteSpace(circuit.LowCurrentAlarmInAmps))
        {
            settings.Add((EmbryxCircuitSetting.CurrentLowAlarm, 0), new UnitValue() { Unit = "A", Value = EmbryxCircuitSettingValidationHelper.GetCorrectedSettingValueString(EmbryxCircuitSetting.CurrentLowAlarm, circuit.LowCurrentAlarmInAmps) });
        }

        if (!string.IsNullOrWhiteSpace(circuit.HighCurrentAlarmInAmps))
        {
            settings.Add((EmbryxCircuitSetting.CurrentHighAlarm, 0), new UnitValue() { Unit = "A", Value = EmbryxCircuitSettingValidationHelper.GetCorrectedSettingValueString(EmbryxCircuitSetting.CurrentHighAlarm, circuit.HighCurrentAlarmInAmps) });
        }

        if (!string.IsNullOrWhiteSpace(circuit.HighCurrentTripInAmps))
        {
            settings.Add((EmbryxCircuitSetting.CurrentHighTrip, 0), new UnitValue() { Unit = "A", Value = EmbryxCircuitSettingValidationHelper.GetCorrectedSettingValueString(EmbryxCircuitSetting.CurrentHighTrip, circuit.HighCurrentTripInAmps) });
        }

        if (!string.IsNullOrWhiteSpace(circuit.HighGroundCurrentAlarmInMilliamps))
        {
            settings.Add((EmbryxCircuitSetting.GroundCurrentHighAlarm, 0), new UnitValue() { Unit = "mA", Value = EmbryxCircuitSettingValidationHelper.GetCorrectedSettingValueString(EmbryxCircuitSetting.GroundCurrentHighAlarm, circuit.HighGroundCurrentAlarmInMilliamps) });
        }

        if (!string.IsNullOrWhiteSpace(circuit.HighGroundCurrentTripInMilliamps))
        {
            settings.Add((EmbryxCircuitSetting.GroundCurrentHighTrip, 0), new UnitValue() { Unit = "mA", Value = EmbryxCircuitSettingValidationHelper.GetCorrectedSettingValueString(EmbryxCircuitSetting.GroundCurrentHighTrip, circuit.HighGroundCurrentTripInMilliamps) });
        }

        if (!string.IsNullOrWhiteSpace(circuit.PowerAtRTDFaultInPercent))
        {
            settings.Add((EmbryxCircuitSetting.PowerOnSensorFault, 0), new UnitValue() { Unit = "", Value = EmbryxCircuitSettingValidationHelper.GetCorrectedSettingValueString(EmbryxCircuitSetting.PowerOnSensorFault, circuit.PowerAtRTDFaultInPercent) });
        }

        if (!string.IsNullOrWhiteSpace(circuit.PowerClampInPercent))
        {
            settings.Add((EmbryxCircuitSetting.PowerClamp, 0),
                new UnitValue()
                {
                    Unit = "",
                    Value = EmbryxCircuitSettingValidationHelper.GetCorrectedSettingValueString
                        (EmbryxCircuitSetting.PowerClamp, circuit.PowerClampInPercent)
                });
        }

        // All collected settings go to the service in a single call; a circuit with every field
        // blank still gets the call with an empty dictionary.
        _updateCircuitSettingsService.UpdateSettings(circuitId, settings);
    }

    /// <summary>
    /// Generates the circuit Guid and creates the circuit under its controller with the given
    /// number and CAN sub-address; the caller uses the returned Guid for sensors, settings and ISO
    /// files.
    /// </summary>
    private Guid CreateCircuit(Guid controllerId, int canSubAddress, string circuitName, int circuitNumber, string processTag)
    {

        Guid circuitId = _identityGenerationService.GenerateNewGuid();
        _createCircuitService.CreateCircuit(controllerId, circuitId, circuitNumber, canSubAddress, null, DeviceType.Circuit, circuitName, processTag);
        return circuitId;

    }

    /// <summary>
    /// The same generated Guid is passed to CreateRtd and placed in the returned RTD. That RTD is
    /// built locally with Registered status and an empty description, not read back from the
    /// service.
    /// </summary>
    private RTD CreateSensor(string sensorName, Guid circuitId, int sensorIndex)
    {
        Guid controllerId = _identityGenerationService.GenerateNewGuid();
        _createSensorService.CreateRtd(circuitId, controllerId, sensorName, sensorIndex);
        return new RTD(controllerId, circuitId, sensorName, string.Empty, DeviceRegistrationStatus.Registered, true, null, null);
    }

    /// <summary>
    /// Has nothing to release; the injected services are not disposed here.
    /// </summary>
    public void Dispose()
    {
    }
}
