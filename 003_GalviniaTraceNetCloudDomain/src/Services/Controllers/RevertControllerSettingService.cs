/*
 * Reverts one controller setting to a previous value, saving the controller and forwarding its
 * pending events when the revert produced any. When no controller has the id, it only logs an
 * error.
 */
namespace Galvinia.TraceNetCloud.Domain.Services.Controllers;

using System;
using System.Linq;
using System.Text;
using Definitions;
using Dalrevik.Enumerations.Settings;
using Logging.Interface;
using Core.Domain.Events;
using Repositories;

public class RevertControllerSettingService : IRevertControllerSettingService
{
    private readonly IControllerRepository _controllerRepository;
    private readonly ILogHelper _logHelper;
    private readonly IDomainEventCollector _domainEventCollector;

    public RevertControllerSettingService(IControllerRepository controllerRepository, ILogHelper logHelper, IDomainEventCollector domainEventCollector)
    {
        this._controllerRepository = controllerRepository;
        this._logHelper = logHelper;
        this._domainEventCollector = domainEventCollector;
    }

    /// <summary>
    /// The value is passed as text through ToString() at index 0, so a null value throws before
    /// anything is saved. The controller is updated only if RevertSetting left pending events, but
    /// the collector receives the pending sequence either way, empty when there are none.
    /// </summary>
    public void RevertSetting (Guid deviceId, EmbryxControllerSetting settingType, object value, string unit)
    {
        // Fetch the Controller from the database
        var controller = this._controllerRepository.GetById(deviceId, false);

        // If doesn't exist, notify and return.
        if (controller == null)
        {
            // The logged message carries the id together with the setting, value and unit joined,
            // so the log shows what the revert would have applied.
            var sb = new StringBuilder($"{Environment.NewLine}No {"controller"} with the given Id exists: {deviceId}");
            sb.AppendLine($"{Environment.NewLine}Setting: {settingType}={value}{unit}");

            this._logHelper.LogError(sb.ToString());
            return;
        }

        controller.RevertSetting(
            previousValue: value.ToString(),
            index: 0,
            settingType: settingType);

        if (controller.GetPendingEvents().Any())
        {
            this._controllerRepository.Update(controller);
        }

        this._domainEventCollector.Collect(controller.GetPendingEvents());
    }
}
