/*
 * Creates steam panels in two steps. It first creates a virtual bridge under the given bridge id
 * and location, with empty strings for the other two arguments. It then runs the shared
 * DoCreatePanel path, whose override below builds a SteamPanel.
 */
namespace Galvinia.TraceNetCloud.Domain.Services.Panels
{
    using System;
    using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;
    using Galvinia.TraceNetCloud.Domain.Services.NetworkDevices.Definitions;
    using Galvinia.TraceNetCloud.Domain.Services.Panels.Definitions;
    using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

    public class CreateSteamPanelService : CreatePanelBase, ICreateSteamPanelService
    {
        private readonly ICreateNetworkDeviceService _createNetworkDeviceService;

        public CreateSteamPanelService(ICreateNetworkDeviceService createNetworkDeviceService, IPanelBaseDependencies panelBaseDependencies)
            : base(panelBaseDependencies)
        {
            _createNetworkDeviceService = createNetworkDeviceService;
        }

        #region Overrides of CreatePanelBase

        public override DeviceType PanelType => DeviceType.SteamPanel;

        #endregion

        public SteamPanel CreatePanel(Guid panelId, string panelName, Guid bridgeId, Guid? locationId)
        {
            // Order matters because DoCreatePanel runs bridge validation only when the network
            // device repository already finds the bridge id. Creating the virtual bridge first
            // therefore decides whether that check happens.
            _createNetworkDeviceService.CreateVirtualBridge(bridgeId, string.Empty, string.Empty, locationId);
            return DoCreatePanel(panelId, bridgeId, panelName) as SteamPanel;
        }

        #region Overrides of CreatePanelBase

        /// <summary>
        /// SteamPanel.CreateNew takes the bridge id before the name, unlike the Panel and RtdPod
        /// factories.
        /// </summary>
        protected override PanelBase CreateNewPanel(Guid panelId, Guid bridgeId, string panelName)
            => SteamPanel.CreateNew(panelId, bridgeId, panelName);

        #endregion
    }
}
