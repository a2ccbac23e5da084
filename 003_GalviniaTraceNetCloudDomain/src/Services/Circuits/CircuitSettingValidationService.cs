/*
 * Checks the index-0 circuit settings against per-setting ranges for a controller type, using
 * FluentValidation. Each call filters the settings down to index 0 and turns them into validation
 * objects that carry their allowed ranges. It then runs a freshly built CircuitSettingsValidator
 * over them with every rule set switched on.
 */
using FluentValidation;
using FluentValidation.Results;
using Galvinia.TraceNetCloud.Domain.Services.Circuits.Definitions;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Domain.Validation.Circuits;
using Galvinia.TraceNetCloud.Domain.Validation.RuleEngine;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;

namespace Galvinia.TraceNetCloud.Domain.Services.Circuits;

public class CircuitSettingValidationService : ICircuitSettingValidationService
{
    private readonly IRuleValidationMessageService _ruleValidationMessageService;

    public CircuitSettingValidationService(IRuleValidationMessageService ruleValidationMessageService)
    {
        _ruleValidationMessageService = ruleValidationMessageService;
    }

    public ValidationResult ValidateCircuitSettingsAtIndex0(IReadOnlyDictionary<(EmbryxCircuitSetting, byte), UnitValue> settings, DeviceType controllerType)
    {
        // A new validator is built on every call, with messages read from the rule validation
        // message service.
        var validationRules = new CircuitSettingsValidator(
            new ValidationMessageReader(_ruleValidationMessageService.GetCircuitSettingsMessage()));


        // Keys pair a setting with a byte index, and only index 0 is checked. For example, keys
        // (S,0) and (S,1) leave a dictionary holding just (S,0).
        var onlyIndex0Settings = settings.Where(s => s.Key.Item2 == 0).ToDictionary(s=> s.Key, s=>s.Value);
        var validationObject = GetValidationObject(onlyIndex0Settings, controllerType);

        var result = validationRules.Validate(validationObject, options =>
        {
            // In FluentValidation, rules inside named rule sets run only when included. This
            // option makes all of them apply, along with the default rules.
            options.IncludeAllRuleSets();
        });

        return result;
    }



    private Dictionary<(EmbryxCircuitSetting, byte), SettingValueValidationObject> GetValidationObject(
        IReadOnlyDictionary<(EmbryxCircuitSetting, byte), UnitValue> settings, 
        DeviceType controllerType)
    {
        var values = new Dictionary<(EmbryxCircuitSetting, byte), SettingValueValidationObject>();
        foreach (var (key, value) in settings)
        {
            // Null or blank values are dropped, so they are never validated rather than being
            // reported as failures.
            if (string.IsNullOrWhiteSpace(value?.Value)) continue;

            // Each value is paired with the allowed range for its setting on this controller type.
            // Keys come from a dictionary, so Add never sees a duplicate.
            values.Add(key, 
                new SettingValueValidationObject(
                    value, 
                    key.Item1.GetSettingRange(controllerType)));
        }

        return values;
    }
}
