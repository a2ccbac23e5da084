/*
 * Shared state and rules for panels: an id, a name, an optional network device, controllers
 * filtered by each subclass's SupportedControllers, and settings keyed by setting type and device
 * index. Each change method first compares against the current state and returns with no event
 * when nothing differs. UpdateSetting sends settings that are not device settings to AddSetting
 * for local storage; for device settings it validates the value and raises a change-requested
 * event without storing anything. AddSetting stores the value and raises a changed event.
 * TestAddController checks circuit slots before moving a controller onto this panel.
 */
using Galvinia.TraceNetCloud.Core.Domain;
using Galvinia.TraceNetCloud.Core.Exceptions;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Circuits;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Controllers;
using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Settings;
using Galvinia.TraceNetCloud.Domain.Events.Panels;
using Galvinia.TraceNetCloud.Domain.Interfaces;
using Galvinia.TraceNetCloud.Dalrevik.Attributes;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using System.Text.Json.Serialization;
using Newtonsoft.Json;
namespace Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;

public abstract class PanelBase : DomainEntityBase, IRenamable
{
    public abstract IEnumerable<Type> SupportedControllers { get; }

    protected readonly List<ControllerBase> _controllers;
    /// <summary>
    /// Settings are keyed by setting and device index, so one setting type can hold separate values
    /// per index, for example (Name, 0) and (Name, 1).
    /// </summary>
    private readonly Dictionary<(EmbryxPanelSetting Setting, byte DeviceIndex), PanelSetting> _settings;

    [Newtonsoft.Json.JsonIgnore, System.Text.Json.Serialization.JsonIgnore]
    public abstract int MaxCircuits { get; }
    [Newtonsoft.Json.JsonIgnore, System.Text.Json.Serialization.JsonIgnore]
    public abstract DeviceType PanelType { get; }

    protected PanelBase(Guid panelId, string name, Guid? networkDeviceId, IEnumerable<PanelSetting>? settings, IEnumerable<ControllerBase>? controllers = null)
    {
        PanelId = panelId;
        Name = name;
        NetworkDeviceId = networkDeviceId;

        // This line reads the abstract SupportedControllers during base construction. The
        // subclasses shown build their lists without instance state, so this works before their
        // constructors run. Controllers of unsupported types are dropped without an error.
        List<ControllerBase>? filteredControllers = controllers?.Where(c => SupportedControllers.Contains(c.GetType())).ToList();
        _controllers = filteredControllers ?? new List<ControllerBase>();

        // ToDictionary throws if two settings share the same setting and index.
        Dictionary<(EmbryxPanelSetting Setting, byte DeviceIndex), PanelSetting>? dictSettings = settings?.ToDictionary(o => (o.Setting, o.DeviceIndex));
        _settings = dictSettings ?? new Dictionary<(EmbryxPanelSetting Setting, byte DeviceIndex), PanelSetting>();
    }

    public Guid PanelId { get; }
    public string Name { get; private set; }
    public Guid? NetworkDeviceId { get; private set; }

    [Newtonsoft.Json.JsonIgnore, System.Text.Json.Serialization.JsonIgnore]
    public IDictionary<(EmbryxPanelSetting Setting, byte DeviceIndex), PanelSetting> Settings => _settings;
    public IEnumerable<ControllerBase> Controllers => _controllers;
    public virtual IEnumerable<CircuitBase>? Circuits => _controllers?.SelectMany(controller => controller.Circuits);

    public void Rename(string newName)
    {
        if (Name == newName) return;

        string oldName = Name;
        Name = newName;
        RaiseEvent(new PanelRenamedEvent(PanelId, PanelType, oldName, newName));
    }

    public void AssignNetworkDevice(Guid? newBonefishId)
    {
        if (NetworkDeviceId == newBonefishId) return;

        Guid? oldBonefishId = NetworkDeviceId;
        NetworkDeviceId = newBonefishId;
        RaiseEvent(new PanelAssignedBonefishEvent(PanelId, oldBonefishId, newBonefishId));
    }

    internal void UpdateSetting(EmbryxPanelSetting settingType, string newValue, byte index = 0)
    {
        // Enum.IsDefined rejects values cast from integers that match no member of the enum.
        if (!Enum.IsDefined(typeof(EmbryxPanelSetting), settingType))
        {
            throw new NotSupportedException($"The provided Panel Setting type is undefined: {settingType}");
        }

        _settings.TryGetValue((settingType, index), out PanelSetting? oldSetting);

        if (oldSetting == null)
        {
            // A missing entry becomes a placeholder built from empty strings, so the comparison
            // below and the unit passed on have something to read.
            oldSetting = new PanelSetting(settingType, "", "");
        }

        // Because an equal value returns before the write check, setting a read-only setting to
        // its current value does not throw.
        if (oldSetting?.CurrentValue == newValue) return;

        if (!settingType.CanWrite())
        {
            throw new InvalidOperationException($"The setting {settingType} cannot be written to!");
        }

        var x = settingType.EmbryxSettingMetadata();

        // If the metadata marks a setting as not an Embryx setting, it is stored locally through
        // AddSetting using the old unit and index 0, whatever index was passed.
        if (x != null && !x.IsEmbryxSetting)
        {
            AddSetting(settingType, newValue, oldSetting.Unit, 0);
            return;
        }

        if (settingType == EmbryxPanelSetting.Name)
        {
            Rename(newValue);
        }
        else 
        {
            // Device settings are not stored here. The request event carries the old value, the
            // new value and the unit.
            settingType.EmbryxSettingMetadata().ValidateInput(newValue);
            RaiseEvent(new PanelSettingChangeRequestedEvent(PanelId, Name, settingType, index, oldSetting?.CurrentValue, newValue, oldSetting.Unit));
        }
    }

    public virtual void AddSetting(EmbryxPanelSetting settingType, string newValue, string unit = "", byte index = 0)
    {
        if (!Enum.IsDefined(typeof(EmbryxPanelSetting), settingType))
        {
            throw new NotSupportedException($"The provided Panel Setting type is undefined: {settingType}");
        }

        _settings.TryGetValue((settingType, index), out PanelSetting? oldSetting);

        // The method returns only when both the value and the unit match, so a change to the unit
        // alone still replaces the entry. When there is no entry, both sides compare as null, so
        // any non-null value proceeds.
        if (oldSetting?.CurrentValue == newValue && oldSetting?.Unit == unit) return;

        // Name is routed through Rename rather than the dictionary, so it lives in the Name
        // property and raises a rename event.
        if (settingType == EmbryxPanelSetting.Name)
        {
            Rename(newValue);
        }
        else
        {
            settingType.EmbryxSettingMetadata().ValidateInput(newValue);
            // Missing entries are inserted and existing entries are replaced, so the stored value
            // matches what the changed event reports.
            if (oldSetting == null)
            {
                _settings.Add((settingType, index), new PanelSetting(settingType, unit, newValue, newValue, index));
            }
            else
            {
                _settings[(settingType, index)] = new PanelSetting(settingType, unit, newValue, newValue, index);
            }

            // For a new entry, oldSetting is null, so the event reports a null previous value.
            RaiseEvent(new PanelSettingChangedEvent(PanelId, Name, settingType, index, oldSetting?.CurrentValue, newValue, unit));
        }
    }

    public virtual void TestAddController(ControllerBase newController)
    {
        // If a controller with the same external id is already on the panel, and the union of its
        // circuit numbers with the new controller's equals its MaxCircuits, the method returns
        // early with no checks and no panel change. For example, old circuits {1,2}, new {3,4} and
        // MaxCircuits 4 give a union count of 4, so it returns.
        var oldController = this.Controllers.FirstOrDefault(c => c.ExternalId == newController.ExternalId);
        if (oldController != null && oldController.Circuits.Select(c => c.CircuitNumber).Union(newController.Circuits.Select(c => c.CircuitNumber)).Count() == oldController.MaxCircuits)
        {
            return;
        }

        if (!SupportedControllers.Contains(newController.GetType()))
        {
            throw new TraceNetCloudValidationException($"The given controller type ({newController.ControllerType}) cannot be added to this Panel ({Name})");
        }

        // This collects the slots used by the other controllers. The controller itself is excluded
        // by id, so adding it again does not clash with its own circuits.
        HashSet<int> usedCircuitSlots = this.Controllers.Where(con => con.ControllerId != newController.ControllerId).SelectMany(c => c.Circuits).Select(cir => cir.CircuitNumber).ToHashSet();

        // A circuit number above MaxCircuits also fails with the overlap message, for example
        // circuit 501 on a panel with 500.
        if (newController.Circuits.Any(c => usedCircuitSlots.Contains(c.CircuitNumber) || c.CircuitNumber > MaxCircuits))
        {
            throw new TraceNetCloudValidationException($"The controller {newController.Name} cannot be added to the Panel {Name} because it has overlapping circuit numbers.");
        }

        // The controller records the new panel id through ChangePanel, and _controllers is left
        // unchanged here.
        newController.ChangePanel(this.PanelId);
    }
}
