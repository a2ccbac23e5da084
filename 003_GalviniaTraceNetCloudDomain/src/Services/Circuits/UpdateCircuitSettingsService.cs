/*
 * Applies a dictionary of circuit setting values, keyed by setting type and index, to a stored
 * circuit. The shorter overloads all funnel into the four-argument UpdateSettings with defaults.
 * That method returns quietly if the circuit or its controller is missing, then validates the
 * settings and stops there when validateOnly is set. Otherwise it creates or fetches the process
 * tag, applies only the changed entries in setting-type order along with their RTD source side
 * effects, and clears live readings when Type changed. It then saves the circuit and either
 * reconciles the panel's controllers or collects the circuit's events directly.
 */
using FluentValidation.Results;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Core.Exceptions;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Circuits;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.ProcessTags;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions;
using Galvinia.TraceNetCloud.Domain.Services.Panels.Definitions;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Domain.Events.Circuits;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Readings;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings.Values;

namespace Galvinia.TraceNetCloud.Domain.Services.Circuits;

public partial class UpdateCircuitSettingsService : IUpdateCircuitSettingsService
{
    readonly ICircuitRepository _circuitRepository;
    readonly IControllerRepository _controllerRepository;
    readonly IProcessTagRepository _processTagRepository;
    readonly ICircuitSettingValidationService _circuitSettingValidator;
    readonly IReconcilePanelControllersService _reconcilePanelControllersService;
    readonly ILogHelper _logHelper;
    readonly IDomainEventCollector _domainEventCollector;
    readonly IReadingRepository _readingRepository;

    public UpdateCircuitSettingsService(ICircuitRepository circuitRepository, IControllerRepository controllerRepository, IProcessTagRepository processTagRepository, ICircuitSettingValidationService circuitSettingValidator, IReconcilePanelControllersService reconcilePanelControllersService, ILogHelper logHelper, IDomainEventCollector domainEventCollector, IReadingRepository readingRepository)
    {
        _circuitRepository = circuitRepository;
        _controllerRepository = controllerRepository;
        _processTagRepository = processTagRepository;
        _circuitSettingValidator = circuitSettingValidator;
        _reconcilePanelControllersService = reconcilePanelControllersService;
        _logHelper = logHelper;
        _domainEventCollector = domainEventCollector;
        _readingRepository = readingRepository;
    }

    /// <summary>
    /// Passes null for changedSettingNames, which means every supplied setting counts as changed,
    /// and false for validateOnly.
    /// </summary>
    public void UpdateSettings(Guid circuitId, IReadOnlyDictionary<(EmbryxCircuitSetting settingType, byte settingIndex), UnitValue>? settings)
    {
        UpdateSettings(circuitId, settings, null);
    }

    public void UpdateSettings(Guid circuitId, IReadOnlyDictionary<(EmbryxCircuitSetting settingType, byte settingIndex), UnitValue>? settings, HashSet<(string, byte)>? changedSettingNames)
    {
        UpdateSettings(circuitId, settings, changedSettingNames, false);
    }

    public void UpdateSettings(Guid circuitId, IReadOnlyDictionary<(EmbryxCircuitSetting settingType, byte settingIndex), UnitValue>? settings, bool validateOnly)
    {
        UpdateSettings(circuitId, settings, null, validateOnly);
    }

    public void UpdateSettings(Guid circuitId, IReadOnlyDictionary<(EmbryxCircuitSetting settingType, byte settingIndex), UnitValue>? settings, HashSet<(string, byte)>? changedSettingNames, bool validateOnly)
    {
        // A missing circuit or controller is not an error: nothing is validated, saved or raised.
        if (!_circuitRepository.Exists(circuitId))
            return;

        var circuit = _circuitRepository.GetById(circuitId);

        if (!_controllerRepository.Exists(circuit.ControllerId))
            return;

        var controller = _controllerRepository.GetById(circuit.ControllerId);

        if (changedSettingNames == null)
        {
            // With no explicit change set, each key is turned into a (name, index) pair, e.g.
            // (RtdSource, 1) becomes ("RtdSource", 1). Callers passing their own set must use the
            // enum names in the same form.
            changedSettingNames = settings.Keys.Select(k => (k.settingType.ToString(), k.settingIndex)).ToHashSet();
        }

        // Validate circuit settings
        ValidateCircuitSettings(settings, controller);

        // If validateOnly is set, don't update the settings or reconcile the controllers.
        if (validateOnly)
            return;

        // Only the ProcessTag entry at index 0 is used. It is handled whether or not it appears in
        // changedSettingNames, and its events are collected even if the circuit later turns out to
        // have no changes.
        if (settings.ContainsKey((EmbryxCircuitSetting.ProcessTag, 0)))
        {
            // Get or create the process tag.
            ProcessTag processTag = _processTagRepository.GetOrCreate(settings[(EmbryxCircuitSetting.ProcessTag, 0)].Value);

            _domainEventCollector.Collect(processTag.GetPendingEvents());
        }

        // Update settings
        foreach (var (key, value) in settings.Where(kv => changedSettingNames.Contains((kv.Key.settingType.ToString(), kv.Key.settingIndex))).OrderBy(s => (int)s.Key.settingType))
        {
            (EmbryxCircuitSetting settingType, byte settingIndex) = key;
            UnitValue unitValue = value;
            // Entries missing from changedSettingNames are skipped. The rest are applied in
            // ascending numeric order of setting type, so the result does not depend on dictionary
            // order.
            circuit.UpdateSetting(settingType, unitValue, settingIndex);
            // Runs right after each setting, using that setting's index, so an RtdSource change
            // only touches companion settings at the same index.
            ProcessIfRtdSourceChanged(changedSettingNames, settingType, unitValue, circuit, settingIndex);
        }

        // When nothing actually changed, the method stops here: no save, no readings cleared and
        // no circuit events collected.
        if (!circuit.HasChanges)
            return;

        // The Type change is detected from the events the circuit raised, not from the input, so
        // live readings are cleared only when UpdateSetting really requested a Type change.
        if (circuit.GetPendingEvents().OfType<CircuitSettingChangeRequestedEvent>().Any(e => e.SettingType == EmbryxCircuitSetting.Type))
        {
            // Covers indexes 1 to 4 (i < 5); index 0 is not cleared.
            for (byte i = 1; i < 5; i++)
            {
                _readingRepository.RemoveLiveReadingOfType(circuitId, EmbryxReadingType.None, i);
            }
        }

        // Save circuit changes
        _circuitRepository.Update(circuit);

        // Reconcile controllers
        if (controller.PanelId != null)
        {
            // In the panel case the circuit's pending events are not collected here; the reconcile
            // service receives the circuit instead.
            _reconcilePanelControllersService.ReconcileControllers(controller.PanelId.Value, circuit);
        }
        else
        {
            _domainEventCollector.Collect(circuit.GetPendingEvents());
        }
    }

    /// <summary>
    /// Acts only when the setting is RtdSource and its value parses as an RtdSourceModeSetting.
    /// NotUsed zeroes the remote address and index and sets the sensor type to NotUsed. Local only
    /// zeroes the address and index. BackSide or FrontSide re-requests the stored remote address,
    /// unless the caller also sent RtdRemoteAddress for this index.
    /// </summary>
    private void ProcessIfRtdSourceChanged(ICollection<(string, byte)> changedSettingNames, EmbryxCircuitSetting setting, UnitValue value, CircuitBase circuit, byte index)
    {
        if (!RtdSourceChanged(setting, value, out RtdSourceModeSetting sourceModeSetting))
            return;

        if (ShouldSetRtdRemoteAddressAndIndexToZero(sourceModeSetting))
        {
            SetRtdRemoteAddressAndIndexToZero(circuit, index);
        }

        // RTD Remote Access requires changing the cluster address and index mode.
        // Ignore if remote access is being disabled.
        // If these settings are sent, don't raise the event because the panel has already been reconciled.
        if (ShouldRaiseChangeRequestedEventForRtdRemoteAccess(changedSettingNames, sourceModeSetting, index))
        {
            RaiseChangeRequestedEventForRtdRemoteAccess(circuit, index);
        }

        // If RTD Source is Not Used, the RTD Sensor Type needs to be set to Not Used.
        if (ShouldSetRtdSensorTypeToNotUsed(sourceModeSetting))
        {
            SetRtdSensorTypeToNotUsed(circuit, index);
        }
    }

    /// <summary>
    /// A source that reads no remote sensor (not used or local) leaves no remote address to keep.
    /// </summary>
    private static bool ShouldSetRtdRemoteAddressAndIndexToZero(RtdSourceModeSetting sourceModeSetting)
    {
        return sourceModeSetting is RtdSourceModeSetting.NotUsed or RtdSourceModeSetting.Local;
    }

    private static bool ShouldSetRtdSensorTypeToNotUsed(RtdSourceModeSetting sourceModeSetting)
    {
        return sourceModeSetting == RtdSourceModeSetting.NotUsed;
    }

    private static void SetRtdSensorTypeToNotUsed(CircuitBase circuit, byte index)
    {
        circuit.AddSetting(EmbryxCircuitSetting.RtdSensorType, RtdSensorTypeSetting.NotUsed.ToString(), Unit.None, Unit.None, index);
    }

    private static bool RtdSourceChanged(EmbryxCircuitSetting setting, UnitValue value, out RtdSourceModeSetting sourceModeSetting)
    {
        // The value is parsed before the setting type is checked, so the out value only matters
        // when the method returns true. Enum.TryParse also accepts numeric strings.
        return Enum.TryParse(value.Value, out sourceModeSetting) && setting == EmbryxCircuitSetting.RtdSource;
    }

    private static void SetRtdRemoteAddressAndIndexToZero(CircuitBase circuit, byte index)
    {
        // Address and index are reset together for the same device index, as the string "0" with
        // no units.
        circuit.AddSetting(EmbryxCircuitSetting.RtdRemoteAddress, "0", Unit.None, Unit.None, index);
        circuit.AddSetting(EmbryxCircuitSetting.RtdRemoteIndex, "0", Unit.None, Unit.None, index);
    }

    private static bool ShouldRaiseChangeRequestedEventForRtdRemoteAccess(ICollection<(string, byte)> changedSettingNames, RtdSourceModeSetting sourceModeSetting, byte index)
    {
        // True only for BackSide or FrontSide, and only when ("RtdRemoteAddress", index) is absent
        // from the change set. For example, switching index 1 to FrontSide without sending
        // ("RtdRemoteAddress", 1) raises the event.
        return !ShouldSetRtdRemoteAddressAndIndexToZero(sourceModeSetting) && new HashSet<RtdSourceModeSetting> { RtdSourceModeSetting.BackSide, RtdSourceModeSetting.FrontSide }.Contains(sourceModeSetting) && !changedSettingNames.Contains((EmbryxCircuitSetting.RtdRemoteAddress.ToString(), index));
    }

    private void RaiseChangeRequestedEventForRtdRemoteAccess(CircuitBase circuit, byte index)
    {
        // Returns without raising anything if there is no stored RtdRemoteAddress at this index.
        if (!circuit.Settings.ContainsKey(EmbryxCircuitSetting.RtdRemoteAddress) || !circuit.Settings[EmbryxCircuitSetting.RtdRemoteAddress].ContainsKey(index))
            return;

        var previousValue = circuit.Settings[EmbryxCircuitSetting.RtdRemoteAddress][index].CurrentValue;
        var unitValue = new UnitValue(circuit.Settings[EmbryxCircuitSetting.RtdRemoteAddress][index].Unit, previousValue);
        // Current and requested values are the same stored address and unit, so the event
        // re-requests the existing address rather than changing it.
        _domainEventCollector.Collect(new CircuitSettingChangeRequestedEvent(circuitId: circuit.CircuitId, circuitName: circuit.CircuitName, externalId: circuit.ExternalId, settingType: EmbryxCircuitSetting.RtdRemoteAddress, deviceIndex: index, currentServerUnitValue: unitValue, requestedServerUnitValue: unitValue));
    }

    private void ValidateCircuitSettings(IReadOnlyDictionary<(EmbryxCircuitSetting settingType, byte settingIndex), UnitValue>? settings, ControllerBase controller)
    {
        // A valid result returns at once; otherwise every failure is gathered into one exception.
        ValidationResult validationResult = _circuitSettingValidator.ValidateCircuitSettingsAtIndex0(settings, controller.ControllerType);

        if (validationResult.IsValid) return;

        var exception = new TraceNetCloudValidationException("There are one or more invalid settings");
        foreach (ValidationFailure error in validationResult.Errors)
        {
            // Messages for the same property are joined into one Data entry, e.g. two failures on
            // "X" give "first, second".
            if (exception.Data.Contains(error.PropertyName))
            {
                exception.Data[error.PropertyName] += ", " + error.ErrorMessage;
            }
            else
            {
                exception.Data.Add(error.PropertyName, error.ErrorMessage);
            }
        }

        // Thrown before any setting is applied or saved, whether or not validateOnly is set.
        throw exception;
    }
}
