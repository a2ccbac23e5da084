/*
 * Groups four enumerations: controller contexts tagged with ControllerProperties attributes, port
 * kinds, firmware update states carrying display metadata, and topic parts. The static class only
 * scopes them, so they are referenced as EmbryxEnums.Contexts, EmbryxEnums.PortTypes and so on.
 */
using System;
using Galvinia.TraceNetCloud.Dalrevik.Attributes;

namespace Galvinia.TraceNetCloud.Dalrevik;

public static class EmbryxEnums
{
    public enum Contexts
    {
        /// <summary>
        /// Root and T2000 pass a single argument to ControllerProperties, while every other member
        /// passes two.
        /// </summary>
        [ControllerProperties(true)]
        Root = 0,

        [ControllerProperties(true, true)]
        DCM = 1,

        [ControllerProperties(true, true)]
        DTM = 2,

        [ControllerProperties(true, true)]
        IOM = 3,

        [ControllerProperties(true, true)]
        TCM18 = 4,

        [ControllerProperties(true, true)]
        TC1818 = 5,

        [ControllerProperties(true, true)]
        TCM2 = 6,

        [ControllerProperties(true, true)]
        ECM_Wireless = 7,

        [ControllerProperties(true, true)]
        Genesis = 8,

        [ControllerProperties(true, true)]
        Embryx = 9,

        [ControllerProperties(true, true)]
        TC101 = 11,

        [ControllerProperties(true, true)]
        TC202 = 12,

        [ControllerProperties(true, true)]
        ECM_L = 13,

        [ControllerProperties(true, true)]
        ECM_CL = 14,

        [ControllerProperties(true, true)]
        ECM_CH = 15,

        [ControllerProperties(true, true)]
        ECM_C = 16,

        [ControllerProperties(true, true)]
        TC1818_SR = 17,

        [ControllerProperties(true)]
        T2000 = 18,

        [ControllerProperties(true, true)]
        HTC = 19,

        /// <summary>
        /// Alias with the same value, 19, as HTC. Turning 19 back into a name may give either
        /// member, because .NET does not fix which duplicate name Enum.ToString picks.
        /// </summary>
        [ControllerProperties(true, true)]
        NGC40Panel = HTC,

        [ControllerProperties(true, true)]
        HTC3 = 20,

        [ControllerProperties(true, true)]
        NV910 = 21,

        [ControllerProperties(true, true)]
        NV920 = 22,

        [ControllerProperties(true, true)]
        NGC30_Module = 23,

        [ControllerProperties(true, true)]
        GenesisController = 24,

        [ControllerProperties(true, true)]
        HawkController = 25,

        [ControllerProperties(true, true)]
        LambdaController = 26,

        [ControllerProperties(true, true)]
        GenesisDuo = 0x20,

        /// <summary>
        /// Shares 0x20 = 32 with GenesisDuo, so the two cannot be told apart once stored as a
        /// number.
        /// </summary>
        [ControllerProperties(true, true)]
        GenesisDuoWithLimiter = GenesisDuo,

        [ControllerProperties(true, true)]
        Limiter = 0x30,

        [ControllerProperties(true, true)]
        TS101 = 36,

        /// <summary>
        /// Values are explicit and not contiguous: 10 is unused, and hex and decimal literals are
        /// mixed. TS202 = 0x25 = 37 sits between TS101 = 36 and TS366 = 38, and TS566 = 0x28 = 40.
        /// </summary>
        [ControllerProperties(true, true)]
        TS202 = 0x25,

        [ControllerProperties(true, true)]
        TS366 = 38,

        [ControllerProperties(true, true)]
        AS_TS366 = 39,

        [ControllerProperties(true, true)]
        TS566 = 0x28,

        /// <summary>
        /// References SteamController, declared below, which C# allows inside an enum; both equal
        /// 0x31 = 49.
        /// </summary>
        [ControllerProperties(true, true)]
        VirtualController = SteamController,

        [ControllerProperties(true, true)]
        SteamController = 0x31,

        [ControllerProperties(true, true)]
        GenesisPanel485 = 0x32,

        [ControllerProperties(true, true)]
        SystemStateMonitor = 0x40
    }

    /// <summary>
    /// Implicit values 0 to 5 in declaration order, so inserting a member shifts every later
    /// number.
    /// </summary>
    public enum PortTypes
    {
        Reserved,
        Wirepas,
        Ethernet,
        CAN,
        RS485,
        ECM
    }

    /// <summary>
    /// Implicit values 0 to 5 by position. Each member's EmbryxEnumValueMetadata carries display
    /// text; for example, Error_Failed has the display name "Failed".
    /// </summary>
    public enum FirmwareUpdateStatus
    {
        [EmbryxEnumValueMetadata(displayName: "Pending", description: "The Firmware Update is on its way to the Gateway, but the update itself has not begun.")]
        Pending,

        [EmbryxEnumValueMetadata(displayName: "In Progress", description: "The Firmware Update is currently in progress.")]
        InProgress,

        [EmbryxEnumValueMetadata(displayName: "Complete", description: "The Firmware Update has completed successfully.")]
        Complete,

        [EmbryxEnumValueMetadata(displayName: "Failed", description: "An error occurred during the Firmware update.")]
        Error_Failed,

        [EmbryxEnumValueMetadata(displayName: "Firmware file error", description: "The Firmware file has errors.")]
        Error_File,

        [EmbryxEnumValueMetadata(displayName: "None Pending", description: "No Firmware updates are in progress.")]
        NonePending
    }

    /// <summary>
    /// Implicit values 0 to 3 by declaration order.
    /// </summary>
    public enum TopicProperties
    {
        RoutingToken,
        ObjectGroup,
        ObjectId,
        SubjectType
    }
}
