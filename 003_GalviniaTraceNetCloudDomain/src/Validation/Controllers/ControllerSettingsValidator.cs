/*
 * Adds no rules of its own: it pulls in the rules of Controller_AllSettingsValidator through
 * Include and hands that validator the message reader it receives.
 */
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using FluentValidation;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Domain.Validation.BaseValidator;
using Galvinia.TraceNetCloud.Domain.Validation.RuleEngine;

namespace Galvinia.TraceNetCloud.Domain.Validation.Controllers;

public class ControllerSettingsValidator : SettingValidatorBase<EmbryxControllerSetting>
{
    public ControllerSettingsValidator(IValidationMessageReader messageReader)
    {
        Include(new Controller_AllSettingsValidator(messageReader));
    }
}
