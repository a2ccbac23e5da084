/*
 * Maps Genesis panels between Entity Framework rows and domain objects, pairing each panel row
 * with a Device row that carries its end date and settings. Insert adds both rows and saves them
 * together. Every read goes through one private query builder, which keeps only panels whose
 * device has no end date, applies optional filters, and attaches settings and, on request, DCM
 * controllers. Update writes a changed name and per-setting values only when the entity reports
 * changes. All methods use the provider's current context, so they share its change tracking.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Data.EntityFramework.Entities;
using Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork.Definitions;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.DomainRepositories;

public class GenesisPanelRepository : IGenesisPanelRepository
{
    #region Private Members

    private readonly IEfContextProvider _contextProvider;
    private readonly IControllerRepository _controllerRepository;

    #endregion


    #region Constructors

    public GenesisPanelRepository(
        IEfContextProvider contextProvider,
        IControllerRepository controllerRepository
    )
    {
        _contextProvider = contextProvider;
        _controllerRepository = controllerRepository;
    }

    #endregion


    #region Public Methods

    public void Insert(GenesisPanel newGenesisPanel)
    {
        var efContext = _contextProvider.CurrentContext;

        // Only these four fields are copied into the panel row; settings and controllers are not
        // stored here.
        var genesisPanel = new GenesisPanelEF
        {
            PanelId = newGenesisPanel.PanelId,
            Name = newGenesisPanel.Name,
            ExternalId = newGenesisPanel.ExternalId,
            NetworkDeviceId = newGenesisPanel.NetworkDeviceId
        };

        efContext.GenesisPanel.Add(genesisPanel);

        // A null ExternalId is stored as an empty string, and the device type is the runtime class
        // name, so a subclass instance records its own name.
        var panelDevice = DeviceHelper.AddDevice(newGenesisPanel.PanelId, newGenesisPanel.ExternalId ?? string.Empty, newGenesisPanel.GetType().Name);

        efContext.Device.Add(panelDevice);

        // A single SaveChanges commits the panel and device rows together.
        efContext.SaveChanges();
    }

    public GenesisPanel GetById(
        Guid genesisPanelId,
        bool loadChildren = true
    )
    {
        return GetGenesisPanels(
            genesisPanelId: genesisPanelId,
            loadChildren: loadChildren
        ).FirstOrDefault();
    }

    public GenesisPanel GetByName(string entityName)
    {
        // SingleOrDefault throws if two active panels share the name, whereas GetById takes the
        // first match.
        return GetGenesisPanels(panelName: entityName).SingleOrDefault();
    }

    /// <summary>
    /// Runs as a lazy iterator, so nothing is queried until the caller enumerates. A null filter
    /// argument means that filter is not applied.
    /// </summary>
    private IEnumerable<GenesisPanel> GetGenesisPanels(
        Guid? genesisPanelId = null,
        string panelName = null,
        Guid? networkDeviceId = null,
        bool loadChildren = true
    )
    {
        var efContext = _contextProvider.CurrentContext;

        // The inner join drops panels that have no device row and panels whose device has an
        // EndDate set.
        var query = from p in efContext.GenesisPanel
            join d in efContext.Device on p.PanelId equals d.DeviceId
            where d.EndDate == null
            select p;

        query = query
            .Where(c =>
                (!genesisPanelId.HasValue || c.PanelId.Equals(genesisPanelId)) &&
                (!networkDeviceId.HasValue || c.NetworkDeviceId.Equals(networkDeviceId)) &&
                (panelName == null || c.Name.Equals(panelName))
            );

        // Settings for every matching panel are fetched in one call and then matched per panel.
        // The filtered query runs twice: once here for the ids and again in the loop.
        var deviceSettings = DeviceHelper.GetDeviceSettings(
            _contextProvider,
            query.Select(p => p.PanelId).ToList()
        );

        foreach (var panel in query)
        {
            // When loadChildren is false the panel gets an empty list. Otherwise the flag is
            // passed on to the controller repository, and only DCM controllers are kept.
            var controllers = !loadChildren
                ? []
                : _controllerRepository
                    .GetByPanel(
                        panel.PanelId,
                        loadChildren
                    )
                    .OfType<DCM>().ToList();

            // This projection is lazy. Enum.Parse throws if a stored SettingType string is not an
            // EmbryxPanelSetting name.
            var settings = deviceSettings
                .Where(s => s.DeviceId.Equals(panel.PanelId))
                .Select(s => new PanelSetting(
                    Enum.Parse<EmbryxPanelSetting>(s.SettingType),
                    s.SettingUnit,
                    s.CurrentValue,
                    s.RequestedValue
                ));

            // A panel with no NetworkDeviceId is given Guid.Empty.
            yield return new GenesisPanel(
                panelId: panel.PanelId,
                name: panel.Name,
                externalId: panel.ExternalId,
                bonefishId: panel.NetworkDeviceId ?? Guid.Empty,
                settings: settings,
                dcms: controllers
            );
        }
    }

    public IEnumerable<GenesisPanel> GetByNetworkDeviceId(Guid networkDeviceId)
    {
        return GetGenesisPanels(networkDeviceId: networkDeviceId);
    }

    public void Update(GenesisPanel genesisPanel)
    {
        if (genesisPanel is null)
            throw new ArgumentNullException(nameof(genesisPanel));

        // An entity with no pending changes returns before the context is touched.
        if (!genesisPanel.HasChanges)
            return;

        var efContext = _contextProvider.CurrentContext;

        // If no row is found, the name update is skipped but settings are still processed and
        // saved.
        var currentGenesisPanel = efContext.GenesisPanel.FirstOrDefault(i => i.PanelId.Equals(genesisPanel.PanelId));

        //Update the Genesis Panel
        if (currentGenesisPanel is not null && !currentGenesisPanel.Name.Equals(genesisPanel.Name))
        {
            currentGenesisPanel.Name = genesisPanel.Name;

            efContext.Entry(currentGenesisPanel).State = EntityState.Modified;
        }

        //Generate list of existing settings
        var deviceSettings = DeviceHelper
            .GetDeviceSettings(_contextProvider, [genesisPanel.PanelId])
            .ToDictionary(o => (o.SettingType, o.DeviceIndex), o => o);

        // Existing settings are keyed by setting name and device index. ToDictionary throws if the
        // helper returns two rows with the same pair.
        foreach (var ((setting, deviceIndex), panelSetting) in genesisPanel.Settings)
        {
            // A setting with no stored row leaves deviceSetting null, so the helper receives a
            // null record and a null current value.
            deviceSettings.TryGetValue((setting.ToString(), deviceIndex), out var deviceSetting);

            //Update Device settings if the setting has changed
            DeviceHelper.UpdateDeviceSetting(_contextProvider, genesisPanel.PanelId, deviceSetting, setting.ToString(),
                deviceSetting?.CurrentValue, panelSetting.RequestedValue, panelSetting.Unit, deviceIndex);
        }

        // Saves the name change and whatever the setting updates staged on the shared context.
        efContext.SaveChanges();
    }

    public bool Delete(Guid genesisPanelId)
    {
        // The result and the effect on the panel row come entirely from
        // DeviceHelper.TerminateDevice.
        return DeviceHelper.TerminateDevice(_contextProvider, genesisPanelId);
    }

    public IEnumerable<GenesisPanel> GetAll()
    {
        return GetGenesisPanels();
    }

    /// <summary>
    /// Loose events are not taken here; Update stores the changes from the entity's pending events.
    /// </summary>
    public void ProcessEvents(IEnumerable<IDomainEvent> domainEvents)
    {
        // Every call throws.
        throw new NotSupportedException();
    }

    public string GetExternalId(Guid deviceId)
    {
        var efContext = _contextProvider.CurrentContext;

        // Unlike the reads above, this has no EndDate filter, so a terminated panel still returns
        // its external id. If no panel matches, the result is an empty string.
        var result =
            (from c in efContext.GenesisPanel
                join d in efContext.Device on c.PanelId equals d.DeviceId
                where d.DeviceId == deviceId
                select new { d.ExternalId }).FirstOrDefault();

        return result?.ExternalId ?? string.Empty;
    }

    public bool Exists(string externalId)
    {
        // The input is lowercased before comparison, and a null input stays null.
        externalId = externalId?.ToLower();

        var efContext = _contextProvider.CurrentContext;

        var query = from c in efContext.GenesisPanel
            join d in efContext.Device on c.PanelId equals d.DeviceId
            where d.ExternalId == externalId
            select new { d.ExternalId };

        return query.Any();
    }

    public bool Exists(Guid panelId)
    {
        var efContext = _contextProvider.CurrentContext;

        // There is no EndDate filter here, so a panel whose device has ended still counts as
        // existing.
        var query = from c in efContext.GenesisPanel
            join d in efContext.Device on c.PanelId equals d.DeviceId
            where c.PanelId == panelId
            select new { d.ExternalId };

        return query.Any();
    }

    #endregion
}
