/*
 * Declares three parameterless getters, each returning a Microsoft IConfiguration: one for circuit
 * settings, one for firmware info and one for controller settings messages.
 */
using Microsoft.Extensions.Configuration;

namespace Galvinia.TraceNetCloud.Domain.Validation.RuleEngine;

public interface IRuleValidationMessageService
{
    IConfiguration GetCircuitSettingsMessage();
    IConfiguration GetFirmwareInfoMessage();
    IConfiguration GetControllerSettingsMessage();
}
