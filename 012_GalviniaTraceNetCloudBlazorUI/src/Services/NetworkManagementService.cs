/*
 * Backs the network management screens. It reads the network tree and per-node settings through
 * query invokers, turns user actions into commands sent through command invokers, and passes hub
 * and joining-mode notifications on to UI callbacks. GetNetworkManagementTreeView, also run by the
 * base class's periodic refresh, loads the tree, creates a root Swordfish node when none exists,
 * and rebuilds the two device caches that the event handlers later change in place. Structural
 * changes run their command on the thread pool and then call the tree query again with the flag
 * true. GetNetworkNodeSettings records a selected node, and setting-change and circuit
 * registration events update only that node's settings. Every observer registered in the
 * constructor is removed in Dispose.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.JSInterop;
using Galvinia.TraceNetCloud.BlazorUI.API.EventMessages;
using Galvinia.TraceNetCloud.BlazorUI.Enumerations;
using Galvinia.TraceNetCloud.BlazorUI.Helper;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces;
using Galvinia.TraceNetCloud.BlazorUI.Interfaces.Observers;
using Galvinia.TraceNetCloud.BlazorUI.Models;
using Galvinia.TraceNetCloud.BlazorUI.Services.Global;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Circuits.Commands;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Controllers.Commands;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Firmware.Commands;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Locations.Commands;
using Galvinia.TraceNetCloud.Command.CommandHandlers.NetworkDevices.Commands;
using Galvinia.TraceNetCloud.Command.CommandHandlers.OtherDevices.Commands;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Panels.Commands;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Renamables.Commands;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Domain.ValueObjects;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Query;
using Galvinia.TraceNetCloud.Query.Caches.Interfaces;
using Galvinia.TraceNetCloud.Query.Enumerations;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Circuits.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Controllers.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Controllers.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Firmware.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.NetworkConfig.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.NetworkConfig.Views;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Overview.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Overview.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Overview.Views;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Panels.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Panels.Queries;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Panels.Views;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Settings.Queries;

namespace Galvinia.TraceNetCloud.BlazorUI.Services;

/// <summary>
/// The state is the latest tree snapshot, two device caches keyed by node id, and the selected
/// node. Each Action property is a single assignable callback, not a multicast event, so assigning
/// one replaces any earlier handler. Each is invoked with ?. so, when nothing is assigned, the
/// notification is dropped silently.
/// </summary>
public class NetworkManagementService : RefreshingDataServiceBase, INetworkManagementService, IOpenJoiningModeObserver, IDeviceCommunicationStatusObserver, IEventObserver<BridgeCreatedMessage>, IEventObserver<DeviceRegistrationChangedMessage>, IEventObserver<SettingChangeMessage>, IEventObserver<FirmwareUpdateProgressChangedMessage>, IDisposable
{
    private readonly IJSRuntime _jsRuntime;
    private readonly IWebConsoleLogger _webConsoleLogger;
    private readonly IIdentityGenerationService _identityGenerationService;
    private readonly IOpenJoiningModeManager _openJoiningModeManager;
    private readonly ITransientCachingQueryHandlerInvoker<GetDuoRtdForMapping, DuoRtdView> _getDuoRtdForMappingHandler;
    private readonly ITransientCachingQueryHandlerInvoker<GetDtmRtdQuery, DtmToRtdDetailView> _dtmToRtdQueryHandler;
    private readonly ITransientCachingQueryHandlerInvoker<GetAllSteamTracesQuery, SteamTraceView> _steamTraceQueryHandler;
    private readonly IPersistentCachingQueryHandlerInvoker<GetNetworkManagementTreeQuery, NetworkManagementTreeView> _networkManagementQueryHandler;
    private readonly IQueryHandlerInvoker<GetNetworkNodeSettingsQuery, NetworkNodeSettings> _getNetworkNodeSettingsQueryHandler;
    private readonly ITransientCachingQueryHandlerInvoker<GetNetworkConfigFileQuery, NetworkConfigFileView> _getNetworkConfigFileQueryHandler;
    private readonly IQueryHandlerInvoker<GetDeviceCreationSettingsQuery, List<ConfigurationSetting>> _getDeviceCreationSettingsQueryHandler;
    private readonly ICommandHandlerInvoker<NameChangeCommand> _entityNameChangeCommandHandler;
    private readonly ICommandHandlerInvoker<AddNewSwordfishCommand> _addNewSwordfishCommandHandler;
    private readonly ICommandHandlerInvoker<AddNewLocationCommand> _addNewLocationCommandHandler;
    private readonly ICommandHandlerInvoker<AddNewBonefishCommand> _addNewBonefishCommandHandler;
    private readonly ICommandHandlerInvoker<AddNewPanelCommand> _addNewPanelCommandHandler;
    private readonly ICommandHandlerInvoker<AddNewControllerCommand> _addNewController;
    private readonly ICommandHandlerInvoker<ReplaceControllerCommand> _replaceControllerCommand;
    private readonly ICommandHandlerInvoker<RelocateNetworkDeviceCommand> _relocateBonefishCommandHandler;
    private readonly ICommandHandlerInvoker<AssignNetworkDeviceToPanelCommand> _relocatePanelCommandHandler;
    private readonly ICommandHandlerInvoker<RelocateControllerCommand> _relocateControllerCommandHandler;
    private readonly ICommandHandlerInvoker<CreateDeviceSensorMappingCommand> _addRtdMappingCommandHandler;
    private readonly ICommandHandlerInvoker<RemoveExistingDeviceSensorMappingCommand> _removeRtdMappingCommandHandler;
    private readonly ICommandHandlerInvoker<UpdateNetworkDeviceSettingsCommand> _updateNetworkDeviceSettingsCommandHandler;
    private readonly ICommandHandlerInvoker<UpdateControllerSettingsCommand> _updateControllerSettingsCommandHandler;
    private readonly ICommandHandlerInvoker<UpdateControllerRegistrationStatusCommand> _updateControllerRegistrationStatusCommandHandler;
    private readonly ICommandHandlerInvoker<UpdateCircuitSettingsCommand> _updateCircuitSettingsCommandHandler;
    private readonly ICommandHandlerInvoker<UpdateCircuitRegistrationStatusCommand> _updateCircuitRegistrationStatusCommandHandler;
    private readonly ICommandHandlerInvoker<UpdatePanelSettingsCommand> _updatePanelSettingsCommandHandler;
    private readonly ICommandHandlerInvoker<PingControllerCommand> _pingCommandHandler;
    private readonly ICommandHandlerInvoker<NetworkDeviceRestartCommand> _networkDeviceRestartCommandHandler;
    private readonly ICommandHandlerInvoker<RefreshCircuitCommand> _refreshCircuitCommandHandler;
    private readonly ICommandHandlerInvoker<RefreshControllerCommand> _refreshControllerCommandHandler;
    private readonly ICommandHandlerInvoker<RefreshGatewayIdCommand> _refreshGatewayIdCommandHandler;
    private readonly ICommandHandlerInvoker<DeleteNetworkDeviceCommand> _deleteNetworkDeviceCommandHandler;
    private readonly ICommandHandlerInvoker<DeleteLocationCommand> _deleteLocationCommandHandler;
    private readonly ICommandHandlerInvoker<DeletePanelCommand> _deletePanelCommandHandler;
    private readonly ICommandHandlerInvoker<DeleteControllerCommand> _deleteControllerCommandHandler;
    private readonly IPersistentCachingQueryHandlerInvoker<GetFirmwareFilesQuery, List<FileInfo>> _firmwareFilesQuery;
    private readonly ICommandHandlerInvoker<UploadFirmwareCommand> _uploadFirmwareCommandHandler;
    private readonly ICommandHandlerInvoker<ApplyFirmwareCommand> _applyFirmwareCommandHandler;
    private readonly ICommandHandlerInvoker<StopFirmwareUpdateCommand> _stopFirmwareUpdateCommandHandler;
    private readonly ICommandHandlerInvoker<ReplaceT2000CardCommand> _replaceT2000CardCommandHandler;
    private readonly IPersistentCachingQueryHandlerInvoker<GetAllPanelDetailsQuery, Dictionary<Guid, PanelDetailView>> _getAllPanelDetailsQueryHandler;
    private readonly IPersistentCachingQueryHandlerInvoker<GetSiteOverviewQuery, SiteOverviewView> _getSiteOverviewQueryHandler;
    /// <summary>
    /// Last tree returned by the tree query. GetNetworkManagementTreeView replaces it, and
    /// PopulateDevices, PodToDtmCircuits and GetGatewayNodeData read it.
    /// </summary>
    private NetworkManagementTreeView _networkManagementTreeView = new();
    /// <summary>
    /// Maps node id to the tree's own node objects for every node except Swordfish, Bonefish and
    /// Location. It is replaced with a new empty dictionary on each PopulateDevices, so comm and
    /// registration updates written through it land in the current snapshot's objects.
    /// </summary>
    private Dictionary<Guid, NetworkNodeData> _cachedNodeDictionary = [];
    /// <summary>
    /// Settings of the node last fetched by GetNetworkNodeSettings. The setting-change and circuit
    /// registration handlers patch this object in place.
    /// </summary>
    private NetworkNodeSettings? _selectedNodeSettings;
    /// <summary>
    /// Id that goes with _selectedNodeSettings. Update(SettingChangeMessage) compares incoming
    /// device ids against it.
    /// </summary>
    private Guid? _selectedNodeId;
    /// <summary>
    /// Same key set as _cachedNodeDictionary, holding converted NodeData. PopulateDevices adds or
    /// replaces entries, but nothing in this class removes them, so an id that leaves the tree
    /// keeps its last NodeData here.
    /// </summary>
    private readonly ConcurrentDictionary<Guid, NodeData> _devices = new();
    private readonly EventHub _eventHub;
    private readonly BridgeCreatedEventHub _bridgeCreatedEventHub;
    private readonly DeviceRegistrationChangedEventHub _deviceRegistrationChangedEventHub;
    private readonly SettingEventHub _settingEventHub;
    private readonly FirmwareUpdateProgressChangedEventHub _firmwareUpdateProgressChangedEventHub;
    private readonly IT2000Mapper _t2000Mapper;
    /// <summary>
    /// Fired from ProcessCommStatusChange with the NodeData whose CommStatus was just changed.
    /// </summary>
    public Action<NodeData>? UpdateCommStatus { get; set; }
    public Action<Guid, bool>? UpdateT2000CardManagementOperationIsProcessing { get; set; }
    public Action? BridgeCreated { get; set; }
    /// <summary>
    /// Fired both by PopulateDevices, when a refresh changes a known device's Status, and by
    /// UpdateDeviceStatus for registration events.
    /// </summary>
    public Action<NodeData>? OnDeviceRegistrationStatusUpdated { get; set; }
    public Action<CircuitSetting>? OnCircuitRegistrationStatusUpdated { get; set; }
    public Action<Guid, ConfigurationSetting>? OnDeviceSettingUpdated { get; set; }
    public Action<NodeData>? OnFirmwareUpdateProgressChanged { get; set; }

    /// <summary>
    /// The base constructor gets the data refresh interval in seconds, read from configuration once
    /// at construction. The body stores each dependency and registers this instance with the
    /// joining-mode manager and five event hubs, so callbacks can arrive as soon as construction
    /// ends. Dispose undoes each registration.
    /// </summary>
    public NetworkManagementService(
        IJSRuntime jsRuntime,
        IWebConsoleLogger webConsoleLogger,
        IIdentityGenerationService identityGenerationService,
        IOpenJoiningModeManager openJoiningModeManager,
        IPersistentCachingQueryHandlerInvoker<GetNetworkManagementTreeQuery, NetworkManagementTreeView> networkManagementQueryHandler,
        ITransientCachingQueryHandlerInvoker<GetAllSteamTracesQuery, SteamTraceView> steamTraceQueryHandler,
        IQueryHandlerInvoker<GetNetworkNodeSettingsQuery, NetworkNodeSettings> getNetworkNodeSettingsQueryHandler,
        ITransientCachingQueryHandlerInvoker<GetNetworkConfigFileQuery, NetworkConfigFileView> getNetworkConfigFileQueryHandler,
        IQueryHandlerInvoker<GetDeviceCreationSettingsQuery, List<ConfigurationSetting>> getDeviceCreationSettingsQueryHandler,
        ITransientCachingQueryHandlerInvoker<GetDtmRtdQuery, DtmToRtdDetailView> dtmToRtdQueryHandler,
        ITransientCachingQueryHandlerInvoker<GetDuoRtdForMapping, DuoRtdView> getDuoRtdForMappingHandler,
        ICommandHandlerInvoker<NameChangeCommand> entityNameChangeCommandHandler,
        ICommandHandlerInvoker<AddNewSwordfishCommand> addNewSwordfishCommandHandler,
        ICommandHandlerInvoker<AddNewLocationCommand> addNewLocationCommandHandler,
        ICommandHandlerInvoker<AddNewBonefishCommand> addNewBonefishCommandHandler,
        ICommandHandlerInvoker<AddNewPanelCommand> addNewPanelCommandHandler,
        ICommandHandlerInvoker<AddNewControllerCommand> addNewController,
        ICommandHandlerInvoker<ReplaceControllerCommand> replaceControllerCommand,
        ICommandHandlerInvoker<RelocateNetworkDeviceCommand> relocateBonefishCommandHandler,
        ICommandHandlerInvoker<AssignNetworkDeviceToPanelCommand> relocatePanelCommandHandler,
        ICommandHandlerInvoker<RelocateControllerCommand> relocateControllerCommandHandler,
        ICommandHandlerInvoker<UpdateNetworkDeviceSettingsCommand> updateNetworkDeviceSettingsCommandHandler,
        ICommandHandlerInvoker<UpdateControllerSettingsCommand> updateControllerSettingsCommandHandler,
        ICommandHandlerInvoker<UpdateCircuitSettingsCommand> updateCircuitSettingsCommandHandler,
        ICommandHandlerInvoker<UpdatePanelSettingsCommand> updatePanelSettingsCommandHandler,
        ICommandHandlerInvoker<UpdateControllerRegistrationStatusCommand> updateControllerRegistrationStatusCommandHandler,
        ICommandHandlerInvoker<UpdateCircuitRegistrationStatusCommand> updateCircuitRegistrationStatusCommandHandler,
        ICommandHandlerInvoker<RefreshControllerCommand> refreshControllerCommandHandler,
        ICommandHandlerInvoker<RefreshCircuitCommand> refreshCircuitCommandHandler,
        ICommandHandlerInvoker<RefreshGatewayIdCommand> refreshGatewayIdCommandHandler,
        ICommandHandlerInvoker<NetworkDeviceRestartCommand> networkDeviceRestartCommandHandler,
        ICommandHandlerInvoker<DeleteNetworkDeviceCommand> deleteNetworkDeviceCommandHandler,
        ICommandHandlerInvoker<DeleteLocationCommand> deleteLocationCommandHandler,
        ICommandHandlerInvoker<DeletePanelCommand> deletePanelCommandHandler,
        ICommandHandlerInvoker<DeleteControllerCommand> deleteControllerCommandHandler,
        ICommandHandlerInvoker<CreateDeviceSensorMappingCommand> addRtdMappingCommandHandler,
        ICommandHandlerInvoker<RemoveExistingDeviceSensorMappingCommand> removeRtdMappingCommandHandler,
        ICommandHandlerInvoker<PingControllerCommand> pingCommandHandler,
        IPersistentCachingQueryHandlerInvoker<GetFirmwareFilesQuery, List<FileInfo>> firmwareFilesQuery,
        ICommandHandlerInvoker<UploadFirmwareCommand> uploadFirmwareCommandHandler,
        ICommandHandlerInvoker<ApplyFirmwareCommand> applyFirmwareCommandHandler,
        ICommandHandlerInvoker<StopFirmwareUpdateCommand> stopFirmwareUpdateCommandHandler,
        ICommandHandlerInvoker<ReplaceT2000CardCommand> replaceT2000CardCommandHandler,
        IPersistentCachingQueryHandlerInvoker<GetAllPanelDetailsQuery, Dictionary<Guid, PanelDetailView>> getAllPanelDetailsQueryHandler,
        IPersistentCachingQueryHandlerInvoker<GetSiteOverviewQuery, SiteOverviewView> getSiteOverviewQueryHandler,
        EventHub eventHub,
        BridgeCreatedEventHub bridgeCreatedEventHub,
        DeviceRegistrationChangedEventHub deviceRegistrationChangedEventHub,
        SettingEventHub settingEventHub,
        FirmwareUpdateProgressChangedEventHub firmwareUpdateProgressChangedEventHub,
        IGenesisServerSettingsProvider settingsProvider,
        IT2000Mapper t2000Mapper) : base(webConsoleLogger, settingsProvider.GetConfigSettings().BlazorUISettings.Timers.DataRefreshIntervalSeconds)
    {
        _jsRuntime = jsRuntime;
        _webConsoleLogger = webConsoleLogger;
        _identityGenerationService = identityGenerationService;
        _openJoiningModeManager = openJoiningModeManager;
        // Registration happens before the remaining fields are assigned. The manager therefore
        // holds a reference to a partly initialised instance until the constructor returns.
        _openJoiningModeManager.RegisterObserver(this);
        _networkManagementQueryHandler = networkManagementQueryHandler;
        _getNetworkNodeSettingsQueryHandler = getNetworkNodeSettingsQueryHandler;
        _getNetworkConfigFileQueryHandler = getNetworkConfigFileQueryHandler;
        _getDeviceCreationSettingsQueryHandler = getDeviceCreationSettingsQueryHandler;
        _steamTraceQueryHandler = steamTraceQueryHandler;
        _entityNameChangeCommandHandler = entityNameChangeCommandHandler;
        _getDuoRtdForMappingHandler = getDuoRtdForMappingHandler;
        _dtmToRtdQueryHandler = dtmToRtdQueryHandler;
        _addRtdMappingCommandHandler = addRtdMappingCommandHandler;
        _removeRtdMappingCommandHandler = removeRtdMappingCommandHandler;
        _pingCommandHandler = pingCommandHandler;
        _addNewSwordfishCommandHandler = addNewSwordfishCommandHandler;
        _addNewLocationCommandHandler = addNewLocationCommandHandler;
        _addNewBonefishCommandHandler = addNewBonefishCommandHandler;
        _addNewPanelCommandHandler = addNewPanelCommandHandler;
        _addNewController = addNewController;
        _replaceControllerCommand = replaceControllerCommand;
        _relocateBonefishCommandHandler = relocateBonefishCommandHandler;
        _relocatePanelCommandHandler = relocatePanelCommandHandler;
        _relocateControllerCommandHandler = relocateControllerCommandHandler;
        _updateNetworkDeviceSettingsCommandHandler = updateNetworkDeviceSettingsCommandHandler;
        _updateControllerSettingsCommandHandler = updateControllerSettingsCommandHandler;
        _updateCircuitSettingsCommandHandler = updateCircuitSettingsCommandHandler;
        _updatePanelSettingsCommandHandler = updatePanelSettingsCommandHandler;
        _updateControllerRegistrationStatusCommandHandler = updateControllerRegistrationStatusCommandHandler;
        _updateCircuitRegistrationStatusCommandHandler = updateCircuitRegistrationStatusCommandHandler;
        _refreshControllerCommandHandler = refreshControllerCommandHandler;
        _refreshCircuitCommandHandler = refreshCircuitCommandHandler;
        _refreshGatewayIdCommandHandler = refreshGatewayIdCommandHandler;
        _networkDeviceRestartCommandHandler = networkDeviceRestartCommandHandler;
        _deleteNetworkDeviceCommandHandler = deleteNetworkDeviceCommandHandler;
        _deleteLocationCommandHandler = deleteLocationCommandHandler;
        _deletePanelCommandHandler = deletePanelCommandHandler;
        _deleteControllerCommandHandler = deleteControllerCommandHandler;
        _firmwareFilesQuery = firmwareFilesQuery;
        _uploadFirmwareCommandHandler = uploadFirmwareCommandHandler;
        _applyFirmwareCommandHandler = applyFirmwareCommandHandler;
        _stopFirmwareUpdateCommandHandler = stopFirmwareUpdateCommandHandler;
        _replaceT2000CardCommandHandler = replaceT2000CardCommandHandler;
        _getAllPanelDetailsQueryHandler = getAllPanelDetailsQueryHandler;
        _getSiteOverviewQueryHandler = getSiteOverviewQueryHandler;
        _eventHub = eventHub;
        _eventHub.RegisterDeviceCommObserver(this);
        _bridgeCreatedEventHub = bridgeCreatedEventHub;
        _bridgeCreatedEventHub.RegisterObserver(this);
        _deviceRegistrationChangedEventHub = deviceRegistrationChangedEventHub;
        _deviceRegistrationChangedEventHub.RegisterObserver(this);
        _settingEventHub = settingEventHub;
        _settingEventHub.RegisterObserver(this);
        _firmwareUpdateProgressChangedEventHub = firmwareUpdateProgressChangedEventHub;
        _t2000Mapper = t2000Mapper;
        _firmwareUpdateProgressChangedEventHub.RegisterObserver(this);
    }

    /// <summary>
    /// Runs synchronously and returns an already completed task. It queries the tree, creates a
    /// root Swordfish when none exists, and rebuilds the device caches from the result.
    /// </summary>
    public Task<NetworkManagementTreeView> GetNetworkManagementTreeView()
    {

        _networkManagementTreeView = _networkManagementQueryHandler.Handle(new GetNetworkManagementTreeQuery());


        // All is true for an empty node list, so an empty tree also leads to a Swordfish being
        // created.
        if (_networkManagementTreeView.NetworkManagementTreeViewNodes.All(o => o.Type != NetworkNodeType.Swordfish))
        {
            // Creates the Swordfish with a newly generated id, fixed serial and name literals and
            // a null last argument. It then queries the tree again so the snapshot includes the
            // new node before the caches are built.
            _addNewSwordfishCommandHandler.Handle(new AddNewSwordfishCommand(_identityGenerationService.GenerateNewGuid(), "0000000000000000", "site01", null));
            _networkManagementTreeView = _networkManagementQueryHandler.Handle(new GetNetworkManagementTreeQuery());
        }

        // Must come after the snapshot field is assigned, because PopulateDevices walks that field
        // rather than taking a parameter.
        PopulateDevices();

        return Task.FromResult(_networkManagementTreeView);
    }

    /// <summary>
    /// Clears the node cache and walks the snapshot depth-first. It registers every node whose type
    /// is not Swordfish, Bonefish or Location into both caches.
    /// </summary>
    private void PopulateDevices()
    {
        void RegisterDevice(NetworkNodeData? node)
        {
            if (node is null)
            {
                return;
            }

            // Swordfish, Bonefish and Location nodes are not registered, but the break still falls
            // through to the child recursion below, so devices nested under them are reached.
            switch (node.Type)
            {
                case NetworkNodeType.Swordfish:
                case NetworkNodeType.Bonefish:
                case NetworkNodeType.Location: break;
                default:
                    {
                        bool registrationStatusChanged = false;
                        // Add throws ArgumentException if the same id appears twice in one tree,
                        // since the dictionary is emptied only once before the walk.
                        _cachedNodeDictionary.Add(node.Id, node);
                        var nodeData = NodeDataHelper.ToNodeData(node);

                        // For a new id the add factory runs and registrationStatusChanged stays
                        // false, so a device seen for the first time raises no callback. For a
                        // known id the old and new Status are compared. For example, a stored
                        // Pending entry refreshed as Active sets the flag, and the callback below
                        // receives the new NodeData.
                        _devices.AddOrUpdate(node.Id, _ => nodeData, (_, p) =>
                        {
                            registrationStatusChanged = p.Status != nodeData.Status;
                            return nodeData;
                        });

                        if (registrationStatusChanged)
                        {
                            OnDeviceRegistrationStatusUpdated?.Invoke(nodeData);
                        }

                        break;
                    }
            }

            // A node with null Children ends the recursion at that branch.
            node.Children?.ForEach(RegisterDevice);
        }

        // The reset comes before the empty-tree check. An empty or null tree therefore leaves the
        // node cache empty, while _devices keeps its earlier entries.
        _cachedNodeDictionary = [];
        if (_networkManagementTreeView is null || _networkManagementTreeView.NetworkManagementTreeViewNodes.Count == 0)
        {
            return;
        }

        foreach (var node in _networkManagementTreeView.NetworkManagementTreeViewNodes)
        {
            RegisterDevice(node);
        }

    }

    /// <summary>
    /// Passes the nullable id straight to the DTM/RTD query. GetAllDtmCircuits and PodToDtmCircuits
    /// call this once per DTM node.
    /// </summary>
    public DtmToRtdDetailView GetDtmToRtdDetailView(Guid? dtmId)
    {
        return _dtmToRtdQueryHandler.Handle(new GetDtmRtdQuery(dtmId));
    }


    /// <summary>
    /// Collects the ids of cached devices of type GenesisDuo and sends them in a single query. The
    /// query is still issued with an empty list when no Duo is cached. The method runs
    /// synchronously even though it is declared async.
    /// </summary>
    public async Task<DuoRtdView> GetDuoRtdMappings()
    {
        List<Guid> duoIds = _devices.Values.Where(n => n.Type == NodeType.GenesisDuo).Select(node => node.Id).ToList();

        return _getDuoRtdForMappingHandler.Handle(new GetDuoRtdForMapping(duoIds));
    }

    /// <summary>
    /// Builds the list of steam trace circuits, one per cached steam controller, and queries their
    /// views in one call.
    /// </summary>
    public async Task<SteamTraceView> GetVirtualCircuitMappings()
    {
        var steamTraces = new List<Guid>();

        foreach (var node in _devices.Values.Where(node => node?.Type == NodeType.SteamController))
        {
            // This goes through GetNetworkNodeSettings, which overwrites _selectedNodeSettings and
            // _selectedNodeId. After the loop the selection is the last steam controller visited,
            // and setting events for the previously selected node are no longer applied. A null
            // result is replaced with a default-constructed settings object.
            NetworkNodeSettings details = await GetNetworkNodeSettings(node!.ParentId, node.Id, node.Type.ToQuery()) ?? new();

            // Only the first circuit of each controller is taken. A controller with no circuits
            // adds nothing to the list.
            if (details.CircuitSettings.TryGetFirst(_ => true, out var circuit))
            {
                steamTraces.Add(circuit.CircuitId);
            }
        }
        return _steamTraceQueryHandler.Handle(new GetAllSteamTracesQuery(steamTraces));
    }

    /// <summary>
    /// Returns one entry per RTD-type sensor across all cached DTM devices, labelled "DtmName |
    /// RtdName". For example, DTM "D1" with sensors "R1" (RTD) and "T1" (another type) yields only
    /// ("D1 | R1", R1's id).
    /// </summary>
    public List<(string dtmToRtdName, Guid rtdId)> GetAllDtmCircuits()
    {
        List<(string dtmToRtdName, Guid rtdId)> dtmCircuits = [];

        foreach (var node in _devices.Values.Where(n => n?.Type == NodeType.DTM))
        {
            var detail = GetDtmToRtdDetailView(node!.Id);
            dtmCircuits.AddRange(detail.DtmRtds.Where(x => x.SensorType == "RTD").Select(dtmCircuit => (dtmCircuit.DtmName + " | " + dtmCircuit.RtdName, dtmCircuit.RtdId)));
        }

        return dtmCircuits;
    }

    /// <summary>
    /// Builds pod name → child name → RTD name → RTD id from the current tree snapshot. For
    /// example, pod "P1" with child "D1" that has RTD "R1" gives {"P1": {"D1": {"R1": id}}}.
    /// Because ToDictionary and Add throw on duplicate keys, two pods, children or RTDs with the
    /// same name at one level make the whole call throw.
    /// </summary>
    public Dictionary<string, Dictionary<string, Dictionary<string, Guid>>> PodToDtmCircuits()
    {
        Dictionary<string, Dictionary<string, Dictionary<string, Guid>>> devices = new();

       // Reads the tree snapshot rather than _devices. GetRtdPods already yields only RtdPod
       // nodes, so the Where below removes nothing.
       var nodes = GetRtdPods(_networkManagementTreeView.NetworkManagementTreeViewNodes);
        foreach (var node in nodes.Where(n => n.Type == NodeType.RtdPod))
        {
            Dictionary<string, Dictionary<string, Guid>> pod = 
                node.Children.ToDictionary(child => child.Name,
                    child => 
                    {
                        // Issues one DTM/RTD query per pod child and keeps only sensors whose
                        // SensorType is exactly "RTD".
                        Dictionary<string, Guid> dtmRtd = GetDtmToRtdDetailView(child.Id)
                            .DtmRtds.Where(x => x.SensorType == "RTD")
                            .ToDictionary(dtmCircuit => dtmCircuit.RtdName, dtmCircuit => dtmCircuit.RtdId);
                        return dtmRtd;
                    });
            devices.Add(node.Name, pod);
        }

        return devices;
    }

    /// <summary>
    /// The default sensorIndex of -1 is passed to the command unchanged when the caller omits it.
    /// The command runs on the thread pool, and no tree query follows.
    /// </summary>
    public Task AddRtdMapping(Guid deviceId, Guid sensorId, int sensorIndex = -1)
    {
        var command = new CreateDeviceSensorMappingCommand(deviceId, sensorId, sensorIndex);
        return Task.Run(() => _addRtdMappingCommandHandler.Handle(command));
    }

    public Task RemoveRtdMapping(Guid deviceId, Guid sensorId)
    {
        var command = new RemoveExistingDeviceSensorMappingCommand(deviceId, sensorId);
        return Task.Run(() => _removeRtdMappingCommandHandler.Handle(command));
    }

    /// <summary>
    /// Count and colour are passed to the ping command as given, and the command runs on the thread
    /// pool.
    /// </summary>
    public Task PingDevice(Guid circuitId, sbyte count, uint color)
    {
        var command = new PingControllerCommand(circuitId, count, color);
        return Task.Run(() => _pingCommandHandler.Handle(command));
    }

    /// <summary>
    /// Besides returning the settings, this records them and the id as the current selection. That
    /// makes later setting-change and circuit registration events act on this node. The returned
    /// object is the stored one, so in-place updates from those events show up in the caller's
    /// copy.
    /// </summary>
    public Task<NetworkNodeSettings> GetNetworkNodeSettings(Guid parentId, Guid id, NetworkNodeType type)
    {
        _selectedNodeSettings = _getNetworkNodeSettingsQueryHandler.Handle(new GetNetworkNodeSettingsQuery(parentId, id, type));
        _selectedNodeId = id;
        return Task.FromResult(_selectedNodeSettings);
    }

    /// <summary>
    /// Plain pass-through to the creation-settings query, run synchronously.
    /// </summary>
    public Task<List<ConfigurationSetting>> GetDeviceCreationSettings(Guid parentId, NetworkNodeType type, string name)
    {
        var settings = _getDeviceCreationSettingsQueryHandler.Handle(new GetDeviceCreationSettingsQuery(parentId, type, name));
        return Task.FromResult(settings);
    }

    /// <summary>
    /// Makes one list item per firmware file. The value is the full file name and the label drops
    /// the text after the last dot. For example, "2.1.7.bin" splits into 2, 1, 7 and bin, and the
    /// label becomes "2.1.7". A name without a dot gives an empty label.
    /// </summary>
    public Task<List<SelectListItem>> GetFirmwareVersions()
    {
        var files = _firmwareFilesQuery.Handle(new GetFirmwareFilesQuery());

        var defaultList = new List<SelectListItem>(files.Count);
        foreach (var file in files)
        {
            var versionNumber = string.Join(".", file.Name.Split(".").SkipLast(1));
            defaultList.Add(new SelectListItem { Label = versionNumber, Value = file.Name });
        }
        return Task.FromResult(defaultList);
    }

    /// <summary>
    /// Any running update is stopped before the new firmware is applied. Both commands run
    /// synchronously on the caller's thread.
    /// </summary>
    public Task ApplyFirmware(string version, string fileName)
    {
        _stopFirmwareUpdateCommandHandler.Handle(new StopFirmwareUpdateCommand());
        var payload = new ApplyFirmwareCommand(version, fileName);
        _applyFirmwareCommandHandler.Handle(payload);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Hands the file name and stream to the upload command on the caller's thread and returns a
    /// completed task once the command returns.
    /// </summary>
    public Task UploadFirmware(Guid deviceId, string fileName, MemoryStream memoryStream)
    {
        var command = new UploadFirmwareCommand(fileName, memoryStream);
        _uploadFirmwareCommandHandler.Handle(command);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Requires a JavaScript function named largeDownloadAsFile on the page. It receives the file
    /// name and contents, and a missing function makes InvokeAsync throw.
    /// </summary>
    public async Task DownloadNetworkConfigFile()
    {
        var networkConfigFileView = _getNetworkConfigFileQueryHandler.Handle(new GetNetworkConfigFileQuery());
        await _jsRuntime.InvokeAsync<object>("largeDownloadAsFile", networkConfigFileView.FileName, networkConfigFileView.FileContents);
    }

    /// <summary>
    /// Sends the same restart command as SendRestartMessage, but on the caller's thread, returning
    /// only after the handler finishes.
    /// </summary>
    public Task SendResetNetworkDeviceMessage(Guid networkDeviceId)
    {
        _networkDeviceRestartCommandHandler.Handle(
            new NetworkDeviceRestartCommand
            {
                NetworkDeviceId = networkDeviceId
            }
        );

        return Task.CompletedTask;
    }
    
    /// <summary>
    /// Runs the stop command synchronously. The await on a completed task adds nothing.
    /// </summary>
    public async Task StopNetworkFirmwareUpdate()
    {
        _stopFirmwareUpdateCommandHandler.Handle(new StopFirmwareUpdateCommand());
        await Task.CompletedTask;
    }

    /// <summary>
    /// Throws unconditionally. Sites are not created through this service, and DeleteSite,
    /// AddSwordfish and DeleteSwordfish behave the same way.
    /// </summary>
    public Task AddSite(Guid id, string siteName, string siteId)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Uses the "Swordfish" entity type, the same as RenameSwordfish, so a site rename goes through
    /// the same path as a Swordfish rename.
    /// </summary>
    public async Task RenameSite(Guid siteId, string newName)
    {
        var command = new NameChangeCommand(siteId, newName, "Swordfish");
        await Task.Run(() => _entityNameChangeCommandHandler.Handle(command));

        // The tree query is called again with the flag true, the pattern every structural change
        // here follows after its command. The returned tree is discarded:
        // _networkManagementTreeView and the caches change only at the next
        // GetNetworkManagementTreeView. If the command throws, the await rethrows and this call is
        // skipped.
        _networkManagementQueryHandler.Handle(new GetNetworkManagementTreeQuery(), true);
    }

    /// <summary>
    /// Site settings go through the Swordfish settings path.
    /// </summary>
    public Task UpdateSiteSettings(Guid siteId, List<ConfigurationSetting> settings)
    {
        return UpdateSwordfishSettings(siteId, settings);
    }

    public Task DeleteSite(Guid siteId)
    {
        throw new NotSupportedException();
    }

    public Task AddSwordfish(Guid id, Guid siteId, string swordfishName, string gatewayId)
    {
        throw new NotSupportedException();
    }

    public async Task RenameSwordfish(Guid swordfishId, string newName)
    {
        var command = new NameChangeCommand(swordfishId, newName, "Swordfish");
        await Task.Run(() => _entityNameChangeCommandHandler.Handle(command));
        _networkManagementQueryHandler.Handle(new GetNetworkManagementTreeQuery(), true);
    }
    /// <summary>
    /// Keys each setting by (SettingType, Index) and sends the requested value with its unit. The
    /// dictionary is built on the caller's thread, so a duplicate key throws from this method
    /// directly rather than from the returned task. No tree query follows settings changes.
    /// </summary>
    public Task UpdateSwordfishSettings(Guid swordfishId, List<ConfigurationSetting> settings)
    {
        var command = new UpdateNetworkDeviceSettingsCommand(swordfishId,
            settings.ToDictionary(o => (o.SettingType, o.Index),
                o => new UnitValue(o.Unit, o.RequestedValue)));
        return Task.Run(() => _updateNetworkDeviceSettingsCommandHandler.Handle(command));
    }

    public Task DeleteSwordfish(Guid swordfishId)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// The location command carries the new id and name. The tree query follows once the command
    /// completes.
    /// </summary>
    public async Task AddLocation(Guid id, Guid siteId, string locationName)
    {
        var command = new AddNewLocationCommand(id, locationName);
        await Task.Run(() => _addNewLocationCommandHandler.Handle(command));
        _networkManagementQueryHandler.Handle(new GetNetworkManagementTreeQuery(), true);
    }

    public async Task RenameLocation(Guid locationId, string newName)
    {
        var command = new NameChangeCommand(locationId, newName, "Location");
        await Task.Run(() => _entityNameChangeCommandHandler.Handle(command));
        _networkManagementQueryHandler.Handle(new GetNetworkManagementTreeQuery(), true);
    }

    public async Task DeleteLocation(Guid locationId)
    {
        var command = new DeleteLocationCommand(locationId);
        await Task.Run(() => _deleteLocationCommandHandler.Handle(command));
        _networkManagementQueryHandler.Handle(new GetNetworkManagementTreeQuery(), true);
    }

    /// <summary>
    /// The serial is parsed as hexadecimal and rewritten as eight upper-case hex digits followed by
    /// eight zeros. For example, "1a2b" becomes 0x1A2B, and the command gets "00001A2B00000000".
    /// Non-hex characters throw FormatException and more than eight digits throw OverflowException,
    /// in both cases before any command is sent.
    /// </summary>
    public async Task AddBonefish(Guid id, Guid locationId, string bonefishName, string serialNumber)
    {
        var serialNumberInt = int.Parse(serialNumber, NumberStyles.HexNumber);
        var command = new AddNewBonefishCommand(id, $"{serialNumberInt:X8}00000000", bonefishName, locationId);
        await Task.Run(() => _addNewBonefishCommandHandler.Handle(command));
        _networkManagementQueryHandler.Handle(new GetNetworkManagementTreeQuery(), true);
    }

    public async Task RenameBonefish(Guid bonefishId, string newName)
    {
        var command = new NameChangeCommand(bonefishId, newName, "Bonefish");
        await Task.Run(() => _entityNameChangeCommandHandler.Handle(command));
        _networkManagementQueryHandler.Handle(new GetNetworkManagementTreeQuery(), true);
    }

    /// <summary>
    /// Moves the network device to the given location, then calls the tree query again.
    /// </summary>
    public async Task RelocateBonefish(Guid bonefishId, Guid locationId)
    {
        var command = new RelocateNetworkDeviceCommand(bonefishId, locationId);
        await Task.Run(() => _relocateBonefishCommandHandler.Handle(command));
        _networkManagementQueryHandler.Handle(new GetNetworkManagementTreeQuery(), true);
    }
    /// <summary>
    /// Same conversion as UpdateSwordfishSettings. Duplicate (SettingType, Index) pairs throw on
    /// the caller's thread.
    /// </summary>
    public Task UpdateBonefishSettings(Guid bonefishId, List<ConfigurationSetting> settings)
    {
        var command = new UpdateNetworkDeviceSettingsCommand(bonefishId, 
            settings.ToDictionary(o => (o.SettingType, o.Index), 
                o => new UnitValue(o.Unit, o.RequestedValue)));
        return Task.Run(() => _updateNetworkDeviceSettingsCommandHandler.Handle(command));
    }

    public async Task DeleteBonefish(Guid bonefishId)
    {
        var command = new DeleteNetworkDeviceCommand(bonefishId);
        await Task.Run(() => _deleteNetworkDeviceCommandHandler.Handle(command));
        _networkManagementQueryHandler.Handle(new GetNetworkManagementTreeQuery(), true);
    }

    /// <summary>
    /// Creation settings are converted by name into the DeviceCreationSettings enum first, so
    /// unrecognised ones are dropped. The optional location is passed as null when omitted.
    /// </summary>
    public async Task AddPanel(Guid id, Guid parentId, string panelName, DeviceType panelType, List<ConfigurationSetting> panelCreationSettings, Guid? location = null)
    {
        var settings = ConfigurationSettingsListToDeviceCreationSettingsDictionary(panelCreationSettings);
        var command = new AddNewPanelCommand(id, panelName, parentId, panelType, settings, location);
        await Task.Run(() => _addNewPanelCommandHandler.Handle(command));
        _networkManagementQueryHandler.Handle(new GetNetworkManagementTreeQuery(), true);
    }

    /// <summary>
    /// Unlike the other settings updates, keys use SettingType alone. Two entries of the same type
    /// with different Index values make ToDictionary throw.
    /// </summary>
    public Task UpdatePanelSettings(Guid panelId, List<ConfigurationSetting> settings)
    {
        var command = new UpdatePanelSettingsCommand(panelId,
            settings.ToDictionary(o => o.SettingType,
                o => new UnitValue(o.Unit, o.RequestedValue)));
        return Task.Run(() => _updatePanelSettingsCommandHandler.Handle(command));
    }

    public async Task RenamePanel(Guid panelId, string newName)
    {
        var command = new NameChangeCommand(panelId, newName, "Panel");
        await Task.Run(() => _entityNameChangeCommandHandler.Handle(command));
        _networkManagementQueryHandler.Handle(new GetNetworkManagementTreeQuery(), true);
    }

    /// <summary>
    /// Sends an assign command built from the panel id and the Bonefish id, then calls the tree
    /// query again.
    /// </summary>
    public async Task RelocatePanel(Guid panelId, Guid bonefishId)
    {
        var command = new AssignNetworkDeviceToPanelCommand(panelId, bonefishId);
        await Task.Run(() => _relocatePanelCommandHandler.Handle(command));
        _networkManagementQueryHandler.Handle(new GetNetworkManagementTreeQuery(), true);
    }
    public async Task DeletePanel(Guid panelId)
    {
        var command = new DeletePanelCommand(panelId );
        await Task.Run(() => _deletePanelCommandHandler.Handle(command));
        _networkManagementQueryHandler.Handle(new GetNetworkManagementTreeQuery(), true);
    }

    /// <summary>
    /// The final command argument is always true for controllers added here.
    /// </summary>
    public async Task AddController(Guid id, Guid parentId, string controllerName, DeviceType controllerType, List<ConfigurationSetting> deviceCreationSettings)
    {
        var settings = ConfigurationSettingsListToDeviceCreationSettingsDictionary(deviceCreationSettings);
        var command = new AddNewControllerCommand(id, parentId, controllerName, controllerType, settings, true);
        await Task.Run(() => _addNewController.Handle(command));
        _networkManagementQueryHandler.Handle(new GetNetworkManagementTreeQuery(), true);
    }

    /// <summary>
    /// Keeps the controller id and sends the new name, type and converted creation settings in one
    /// replace command.
    /// </summary>
    public async Task ReplaceController(Guid controllerId, string controllerName, DeviceType newControllerType, List<ConfigurationSetting> deviceCreationSettings)
    {
        var settings = ConfigurationSettingsListToDeviceCreationSettingsDictionary(deviceCreationSettings);
        var command = new ReplaceControllerCommand(controllerId, controllerName, newControllerType, settings);
        await Task.Run(() => _replaceControllerCommand.Handle(command));
        _networkManagementQueryHandler.Handle(new GetNetworkManagementTreeQuery(), true);
    }

    /// <summary>
    /// Turns creation settings into an enum-keyed dictionary for the add and replace commands.
    /// </summary>
    private static Dictionary<DeviceCreationSettings, object> ConfigurationSettingsListToDeviceCreationSettingsDictionary(List<ConfigurationSetting> deviceCreationSettings)
    {
        var settings = new Dictionary<DeviceCreationSettings, object>();
        foreach (var configurationSetting in deviceCreationSettings)
        {
            // Enum.TryParse with no ignore-case argument matches names exactly and also accepts
            // numeric strings. Entries that do not parse are skipped without error, so "Foo" would
            // simply be left out.
            if (!Enum.TryParse(configurationSetting.SettingType, out DeviceCreationSettings type))
            {
                continue;
            }

            // Uses the current Value, not RequestedValue as the update methods do. A second entry
            // that parses to the same enum member makes Add throw ArgumentException.
            settings.Add(type, configurationSetting.Value);
        }

        return settings;
    }

    public async Task RenameController(Guid controllerId, string newName)
    {
        var command = new NameChangeCommand(controllerId, newName, "Controller");
        await Task.Run(() => _entityNameChangeCommandHandler.Handle(command));
        _networkManagementQueryHandler.Handle(new GetNetworkManagementTreeQuery(), true);
    }

    /// <summary>
    /// Gives the controller and its parent panel the same name, running both renames in parallel.
    /// If either fails, WhenAll rethrows, the tree query is skipped, and the other rename may
    /// already have taken effect.
    /// </summary>
    public async Task RenameDuo(Guid controllerId, Guid parentID, string newName)
    {
        var command = new NameChangeCommand(controllerId, newName, "Controller");
        var parentcommand = new NameChangeCommand(parentID, newName, "Panel");

        var command1Task = Task.Run(() => _entityNameChangeCommandHandler.Handle(command));
        var command2Task = Task.Run(() => _entityNameChangeCommandHandler.Handle(parentcommand));
       await Task.WhenAll(command1Task, command2Task);
        _networkManagementQueryHandler.Handle(new GetNetworkManagementTreeQuery(), true);
    }

    public async Task RelocateController(Guid controllerId, Guid panelId)
    {
        var command = new RelocateControllerCommand(controllerId, panelId);
        await Task.Run(() => _relocateControllerCommandHandler.Handle(command));
        _networkManagementQueryHandler.Handle(new GetNetworkManagementTreeQuery(), true);
    }

    /// <summary>
    /// Builds the same command as UpdateControllerSettings, but with the final argument true where
    /// that method passes false.
    /// </summary>
    public Task ValidateControllerSettings(Guid? panelId, Guid controllerId, List<ConfigurationSetting> settings)
    {
        var command = new UpdateControllerSettingsCommand(panelId, controllerId, 
            settings.ToDictionary(o => (o.SettingType, o.Index), 
                o => new UnitValue(o.Unit, o.RequestedValue)),
            true);
        return Task.Run(() => _updateControllerSettingsCommandHandler.Handle(command));
    }

    public Task UpdateControllerSettings(Guid? panelId, Guid controllerId, List<ConfigurationSetting> settings)
    {
        var command = new UpdateControllerSettingsCommand(panelId, controllerId, 
            settings.ToDictionary(o => (o.SettingType, o.Index), 
                o => new UnitValue(o.Unit, o.RequestedValue)),
            false);
        return Task.Run(() => _updateControllerSettingsCommandHandler.Handle(command));
    }

    public async Task DeleteController(Guid controllerId)
    {
        var command = new DeleteControllerCommand(controllerId);
        await Task.Run(() => _deleteControllerCommandHandler.Handle(command));
        _networkManagementQueryHandler.Handle(new GetNetworkManagementTreeQuery(), true);
    }

    /// <summary>
    /// Runs the refresh command on the thread pool. No tree query follows.
    /// </summary>
    public Task RefreshController(Guid controllerId)
    {
        var command = new RefreshControllerCommand(controllerId);
        return Task.Run(() => _refreshControllerCommandHandler.Handle(command));
    }

    public Task UpdateControllerRegistrationStatus(Guid controllerId, DeviceRegistrationStatus newStatus)
    {
        var command = new UpdateControllerRegistrationStatusCommand(controllerId, newStatus);
        return Task.Run(() => _updateControllerRegistrationStatusCommandHandler.Handle(command));
    }

    /// <summary>
    /// Unlike the other renames, no tree query follows a circuit rename.
    /// </summary>
    public Task RenameCircuit(Guid circuitId, string newName)
    {
        var command = new NameChangeCommand(circuitId, newName, "Circuit");
        return Task.Run(() => _entityNameChangeCommandHandler.Handle(command));
    }
    /// <summary>
    /// Writes only the serial number setting at index 0, with an empty unit. After the command, the
    /// T2000 maps are rebuilt and the panel-details and site-overview queries are called with the
    /// flag true, in that order on one thread-pool task.
    /// </summary>
    public Task UpdateCircuitSerialNumber(Guid circuitId, string newSerialNumber)
    {
        var newSettings =  new Dictionary<(string, byte), UnitValue>
        {
            // The same (SerialNumber, 0) key appears in the set passed next to the dictionary, so
            // this one setting is marked for update.
            [(EmbryxCircuitSetting.SerialNumber.ToString(), 0)] = new UnitValue(string.Empty, newSerialNumber)
        };

        var command = new UpdateCircuitSettingsCommand(circuitId,
            newSettings, [(EmbryxCircuitSetting.SerialNumber.ToString(), 0)], false);

        return Task.Run(() =>
        {
            _updateCircuitSettingsCommandHandler.Handle(command);
            _t2000Mapper.UpdateMaps();
            _getAllPanelDetailsQueryHandler.Handle(new GetAllPanelDetailsQuery(), true);
            _getSiteOverviewQueryHandler.Handle(new GetSiteOverviewQuery(), true);
        });
    }

    /// <summary>
    /// Sends every setting keyed by (SettingType, Index) and also lists the keys whose Value
    /// differs from RequestedValue. For example, A with value 10 and requested 10 plus B with value
    /// 5 and requested 7 sends both entries but marks only B.
    /// </summary>
    public Task UpdateCircuitSettings(Guid circuitId, List<ConfigurationSetting> settings)
    {
        var settingTypesToUpdate = settings.Where(o => o.Value != o.RequestedValue).Select(s=>(s.SettingType.ToString(),s.Index)).ToHashSet();

        var command = new UpdateCircuitSettingsCommand(circuitId, 
            settings.ToDictionary(o => (o.SettingType, o.Index), 
                o => new UnitValue(o.Unit, o.RequestedValue)),
            settingTypesToUpdate,
            false);
        return Task.Run(() => _updateCircuitSettingsCommandHandler.Handle(command));
    }

    /// <summary>
    /// Runs the refresh command on the thread pool. No tree query follows.
    /// </summary>
    public Task RefreshCircuit(Guid circuitId)
    {
        var command = new RefreshCircuitCommand(circuitId);
        return Task.Run(() => _refreshCircuitCommandHandler.Handle(command));
    }
    public Task UpdateCircuitRegistrationStatus(Guid circuitId, DeviceRegistrationStatus newStatus)
    {
        var command = new UpdateCircuitRegistrationStatusCommand(circuitId, newStatus);
        return Task.Run(() => _updateCircuitRegistrationStatusCommandHandler.Handle(command));
    }

    #region Observers
    /// <summary>
    /// UI callbacks for the open-joining-mode lifecycle. The manager drives them through the
    /// observer methods below once Start or Stop has been called.
    /// </summary>
    public Action? OpenJoiningModeBegan { get; set; }
    public Action<int>? OpenJoiningModeCountDownUpdated { get; set; }
    public Action? OpenJoiningModeEnded { get; set; }

    /// <summary>
    /// Only forwards to the manager. The UI learns the outcome through OpenJoiningModeStarted,
    /// CountDownTick and OpenJoiningModeStopped.
    /// </summary>
    public void StartOpenJoiningMode()
    {
        _openJoiningModeManager.StartOpenJoiningMode();
    }

    public void StopOpenJoiningMode()
    {
        _openJoiningModeManager.StopOpenJoiningMode();
    }

    public void OpenJoiningModeStarted()
    {
        OpenJoiningModeBegan?.Invoke();
    }

    /// <summary>
    /// Passes the remaining seconds reported by the manager straight through.
    /// </summary>
    public void CountDownTick(int secondsRemaining)
    {
        OpenJoiningModeCountDownUpdated?.Invoke(secondsRemaining);
    }

    public void OpenJoiningModeStopped()
    {
        OpenJoiningModeEnded?.Invoke();
    }

    /// <summary>
    /// Sets the comm status in both caches: true gives Communicating and false gives LostComm. Only
    /// the _devices entry triggers UpdateCommStatus. Swordfish, Bonefish and Location ids are in
    /// neither cache, so their changes are ignored here.
    /// </summary>
    public void ProcessCommStatusChange(Guid deviceId, bool isAvailable)
    {
        if (_cachedNodeDictionary.TryGetValue(deviceId, out NetworkNodeData? currentNodeState))
        {
            currentNodeState.CommStatus = isAvailable ? CommStatus.Communicating : CommStatus.LostComm;
        }

        if (_devices.TryGetValue(deviceId, out NodeData? node))
        {
            node.CommStatus = isAvailable ? CommStatus.Communicating : CommStatus.LostComm;
            UpdateCommStatus?.Invoke(node);
        }
    }

    /// <summary>
    /// The message content is not read; the callback only signals that a bridge was created.
    /// </summary>
    public void Update(BridgeCreatedMessage message)
    {
        BridgeCreated?.Invoke();
    }

    /// <summary>
    /// A device known to _devices is updated through UpdateDeviceStatus. Otherwise the id is looked
    /// up among the selected node's circuits, so a circuit event is applied only while that
    /// circuit's node is selected. Ids matching neither are ignored.
    /// </summary>
    public void Update(DeviceRegistrationChangedMessage eventMessage)
    {
        if (_devices.TryGetValue(eventMessage.DeviceId, out var node))
        {
            UpdateDeviceStatus(node, eventMessage.NewStatus);
        }
        else if (_selectedNodeSettings?.CircuitSettings?.FirstOrDefault(c => c.CircuitId == eventMessage.DeviceId) is { } circuit)
        {
            UpdateCircuitStatus(circuit, eventMessage.NewStatus);
        }
    }

    /// <summary>
    /// Applies only to events from the selected node and matches on SettingType within its
    /// settings, not on Index. The event therefore updates the first setting of that type.
    /// </summary>
    public void Update(SettingChangeMessage eventMessage)
    {
        var deviceId = eventMessage.DeviceId;

        if (deviceId == _selectedNodeId && _selectedNodeSettings?.NodeSettings?.FirstOrDefault(s => s.SettingType == eventMessage.SettingType) is { } setting)
        {
            // Copies the current value, requested value and unit onto the setting object held in
            // the selection, then tells the UI which device changed.
            setting.Value = eventMessage.CurrentValue;
            setting.RequestedValue = eventMessage.RequestedValue;
            setting.Unit = eventMessage.Unit;
            setting.SettingType = eventMessage.SettingType;

            OnDeviceSettingUpdated?.Invoke(deviceId, setting);
            
            // Only an exact, case-sensitive "GatewayId" match triggers this. The refresh command
            // is sent with the message's ExternalId and true, synchronously inside the event
            // handler.
            if(eventMessage.SettingType.Equals("GatewayId"))
                _refreshGatewayIdCommandHandler.Handle(new RefreshGatewayIdCommand(eventMessage.ExternalId, true));
        }
    }

    /// <summary>
    /// Records the pending firmware version and progress on the matching node and passes it to the
    /// UI. Events for ids that are neither the gateway nor a cached device are dropped.
    /// </summary>
    public void Update(FirmwareUpdateProgressChangedMessage eventMessage)
    {
        NodeData? nodeToUpdate = null;

        var gatewayNodeData = GetGatewayNodeData();

        // The gateway is checked separately because Swordfish nodes are never put into _devices.
        if (eventMessage.DeviceId == gatewayNodeData?.Id)
        {
            nodeToUpdate = gatewayNodeData;
        }
        else if (eventMessage.ExternalId is not null && _devices.TryGetValue(eventMessage.DeviceId, out var node))
        {
            // Non-gateway devices are updated only when the message carries an ExternalId.
            nodeToUpdate = node;
        }

        if (nodeToUpdate is null)
        {
            return;
        }

        nodeToUpdate.PendingFirmwareVersion = eventMessage.FirmwareVersion;
        // Progress is stored as its string form, so a progress of 42 becomes "42".
        nodeToUpdate.FirmwareUpdateProgressPercentage = eventMessage.Progress.ToString();
        OnFirmwareUpdateProgressChanged?.Invoke(nodeToUpdate);
    }

    /// <summary>
    /// Searches only the snapshot's top-level nodes. SingleOrDefault throws
    /// InvalidOperationException if more than one top-level Swordfish exists.
    /// </summary>
    private NodeData? GetGatewayNodeData()
    {
        var rootNode = _networkManagementTreeView?.NetworkManagementTreeViewNodes.SingleOrDefault(node => node.Type == NetworkNodeType.Swordfish);
        return NodeDataHelper.ToNodeData(rootNode);
    }

    /// <summary>
    /// A lazy, depth-first iterator yielding converted NodeData for every RtdPod at any depth, with
    /// a parent pod yielded before its descendants. Nothing runs until the result is enumerated.
    /// </summary>
    internal static IEnumerable<NodeData> GetRtdPods(IEnumerable<NetworkNodeData>? nodes)
    {
        foreach (var node in nodes!)
        {
            var n = NodeDataHelper.ToNodeData(node);

            if (n.Type == NodeType.RtdPod)
            {
                yield return NodeDataHelper.ToNodeData(node);
            }

            foreach (var child in GetRtdPods(node.Children))
                yield return child;
        }
    }

    /// <summary>
    /// Writes the new registration status into the node cache, then maps it to a display status:
    /// Registered gives Active, Pending gives Pending, NotRegistered gives New, and any other value
    /// gives Failed.
    /// </summary>
    void UpdateDeviceStatus(NodeData? updatedNode, DeviceRegistrationStatus newRegistrationStatus)
    {
        if (updatedNode is null)
        {
            return;
        }

        // This write happens before the unchanged-status check below, so the cached tree node
        // stays current even when no callback fires.
        if (_cachedNodeDictionary.TryGetValue(updatedNode.Id, out var registrationStatus))
        {
            registrationStatus.RegistrationStatus = newRegistrationStatus;
        }

        NetworkItemStatus networkItemStatus = newRegistrationStatus switch
        {
            DeviceRegistrationStatus.Registered => NetworkItemStatus.Active,
            DeviceRegistrationStatus.Pending => NetworkItemStatus.Pending,
            DeviceRegistrationStatus.NotRegistered => NetworkItemStatus.New,
            _ => NetworkItemStatus.Failed,
        };

        // A display status equal to the current one ends the method with no log entry and no
        // callback.
        if (updatedNode.Status == networkItemStatus)
        {
            return;
        }

        // The log line names this class, the serial number, the new status and the local time in
        // short general format.
        _webConsoleLogger.Log($"{GetType().Name}: {updatedNode.SerialNumber} - {newRegistrationStatus} @ {DateTime.Now:g}");

        updatedNode.Status = networkItemStatus;
        OnDeviceRegistrationStatusUpdated?.Invoke(updatedNode);
    }

    /// <summary>
    /// Unlike UpdateDeviceStatus there is no equality check, so every matching event is logged and
    /// reaches the UI.
    /// </summary>
    void UpdateCircuitStatus(CircuitSetting? updatedCircuit, DeviceRegistrationStatus newStatus)
    {
        if (updatedCircuit is null)
        {
            return;
        }

        _webConsoleLogger.Log($"{GetType().Name}: {updatedCircuit.CircuitId} - {newStatus} @ {DateTime.Now:g}");
        updatedCircuit.Status = newStatus;

        OnCircuitRegistrationStatusUpdated?.Invoke(updatedCircuit);
    }
    #endregion

    /// <summary>
    /// Same command as SendResetNetworkDeviceMessage, run on the thread pool instead of the
    /// caller's thread.
    /// </summary>
    public Task SendRestartMessage(Guid networkDeviceId)
    {
        return Task.Run(() => _networkDeviceRestartCommandHandler.Handle(new NetworkDeviceRestartCommand
        {
            NetworkDeviceId = networkDeviceId
        }));
    }

    /// <summary>
    /// Always allows the base class's timed refresh.
    /// </summary>
    protected override bool CanRefreshData()
    {
        return true;
    }

    /// <summary>
    /// Each timed refresh reloads the tree and rebuilds the caches. The work runs synchronously
    /// before the completed task is returned.
    /// </summary>
    protected override Task RefreshDataAsync()
    {
        GetNetworkManagementTreeView();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Stops the base refresh, then removes every registration made in the constructor. Because the
    /// class lists IDisposable itself, the interface maps to this method. A call through a
    /// RefreshingDataServiceBase-typed reference reaches only the base Dispose.
    /// </summary>
    public new void Dispose()
    {
        base.Dispose();
        _openJoiningModeManager?.DeregisterObserver(this);
        _eventHub.UnregisterDeviceCommObserver(this);
        _bridgeCreatedEventHub?.UnregisterObserver(this);
        _deviceRegistrationChangedEventHub?.UnregisterObserver(this);
        _settingEventHub.UnregisterObserver(this);
        _firmwareUpdateProgressChangedEventHub.UnregisterObserver(this);
    }

    /// <summary>
    /// Sends the card replacement command synchronously on the caller's thread. The optional mapped
    /// circuit id is passed as given.
    /// </summary>
    public void UpdateT2000MappedCards(Guid controllerId, string removedCard, string addedCard, Guid? mappedCircuitId)
    {
         _replaceT2000CardCommandHandler.Handle(new ReplaceT2000CardCommand(controllerId, removedCard, addedCard, mappedCircuitId));
    }


    /// <summary>
    /// Only forwards the device id and the success flag to the UI callback.
    /// </summary>
    public void ProcessT2000CardUpdateComplete(Guid deviceId, bool success)
    {
        UpdateT2000CardManagementOperationIsProcessing?.Invoke(deviceId, success);
    }
}
