/*
 * Immutable command carrying one controller's external id and a read-only map of settings to add,
 * stored as the reference the caller passed.
 */
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Domain.ValueObjects;

// ReSharper disable CheckNamespace

using System.Collections.Generic;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

// ReSharper enable CheckNamespace

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Controllers.Commands;

public class AddControllerSettingsCommand : ICommand
{
    public AddControllerSettingsCommand(string externalId,
        IReadOnlyDictionary<(EmbryxControllerSetting, byte), UnitValue> settings)
    {
        this.ExternalId = externalId;
        this.Settings = settings;
    }

    public string ExternalId { get; }
        
    /// <summary>
    /// Keys pair a setting id with a byte; the tuple element names exist only in this declaration
    /// and do not affect key equality.
    /// </summary>
    public IReadOnlyDictionary<(EmbryxControllerSetting settingId, byte setting), UnitValue> Settings { get; }
}
