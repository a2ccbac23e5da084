/*
 * Records the start of a firmware update on a controller. It holds the controller's Guid, external
 * id and name, plus two separate version strings, FirmwareVersion and VersionNumber, all stored
 * unchanged as passed.
 */
using System;
using Galvinia.TraceNetCloud.Domain.Events;

namespace Galvinia.TraceNetCloud.Domain.Events.Controllers
{
    public class ControllerFirmwareUpdateStartedEvent : DomainEventBase<ControllerFirmwareUpdateStartedEvent>
    {
        public ControllerFirmwareUpdateStartedEvent(Guid controllerId, string externalId, string name,
            string firmwareVersion, string versionNumber)
        {
            ControllerId = controllerId;
            ExternalId = externalId;
            Name = name;
            FirmwareVersion = firmwareVersion;
            VersionNumber = versionNumber;
        }

        public Guid ControllerId { get; }

        public string ExternalId { get; }

        public string Name { get; }

        public string FirmwareVersion { get; }

        public string VersionNumber { get; }
    }
}
