/*
 * Applies a batch of settings to a Genesis panel found by its device id. A missing panel is logged
 * as an error and nothing else happens. Otherwise each key and its value and unit go to the panel
 * one at a time. The panel is saved only if adding produced pending events, and its pending
 * events, possibly none, are then passed to the domain event collector.
 */
namespace Galvinia.TraceNetCloud.Domain.Services.Panels;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Domain.Services.Panels.Definitions;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

public class AddGenesisPanelSettingService(
        IGenesisPanelRepository genesisPanelRepository,
        ILogHelper logHelper,
        IDomainEventCollector domainEventCollector
    ) : IAddGenesisPanelSettingService
{
    private readonly IGenesisPanelRepository _genesisPanelRepository = genesisPanelRepository;
    private readonly ILogHelper _logHelper = logHelper;
    private readonly IDomainEventCollector _domainEventCollector = domainEventCollector;

    public void AddSettings(Guid deviceId, IReadOnlyDictionary<EmbryxPanelSetting, UnitValue> commandSettings)
    {
        var genesisPanel = _genesisPanelRepository.GetById(deviceId, loadChildren: true);
        if (genesisPanel is null)
        {
            (StringBuilder builder, string externalId) feedback = (new(), "");
            // The message starts with a newline and names only the missing device id; unlike the
            // general panel service, it does not list the settings.
            feedback.builder.Append($"{Environment.NewLine}No {nameof(genesisPanel)} with the given DeviceId exists: {deviceId}");
            _logHelper.LogError(feedback.builder.ToString());
            return;
        }
        else
        {
            foreach (var item in commandSettings)
                genesisPanel.AddSetting(item.Key, item.Value.Value, item.Value.Unit);
        }

        // Pending events stand in for a change flag here, so a batch that changed nothing triggers
        // no repository update.
        if (genesisPanel.GetPendingEvents().Any())
        {
            _genesisPanelRepository.Update(genesisPanel);
        }

        // This runs even when nothing was saved; Any() has already read the pending events, so
        // with none the collector is given an empty sequence.
        _domainEventCollector.Collect(genesisPanel.GetPendingEvents());
    }
}
