/*
 * Creates RtdPod entities through the shared CreatePanelBase path. CreatePanel calls
 * DoCreatePanel, which builds the pod with the override below, then validates against the bridge,
 * inserts the pod and collects its events. The result is cast back to RtdPod.
 */
namespace Galvinia.TraceNetCloud.Domain.Services.Panels
{
    using System;
    using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;
    using Galvinia.TraceNetCloud.Domain.Services.Panels.Definitions;
    using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

    public class CreateRtdPodService : CreatePanelBase, ICreateRtdPodService
    {
        public CreateRtdPodService(IPanelBaseDependencies panelBaseDependencies)
            : base(panelBaseDependencies)
        {
        }

        #region Overrides of CreatePanelBase

        public override DeviceType PanelType => DeviceType.RtdPod;

        #endregion

        public RtdPod CreatePanel(Guid panelId, string panelName, Guid bridgeId)
            => DoCreatePanel(panelId, bridgeId, panelName) as RtdPod;

        #region Overrides of CreatePanelBase

        /// <summary>
        /// The name is passed before the bridge id, swapped relative to this method's parameter
        /// order.
        /// </summary>
        protected override PanelBase CreateNewPanel(Guid panelId, Guid bridgeId, string panelName)
            => RtdPod.CreateNew(panelId, panelName, bridgeId);

        #endregion
    }
}
