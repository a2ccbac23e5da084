/*
 * Validates a keyed set of controller settings against the value range each setting allows for the
 * given device type. It either returns the FluentValidation result or throws a
 * TraceNetCloudValidationException that carries every failure. Settings with no value are left out
 * before validation runs. The failure messages come from the rule-message service on every call.
 */
using FluentValidation;
using FluentValidation.Results;
using Galvinia.TraceNetCloud.Core.Exceptions;
using Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions;
using Galvinia.TraceNetCloud.Domain.Validation.Controllers;
using Galvinia.TraceNetCloud.Domain.Validation.RuleEngine;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;

namespace Galvinia.TraceNetCloud.Domain.Services.Controllers;

public class ControllerSettingValidationService(IRuleValidationMessageService ruleValidationMessageService)
    : IControllerSettingValidationService
{
    private readonly IRuleValidationMessageService _ruleValidationMessageService = ruleValidationMessageService;

    public ValidationResult ValidateControllerSettings(
        IReadOnlyDictionary<(EmbryxControllerSetting, byte), UnitValue> settings,
        DeviceType controllerType, bool throwIfInvalid = false)
    {
        // A new validator is built on every call, so each call uses the messages the service
        // returns at that moment.
        var validator =
            new ControllerSettingsValidator(
                new ValidationMessageReader(_ruleValidationMessageService.GetControllerSettingsMessage()));

        var dataToValidate = GetValidationObject(settings, controllerType);

        // IncludeAllRuleSets makes FluentValidation run the rules in every rule set, not only the
        // default ones.
        var result = validator.Validate(dataToValidate, options => { options.IncludeAllRuleSets(); });

        // An invalid result is only returned when throwIfInvalid is false, so the caller must
        // check IsValid itself in that case.
        if (result.IsValid || throwIfInvalid == false)
        {
            return result;
        }

        var errors = result.Errors.Select(o => o.ErrorMessage);

        // Failures with messages "a" and "b" produce the text "Validation Error: a;" then a
        // newline, then "b".
        var errorMessage = string.Join(";" + Environment.NewLine, errors);

        var validationException = new TraceNetCloudValidationException("Validation Error: " + errorMessage);

        foreach (var error in result.Errors)
        {
            UpdateValidationException(validationException, error);
        }

        throw validationException;
    }

    /// <summary>
    /// Keys exception Data by property name. A second failure on the same property is appended, so
    /// messages "a" then "b" on property P leave Data[P] as "a, b".
    /// </summary>
    private static void UpdateValidationException(TraceNetCloudValidationException validationException,
        ValidationFailure error)
    {
        if (validationException.Data.Contains(error.PropertyName))
        {
            var currentError = validationException.Data[error.PropertyName];
            validationException.Data[error.PropertyName] = currentError?.ToString() + ", " + error.ErrorMessage;
        }
        else
        {
            validationException.Data.Add(error.PropertyName, error.ErrorMessage);
        }
    }

    /// <summary>
    /// Builds the object the validator checks. Each remaining key is paired with its value and with
    /// the range that GetSettingRange gives for that setting and device type. Keys are unique
    /// because the input is a dictionary, so Add cannot find a duplicate.
    /// </summary>
    private static Dictionary<(EmbryxControllerSetting, byte), SettingValueValidationObject> GetValidationObject(
        IReadOnlyDictionary<(EmbryxControllerSetting, byte), UnitValue> settings,
        DeviceType controllerType)
    {
        var dataToValidate = new Dictionary<(EmbryxControllerSetting, byte), SettingValueValidationObject>();

        // A null UnitValue, or one whose Value is empty or whitespace, is dropped and never
        // validated.
        foreach (var (key, unitValue) in settings)
        {
            if (string.IsNullOrWhiteSpace(unitValue?.Value)) //the user may ignore the setting, i.e. has no value
            {
                continue;
            }

            dataToValidate.Add(key,
                new SettingValueValidationObject(unitValue, key.Item1.GetSettingRange(controllerType)));
        }

        return dataToValidate;
    }
}
