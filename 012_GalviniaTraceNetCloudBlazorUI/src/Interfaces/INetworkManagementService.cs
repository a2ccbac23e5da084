/*
 * Manages a device tree whose parent links follow the Add methods' parameters. Sites hold
 * swordfish and locations, locations hold bonefish, bonefish hold panels, and panels hold
 * controllers, while circuits are only renamed or reconfigured. Each Add takes the new node's Guid
 * from the caller. Settings changes pass ConfigurationSetting lists, and controllers have a
 * separate validate call beside update. Open joining mode is started here and reported through
 * three Action slots.
 */
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Query.Enumerations;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Overview.Views;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;

namespace Galvinia.TraceNetCloud.BlazorUI.Interfaces;

public interface INetworkManagementService
{
    Task<NetworkManagementTreeView> GetNetworkManagementTreeView();
    /// <summary>
    /// Needs the parent id, the node id and the node type to fetch one node's settings.
    /// </summary>
    Task<NetworkNodeSettings> GetNetworkNodeSettings(Guid parentId, Guid id, NetworkNodeType type);

    /// <summary>
    /// Returns settings for a device about to be created, matching the deviceCreationSettings lists
    /// that AddPanel and AddController take.
    /// </summary>
    Task<List<ConfigurationSetting>> GetDeviceCreationSettings(Guid parentId,
        NetworkNodeType type, string name);

    Task DownloadNetworkConfigFile();

    Task StopNetworkFirmwareUpdate();
    /// <summary>
    /// Add a new site
    /// </summary>
    Task AddSite(Guid id, string siteName, string siteId);

    Task RenameSite(Guid siteId, string newName);

    Task UpdateSiteSettings(Guid siteId, List<ConfigurationSetting> settings);

    Task DeleteSite(Guid siteId);

    Task AddSwordfish(Guid id, Guid siteId, string swordfishName, string gatewayId);

    Task RenameSwordfish(Guid swordfishId, string newName);

    Task UpdateSwordfishSettings(Guid swordfishId, List<ConfigurationSetting> settings);

    Task DeleteSwordfish(Guid swordfishId);
    /// <summary>
    /// Add a new location
    /// </summary>
    Task AddLocation(Guid id, Guid siteId, string locationName);

    Task RenameLocation(Guid locationId, string newName);

    Task DeleteLocation(Guid locationId);
    /// <summary>
    /// Add a new bonefish to an existing location
    /// </summary>
    Task AddBonefish(Guid id, Guid locationId, string bonefishName, string serialNumber);

    Task RenameBonefish(Guid bonefishId, string newName);

    /// <summary>
    /// Moves a bonefish under another location; RelocatePanel and RelocateController likewise
    /// reparent to a bonefish and to a panel.
    /// </summary>
    Task RelocateBonefish(Guid bonefishId, Guid locationId);

    Task UpdateBonefishSettings(Guid bonefishId, List<ConfigurationSetting> settings);

    Task DeleteBonefish(Guid bonefishId);

    /// <summary>
    /// Add a new panel to an existing bonefish
    /// </summary>
    Task AddPanel(Guid id, Guid bonefishId, string panelName, DeviceType panelType,
        List<ConfigurationSetting> deviceCreationSettings, Guid? locationId = null);

    Task RenamePanel(Guid panelId, string newName);

    Task RelocatePanel(Guid panelId, Guid bonefishId);

    Task UpdatePanelSettings(Guid panelId, List<ConfigurationSetting> settings);

    Task DeletePanel(Guid panelId);

    Action OpenJoiningModeBegan { get; set; }
    /// <summary>
    /// Receives the remaining count as an int on each countdown update.
    /// </summary>
    Action<int> OpenJoiningModeCountDownUpdated { get; set; }
    Action OpenJoiningModeEnded { get; set; }

    void StartOpenJoiningMode();

    Task AddController(Guid id, Guid panelId, string controllerName, DeviceType controllerType,
        List<ConfigurationSetting> deviceCreationSettings);

    Task RenameController(Guid controllerId, string newName);

    Task RelocateController(Guid controllerId, Guid panelId);

    /// <summary>
    /// The panelId here and in UpdateControllerSettings is nullable, so both calls accept a
    /// controller with no panel id given.
    /// </summary>
    Task ValidateControllerSettings(Guid? panelId, Guid controllerId, List<ConfigurationSetting> settings);
    Task UpdateControllerSettings(Guid? panelId, Guid controllerId, List<ConfigurationSetting> settings);

    Task DeleteController(Guid controllerId);

    Task RenameCircuit(Guid circuitId, string newName);

    Task UpdateCircuitSettings(Guid circuitId, List<ConfigurationSetting> settings);

    Task SendRestartMessage(Guid networkDeviceId);
}
