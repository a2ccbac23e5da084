/*
 * Maps domain panel objects to EF Core panel records and back, with all data access going through
 * the provider's CurrentContext. Insert builds the record that matches the concrete panel subtype,
 * saves it, then passes the same object to Update, which stores the object's pending events:
 * network device reassignment, renames and setting changes. Reads go through GetPanel, which gets
 * controllers from the controller repository and settings from DeviceHelper, then rebuilds the
 * domain subtype that matches the record type. Delete refuses panels that still have live
 * controllers and unlinks the rest before removing the row.
 */
using Microsoft.EntityFrameworkCore;
using Galvinia.TraceNetCloud.Core.Domain.Events;
using Galvinia.TraceNetCloud.Core.Exceptions;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;
using Galvinia.TraceNetCloud.Domain.Events.Panels;
using Galvinia.TraceNetCloud.Domain.Repositories;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Data.EntityFramework.Entities;
using Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork.Definitions;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.DomainRepositories;

public class PanelRepository : IPanelRepository
{
	private readonly IEfContextProvider _contextProvider;
	private readonly IControllerRepository _controllerRepository;
	public PanelRepository(IEfContextProvider contextProvider, IControllerRepository controllerRepository)
	{
		_contextProvider = contextProvider;
		_controllerRepository = controllerRepository;
	}

	public void Insert(PanelBase newPanel)
	{ 
		EFContext efContext = _contextProvider.CurrentContext;
		// Panel is matched after the named subtypes so they are tried first. Any other PanelBase
		// type throws NotSupportedException before anything is added.
		PanelEF newRecord = newPanel switch
		{
			GenesisPanel => new GenesisPanelEF(),
			GenesisDuoPanel => new GenesisDuoPanelEF(),
			NVentPanel => new NVentPanelEF(),
			NGC30Panel => new NGC30PanelEF(),
			NGC40Panel => new NGC40PanelEF(),
			AccutronPanel => new AccutronPanelEF(),
			SteamPanel => new SteamPanelEF(),
			RtdPod => new RtdPodEF(),
			Panel => new PanelEF(),
			_ => throw new NotSupportedException($"Unsupported Panel Type: {newPanel.GetType().Name}")
		};

		newRecord.PanelId                   = newPanel.PanelId;
		newRecord.Name                      = newPanel.Name;
		newRecord.NetworkDeviceId           = newPanel.NetworkDeviceId;
		efContext.Panel.Add(newRecord);


		// The save has to come before Update, because Update finds the row with a database query
		// (Single), and that query would not see an added but unsaved record.
		efContext.SaveChanges();

		// Settings and other pending changes carried by newPanel are written here. If HasChanges
		// is false, nothing more is stored.
		Update(newPanel);
	}

	public PanelBase GetById(Guid panelId, bool loadChildren)
	{
		// A missing id throws EntityNotFoundException instead of returning null. The :B format
		// prints the GUID inside braces.
		PanelEF? existing = _contextProvider.CurrentContext.Panel.FirstOrDefault(i => i.PanelId == panelId);
		if (existing == null)
		{
			throw new EntityNotFoundException($"Panel with ID {panelId:B} was not found.");
		}

		return GetPanel(existing, loadChildren);
	}

	public PanelBase GetByName(string panelName)
	{
		// Lookup is by exact name through EF. The first match wins, and children are always
		// loaded.
		PanelEF? existing = _contextProvider.CurrentContext.Panel.FirstOrDefault(i => i.Name.Equals(panelName));
		if (existing == null)
		{
			throw new EntityNotFoundException($"No Panel named '{panelName}' was found.");
		}

		return GetPanel(existing, true);
	}

	public void Update(PanelBase panel)
	{
		if (panel == null)
			throw new ArgumentNullException(nameof(panel));

		// A panel with no changes costs no queries and no save.
		if (!panel.HasChanges)
			return;

		var efContext = _contextProvider.CurrentContext;
		// Single throws if the row is missing, for example a panel that was never inserted.
		var existingPanelDb = efContext.Panel.Single(s => s.PanelId.Equals(panel.PanelId));
		var settings = DeviceHelper.GetDeviceSettings(_contextProvider, new() { panel.PanelId });
		// ToDictionary throws if two returned settings share the same (SettingType, DeviceIndex)
		// pair.
		var existingSettingsMap = settings.ToDictionary(o => (o.SettingType, o.DeviceIndex));

		// Events are applied in order from a snapshot list. They are not cleared here.
		foreach (var domainEvent in panel.GetPendingEvents().ToList())
		{
			switch (domainEvent)
			{
				case PanelAssignedBonefishEvent panelAssignedBonefishEvent:
				{
					// The move only applies if the stored device still equals PrevBonefishId.
					// Otherwise the event is skipped without error. Renames below follow the same
					// rule.
					if (existingPanelDb.NetworkDeviceId.Equals(panelAssignedBonefishEvent.PrevBonefishId))
					{
						existingPanelDb.NetworkDeviceId = panelAssignedBonefishEvent.NewBonefishId;

						efContext.Entry(existingPanelDb).State = EntityState.Modified;
					}
					break;
				}
				case PanelRenamedEvent panelRenamedEvent:
				{
					if (existingPanelDb.Name.Equals(panelRenamedEvent.OldName))
					{
						existingPanelDb.Name = panelRenamedEvent.NewName;

						efContext.Entry(existingPanelDb).State = EntityState.Modified;
					}
					break;
				}
				case PanelSettingChangedEvent panelSettingChangedEvent:
				{
					// An unknown setting leaves existingPanelSetting null for DeviceHelper.
					// NewValue is passed as both the current and the requested value.
					existingSettingsMap.TryGetValue((panelSettingChangedEvent.SettingType.ToString(), panelSettingChangedEvent.SettingIndex), out var existingPanelSetting);
					DeviceHelper.UpdateDeviceSetting(_contextProvider, panel.PanelId, existingPanelSetting, panelSettingChangedEvent.SettingType.ToString(), panelSettingChangedEvent.NewValue, panelSettingChangedEvent.NewValue, panelSettingChangedEvent.Unit, panelSettingChangedEvent.SettingIndex);
					break;
				}
				case PanelSettingChangeRequestedEvent panelSettingRequestedEvent:
				{
					existingSettingsMap.TryGetValue((panelSettingRequestedEvent.SettingType.ToString(), panelSettingRequestedEvent.SettingIndex), out var existingPanelSetting);
					// The request is rejected if the stored current value no longer matches,
					// ignoring case, the value the request was based on. Throwing here means the
					// SaveChanges at the end is not reached.
					if (existingPanelSetting != null && !existingPanelSetting.CurrentValue.Equals(panelSettingRequestedEvent.CurrentValue, StringComparison.InvariantCultureIgnoreCase))
					{
						throw new Exception("This Setting was updated by the Controller. Please reload and try again.");
					}

					DeviceHelper.UpdateDeviceSetting(_contextProvider, panel.PanelId, existingPanelSetting, panelSettingRequestedEvent.SettingType.ToString(), panelSettingRequestedEvent.CurrentValue, panelSettingRequestedEvent.RequestedValue, panelSettingRequestedEvent.Unit, panelSettingRequestedEvent.SettingIndex);
					break;
				}
			}
		}

		// A single save covers every event handled above.
		efContext.SaveChanges();
	}

	public bool Delete(Guid panelId)
	{
		var efContext = _contextProvider.CurrentContext;
		// A missing panel returns false rather than throwing.
		var existingPanelDb = efContext.Panel.SingleOrDefault(i => i.PanelId == panelId);
		if (existingPanelDb == null)
		{
			return false;
		}

		// Any controller whose status is not "Removed" counts as a child and blocks deletion.
		if (PanelWithExistingChildCheck(existingPanelDb))
		{
			throw new Exception($"A Panel with children cannot be removed.");
		}

		// After the check, the only controllers still pointing at this panel are "Removed" ones.
		// Their PanelId is cleared so that no row refers to the deleted panel.
		var controllers = efContext.Controller.Where(o => o.PanelId != null && o.PanelId.Value == panelId);
		foreach (var controller in controllers)
		{
			controller.PanelId = null;
			efContext.Controller.Update(controller);
		}

		efContext.Panel.Remove(existingPanelDb);
		efContext.SaveChanges();

		return true;
	}

	private bool PanelWithExistingChildCheck(PanelEF existing)
	{
		var controllers = _contextProvider.CurrentContext.Controller
			.Where(c => !c.RegistrationStatus.Equals("Removed") && c.PanelId.Value == existing.PanelId);

		return controllers.Any();
	}

	public IEnumerable<PanelBase> GetAll()
	{
		// ToList fetches all records first. Select is lazy, so each panel's controller and setting
		// queries run only as the result is enumerated.
		return _contextProvider.CurrentContext.Panel.ToList().Select(o => GetPanel(o, true));
	}

	/// <summary>
	/// Loose events are not taken here; Update stores the changes from the entity's pending events.
	/// </summary>
	public void ProcessEvents(IEnumerable<IDomainEvent> domainEvents)
	{
		throw new NotSupportedException();
	}

	private PanelBase GetPanel(PanelEF entity, bool loadChildren)
	{
		var controllers = _controllerRepository.GetByPanel(entity.PanelId, loadChildren);
		var deviceSettings = DeviceHelper.GetDeviceSettings(_contextProvider, new() { entity.PanelId });

		// Only settings whose SettingType string is a defined EmbryxPanelSetting name are kept.
		// Other rows are dropped rather than failing Enum.Parse.
		var settings = deviceSettings.Where(i => i.DeviceId.Equals(entity.PanelId) && Enum.IsDefined(typeof(EmbryxPanelSetting), i.SettingType))
			.Select(j => new Domain.Entities.Configuration.Settings.PanelSetting(Enum.Parse<EmbryxPanelSetting>(j.SettingType), j.SettingUnit, j.CurrentValue, j.RequestedValue, j.DeviceIndex))
			.AsEnumerable();

		// A null NetworkDeviceId becomes Guid.Empty. Panel comes last so that the subtypes are
		// matched first.
		return entity switch
		{
			GenesisPanelEF => new GenesisPanel(entity.PanelId, entity.Name, entity.NetworkDeviceId ?? Guid.Empty, settings, controllers),
			NVentPanelEF => new NVentPanel(entity.PanelId, entity.Name, entity.NetworkDeviceId ?? Guid.Empty, settings, controllers),
			NGC30PanelEF => new NGC30Panel(entity.PanelId, entity.Name, entity.NetworkDeviceId ?? Guid.Empty, settings, controllers),
			NGC40PanelEF => new NGC40Panel(entity.PanelId, entity.Name, entity.NetworkDeviceId ?? Guid.Empty, settings, controllers),
			AccutronPanelEF => new AccutronPanel(entity.PanelId, entity.Name, entity.NetworkDeviceId ?? Guid.Empty, settings, controllers),
			GenesisDuoPanelEF => new GenesisDuoPanel(entity.PanelId, entity.Name, entity.NetworkDeviceId ?? Guid.Empty, settings, controllers),
			SteamPanelEF => new SteamPanel(entity.PanelId, entity.Name, entity.NetworkDeviceId ?? Guid.Empty, settings, controllers),
			RtdPodEF => new RtdPod(entity.PanelId, entity.Name, entity.NetworkDeviceId ?? Guid.Empty, settings, controllers),
			PanelEF => new Panel(entity.PanelId, entity.Name, entity.NetworkDeviceId ?? Guid.Empty, settings, controllers),
			_ => throw new NotSupportedException($"Unsupported Panel Type: {entity.GetType().Name}")
		};
	}

	public bool Exists(Guid panelId)
	{
		return _contextProvider.CurrentContext.Panel.Any(i => i.PanelId == panelId);
	}

	public IEnumerable<Guid> GetIdOfPanelsWithSettingValue(EmbryxPanelSetting settingType, string settingValue)
	{
		var efContext = _contextProvider.CurrentContext;
		// Only active settings are considered (EndDate null), and the current value must match
		// exactly. The set can hold ids of non-panel devices.
		var candidateIds = efContext.DeviceSetting
			.Where(setting => setting.EndDate == null &&
			                  setting.SettingType == settingType.ToString() && 
			                  setting.CurrentValue == settingValue)
			.Select(setting => setting.DeviceId)
			.Distinct()
			.ToHashSet();
        
		// Joining with Panel keeps only device ids that belong to panels. The result is an
		// unexecuted query that runs when enumerated.
		return efContext.Panel.Where(panel => candidateIds.Contains(panel.PanelId)).Select(panel => panel.PanelId);
	}
}
