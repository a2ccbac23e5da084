/*
 * Loads rulemessage.json from the application base directory once per instance. It hands out the
 * ValidationMessage subsections for circuit settings, firmware files and controller settings as
 * IConfiguration objects that callers index by key.
 */
using Microsoft.Extensions.Configuration; 
using System;

namespace Galvinia.TraceNetCloud.Domain.Validation.RuleEngine;

public class RuleValidationMessageService : IRuleValidationMessageService
{
    private readonly IConfiguration _configuration;
    
    public RuleValidationMessageService()
    {
        // The file is not marked optional, so Build throws if it is missing.
        _configuration = new ConfigurationBuilder()
            .SetBasePath( AppContext.BaseDirectory)
            .AddJsonFile("rulemessage.json")
            .Build();
    }
    
    public IConfiguration GetCircuitSettingsMessage()
    {
        return _configuration.GetSection("ValidationMessage:CircuitSetting");
    }
    
    public IConfiguration GetFirmwareInfoMessage()
    {
        return _configuration.GetSection("ValidationMessage:FirmwareFile");
    }
    
    public IConfiguration GetControllerSettingsMessage()
    {
        return _configuration.GetSection("ValidationMessage:ControllerSetting");
    }
}
