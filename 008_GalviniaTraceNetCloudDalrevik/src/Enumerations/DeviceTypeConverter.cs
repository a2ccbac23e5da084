/*
 * Maps each Embryx device context to its DeviceType in a single switch expression. Any context
 * that is not listed throws NotSupportedException.
 */
using Galvinia.TraceNetCloud.Dalrevik.Attributes;
using System;
using DalrevikEnums = Galvinia.TraceNetCloud.Dalrevik.EmbryxEnums;

namespace Galvinia.TraceNetCloud.Dalrevik.Enumerations;

public static class DeviceTypeConverter
{
    /// <summary>
    /// Most cases keep the same name, but some are renamed: ECM_Wireless becomes ECM,
    /// VirtualController becomes SteamController, Genesis becomes GenesisPanel, GenesisController
    /// becomes Genesis, HawkController becomes Blueprint and LambdaController becomes Lambda. For
    /// these contexts, the name-based EnumExtensions.ToDeviceType would give a different result or
    /// fail. A new context therefore needs its own case here.
    /// </summary>
    public static DeviceType ToDeviceType(this DalrevikEnums.Contexts deviceContext) => deviceContext switch
    {
        DalrevikEnums.Contexts.DCM => DeviceType.DCM,
        DalrevikEnums.Contexts.TCM18 => DeviceType.TCM18,
        DalrevikEnums.Contexts.TC1818 => DeviceType.TC1818,
        DalrevikEnums.Contexts.TCM2 => DeviceType.TCM2,
        DalrevikEnums.Contexts.ECM_Wireless => DeviceType.ECM,
        DalrevikEnums.Contexts.TC101 => DeviceType.TC101,
        DalrevikEnums.Contexts.TC202 => DeviceType.TC202,
        DalrevikEnums.Contexts.ECM_L => DeviceType.ECM_L,
        DalrevikEnums.Contexts.ECM_CL => DeviceType.ECM_CL,
        DalrevikEnums.Contexts.ECM_CH => DeviceType.ECM_CH,
        DalrevikEnums.Contexts.ECM_C => DeviceType.ECM_C,
        DalrevikEnums.Contexts.TC1818_SR => DeviceType.TC1818_SR,
        DalrevikEnums.Contexts.T2000 => DeviceType.T2000,
        DalrevikEnums.Contexts.HTC => DeviceType.HTC,
        DalrevikEnums.Contexts.HTC3 => DeviceType.HTC3,
        DalrevikEnums.Contexts.NV910 => DeviceType.NV910,
        DalrevikEnums.Contexts.NV920 => DeviceType.NV920,
        DalrevikEnums.Contexts.NGC30_Module => DeviceType.NGC30_Module,
        DalrevikEnums.Contexts.GenesisDuo => DeviceType.GenesisDuo,
        DalrevikEnums.Contexts.Limiter => DeviceType.Limiter,
        DalrevikEnums.Contexts.TS101 => DeviceType.TS101,
        DalrevikEnums.Contexts.TS202 => DeviceType.TS202,
        DalrevikEnums.Contexts.TS366 => DeviceType.TS366,
        DalrevikEnums.Contexts.AS_TS366 => DeviceType.AS_TS366,
        DalrevikEnums.Contexts.TS566 => DeviceType.TS566,
        DalrevikEnums.Contexts.VirtualController => DeviceType.SteamController,
        DalrevikEnums.Contexts.GenesisPanel485 => DeviceType.GenesisPanel485,
        DalrevikEnums.Contexts.DTM => DeviceType.DTM,
        DalrevikEnums.Contexts.Genesis => DeviceType.GenesisPanel,
        DalrevikEnums.Contexts.GenesisController => DeviceType.Genesis,
        DalrevikEnums.Contexts.HawkController => DeviceType.Blueprint,
        DalrevikEnums.Contexts.LambdaController => DeviceType.Lambda,
        _ => throw new NotSupportedException()
    };
}
