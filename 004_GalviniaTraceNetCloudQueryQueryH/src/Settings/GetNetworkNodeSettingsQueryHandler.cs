/*
 * Builds the settings for one network node by sending the query's NodeType to a settings service
 * for that node family. Sites, locations and bridges each go to their own group service, panel
 * types go to the panel service, and controller types go to the controller service. Each service
 * gets the same SQL connection and the whole query. Unknown, HMI, DH3 and IOM nodes get an empty
 * NetworkNodeSettings without touching the database. HTC results are then changed so their NGC40
 * expansion module setting offers CAN bus addresses from an injected options handler, which is
 * queried with the query's ParentId.
 */
namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Settings;

using System;
using System.Collections.Generic;
using System.Linq;
using Core.Cqrs;
using Core.Database;
using Dalrevik.Enumerations.Settings;
using Dalrevik.Helper;
using Dalrevik.Model;
using Galvinia.Logging.Interface;
using Enumerations;
using Panels.Queries;
using Microsoft.Data.SqlClient;
using Models;
using Queries;
using Services;

public class GetNetworkNodeSettingsQueryHandler : IQueryHandler<GetNetworkNodeSettingsQuery, NetworkNodeSettings>
{
    private readonly ILogHelper _logHelper;
    private readonly IConnectionStringProvider _connectionStringProvider;
    /// <summary>
    /// Supplies the option list for the HTC NGC40 expansion module setting; SetHtcOptions is its
    /// only user.
    /// </summary>
    private readonly IQueryHandler<GetNgc40CanbusAddressOptionsQuery, List<SettingOption>> _ngc40CanbusAddressOptionsQueryHandler;

    public GetNetworkNodeSettingsQueryHandler(ILogHelper logHelper, 
        IConnectionStringProvider connectionStringProvider,
        IQueryHandler<GetNgc40CanbusAddressOptionsQuery, List<SettingOption>> ngc40CanbusAddressOptionsQueryHandler)
    {
        _logHelper = logHelper;
        _connectionStringProvider = connectionStringProvider;
        _ngc40CanbusAddressOptionsQueryHandler = ngc40CanbusAddressOptionsQueryHandler;
    }

    public NetworkNodeSettings Handle(GetNetworkNodeSettingsQuery query)
    {
        // One connection is made per Handle call from the decrypted connection string and is
        // disposed when Handle returns, so a service must be done with it by the time its
        // GetSettings call returns. The connection is not opened here.
        using var connection = new SqlConnection(_connectionStringProvider.DecryptedGenesisServerConnectionString);

        // Each listed type maps to one service call or to an empty result. Panel and controller
        // types share a service per family, and that service receives the full query, including
        // its NodeType. Any NodeType value without an arm falls to the discard and throws
        // ArgumentOutOfRangeException, so a new enum member must be added here before it can be
        // queried.
        var settings = query.NodeType switch
        {
            NetworkNodeType.Unknown => new NetworkNodeSettings(),
            
            //  Groups
            NetworkNodeType.Site => SiteNodeSettingsService.GetSettings(connection, query),
            NetworkNodeType.Location => LocationNodeSettingsService.GetSettings(connection, query),
            NetworkNodeType.Bridge => BonefishNodeSettingsService.GetSettings(connection, query),
            
            //  Panels
            NetworkNodeType.Panel => PanelNodeSettingsService.GetSettings(connection, query),
            NetworkNodeType.GenesisPanel => PanelNodeSettingsService.GetSettings(connection, query),
            NetworkNodeType.GenesisDuoPanel => PanelNodeSettingsService.GetSettings(connection, query),
            NetworkNodeType.NVentPanel => PanelNodeSettingsService.GetSettings(connection, query),
            NetworkNodeType.NGC30Panel => PanelNodeSettingsService.GetSettings(connection, query),
            NetworkNodeType.NGC40Panel => PanelNodeSettingsService.GetSettings(connection, query),
            NetworkNodeType.AccutronPanel => PanelNodeSettingsService.GetSettings(connection, query),
            NetworkNodeType.SteamPanel => PanelNodeSettingsService.GetSettings(connection, query),
            NetworkNodeType.RtdPod => PanelNodeSettingsService.GetSettings(connection, query),
            
            //  Embryx
            NetworkNodeType.TCM18 => ControllerNodeSettingsService.GetSettings(connection, query),
            NetworkNodeType.TC1818 => ControllerNodeSettingsService.GetSettings(connection, query),
            NetworkNodeType.TC1818_SR => ControllerNodeSettingsService.GetSettings(connection, query),
            NetworkNodeType.TCM2 => ControllerNodeSettingsService.GetSettings(connection, query),
            NetworkNodeType.TC101 => ControllerNodeSettingsService.GetSettings(connection, query),
            NetworkNodeType.TC202 => ControllerNodeSettingsService.GetSettings(connection, query),
            NetworkNodeType.ECM_C => ControllerNodeSettingsService.GetSettings(connection, query),
            NetworkNodeType.ECM_CL => ControllerNodeSettingsService.GetSettings(connection, query),
            NetworkNodeType.ECM_CH => ControllerNodeSettingsService.GetSettings(connection, query),
            NetworkNodeType.ECM_L => ControllerNodeSettingsService.GetSettings(connection, query),
            NetworkNodeType.DCM => ControllerNodeSettingsService.GetSettings(connection, query),
            NetworkNodeType.GenesisPanel485 => ControllerNodeSettingsService.GetSettings(connection, query),
            NetworkNodeType.T2000 => ControllerNodeSettingsService.GetSettings(connection, query),
            NetworkNodeType.ECM => ControllerNodeSettingsService.GetSettings(connection, query),
            NetworkNodeType.ECM_Wireless => ControllerNodeSettingsService.GetSettings(connection, query),
            NetworkNodeType.NV910 => ControllerNodeSettingsService.GetSettings(connection, query),
            NetworkNodeType.NV920 => ControllerNodeSettingsService.GetSettings(connection, query),
            NetworkNodeType.NGC30_Module => ControllerNodeSettingsService.GetSettings(connection, query),
            NetworkNodeType.HTC => SetHtcOptions(ControllerNodeSettingsService.GetSettings(connection, query), query),
            NetworkNodeType.HTC3 => ControllerNodeSettingsService.GetSettings(connection, query),
            NetworkNodeType.TS101 => ControllerNodeSettingsService.GetSettings(connection, query),
            NetworkNodeType.TS202 => ControllerNodeSettingsService.GetSettings(connection, query),
            NetworkNodeType.TS366 => ControllerNodeSettingsService.GetSettings(connection, query),
            NetworkNodeType.AS_TS366 => ControllerNodeSettingsService.GetSettings(connection, query),
            NetworkNodeType.TS566 => ControllerNodeSettingsService.GetSettings(connection, query),
            NetworkNodeType.HMI => new NetworkNodeSettings(), 
            NetworkNodeType.DH3 => new NetworkNodeSettings(), 
            NetworkNodeType.IOM => new NetworkNodeSettings(), 
            NetworkNodeType.GenesisDuo => ControllerNodeSettingsService.GetSettings(connection, query),
            NetworkNodeType.GenesisDuoWithLimiter => ControllerNodeSettingsService.GetSettings(connection, query),
            NetworkNodeType.Limiter => ControllerNodeSettingsService.GetSettings(connection, query),
            NetworkNodeType.SteamController => ControllerNodeSettingsService.GetSettings(connection, query),
            NetworkNodeType.DTM => ControllerNodeSettingsService.GetSettings(connection, query),
            
            _ => throw new ArgumentOutOfRangeException()
        };
        return settings;
    }
    
    /// <summary>
    /// Changes one entry of the given settings in place and returns the same instance, so the HTC
    /// switch arm can wrap the controller service result directly.
    /// </summary>
    private NetworkNodeSettings SetHtcOptions(NetworkNodeSettings settings, GetNetworkNodeSettingsQuery query)
    {
        // The entry is matched by comparing SettingType with the enum member's name string. No
        // match leaves the settings untouched, and two or more matching entries make
        // SingleOrDefault throw InvalidOperationException.
        var ngc40ExpansionModule = settings.NodeSettings.SingleOrDefault(setting => setting.SettingType == EmbryxControllerSetting.NGC40ExpansionModule.ToString());

        if (ngc40ExpansionModule != null)
        {
            // Replaces any options the controller service put on this entry with the CAN bus
            // address options looked up for the query's ParentId.
            ngc40ExpansionModule.Options = _ngc40CanbusAddressOptionsQueryHandler.Handle(new GetNgc40CanbusAddressOptionsQuery(
                query.ParentId));
            // With no addresses to pick from, the setting is made read-only and the placeholder
            // text explains why, instead of showing an empty option list.
            if (!ngc40ExpansionModule.Options.Any())
            {
                ngc40ExpansionModule.IsReadOnly = true;
                ngc40ExpansionModule.PlaceholderText = "No unassigned Canbus addresses were found";
            }
        }

        return settings;
    }
}
