/*
 * Dispatches panel creation by device type. The DeviceType overload of CreatePanel fills in a
 * default name and forwards to one of eight type-specific services. For the plain Panel type it
 * instead calls this class's own three-argument overload, which runs the shared DoCreatePanel path
 * with Panel.CreateNew. Only the NGC40 service receives the settings dictionary, and only the
 * steam service receives the location id. Any exception from the dispatch is written to the
 * console and rethrown.
 */
namespace Galvinia.TraceNetCloud.Domain.Services.Panels
{
    using System;
    using System.Collections.Generic;
    using Galvinia.TraceNetCloud.Core.Exceptions;
    using Galvinia.TraceNetCloud.Domain.Entities.Configuration.Panels;
    using Galvinia.TraceNetCloud.Domain.Services.Panels.Definitions;
    using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
    using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

    public class CreatePanelService : CreatePanelBase, ICreatePanelService
    {
        private readonly ICreateGenesisPanelService _createGenesisPanelService;
        private readonly ICreateGenesisDuoPanelService _createGenesisDuoPanelService;
        private readonly ICreateNVentPanelService _createNVentPanelService;
        private readonly ICreateNGC30PanelService _createNGC30PanelService;
        private readonly ICreateNGC40PanelService _createNGC40PanelService;
        private readonly ICreateAccutronPanelService _createAccutronPanelService;
        private readonly ICreateSteamPanelService _createSteamPanelService;
        private readonly ICreateRtdPodService _createRtdPodService;

        public CreatePanelService
        (
            IPanelBaseDependencies panelBaseDependencies,
            ICreateGenesisPanelService createGenesisPanelService,
            ICreateGenesisDuoPanelService createGenesisDuoPanelService,
            ICreateNVentPanelService createNVentPanelService,
            ICreateNGC30PanelService createNGC30PanelService,
            ICreateNGC40PanelService createNGC40PanelService,
            ICreateAccutronPanelService createAccutronPanelService,
            ICreateSteamPanelService createSteamPanelService,
            ICreateRtdPodService createRtdPodService
        ) : base(panelBaseDependencies)
        {
            _createGenesisPanelService = createGenesisPanelService;
            _createGenesisDuoPanelService = createGenesisDuoPanelService;
            _createNVentPanelService = createNVentPanelService;
            _createNGC30PanelService = createNGC30PanelService;
            _createNGC40PanelService = createNGC40PanelService;
            _createAccutronPanelService = createAccutronPanelService;
            _createSteamPanelService = createSteamPanelService;
            _createRtdPodService = createRtdPodService;
        }

        public PanelBase CreatePanel(Guid panelId, string panelName, Guid bridgeId, DeviceType panelType, Dictionary<DeviceCreationSettings, object> settings, Guid? locationId = null)
        {
            try
            {
                // A null name becomes the enum name, a hyphen and the first four characters of the
                // id's default string form. For example, a GenesisPanel whose id starts 3f2a9c1e
                // gives GenesisPanel-3f2a. An empty string is not null and is kept.
                panelName ??= $"{panelType}-{panelId.ToString()[..4]}";

                // DeviceType.Panel goes to the overload below rather than to a delegated service.
                // For SteamPanel, locationId.Value throws InvalidOperationException when no
                // location was passed. Types not listed throw TraceNetCloudException. Every
                // exception raised here passes through the catch below.
                return panelType switch
                {
                    DeviceType.GenesisPanel => _createGenesisPanelService.CreatePanel(panelId, panelName, bridgeId),
                    DeviceType.GenesisDuoPanel => _createGenesisDuoPanelService.CreatePanel(panelId, panelName, bridgeId),
                    DeviceType.NVentPanel => _createNVentPanelService.CreatePanel(panelId, panelName, bridgeId),
                    DeviceType.AccutronPanel => _createAccutronPanelService.CreatePanel(panelId, panelName, bridgeId),
                    DeviceType.Panel => CreatePanel(panelId, panelName, bridgeId),
                    DeviceType.NGC30Panel => _createNGC30PanelService.CreatePanel(panelId, panelName, bridgeId),
                    DeviceType.NGC40Panel => _createNGC40PanelService.CreatePanel(panelId, panelName, bridgeId, settings),
                    DeviceType.SteamPanel => _createSteamPanelService.CreatePanel(panelId, panelName, locationId.Value, bridgeId),
                    DeviceType.RtdPod => _createRtdPodService.CreatePanel(panelId, panelName, bridgeId),
                    _ => throw new TraceNetCloudException($"Unsupported Panel Type: {panelType}")
                };
            }
            catch (Exception E)
            {
                // The exception goes to standard output, and the bare throw rethrows the same
                // exception object with its original stack trace.
                Console.WriteLine(E);
                throw;
            }
        }

        /// <summary>
        /// Builds a plain Panel through the base path. The as cast yields null instead of throwing
        /// if the result is another PanelBase subtype.
        /// </summary>
        public Panel CreatePanel(Guid panelId, string panelName, Guid bridgeId)
            => DoCreatePanel(panelId, bridgeId, panelName) as Panel;

        #region Overrides of CreatePanelBase

        /// <summary>
        /// Reports DeviceType.Panel because this class itself builds only plain panels through the
        /// base path.
        /// </summary>
        public override DeviceType PanelType => DeviceType.Panel;

        #endregion

        #region Overrides of CreatePanelBase

        /// <summary>
        /// Supplies the entity for DoCreatePanel. Panel.CreateNew takes the name before the bridge
        /// id, the reverse of this method's parameter order.
        /// </summary>
        protected override PanelBase CreateNewPanel(Guid panelId, Guid bridgeId, string panelName)
            => Panel.CreateNew(panelId, panelName, bridgeId);

        #endregion
    }
}
