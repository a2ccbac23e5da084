/*
 * Holds an image record tied to a device: id, name, path and thumbnail. Its lifecycle is reported
 * through domain events. Static methods create and delete it, each raising its own event.
 * UpdateIso changes only the name and raises an update event when the name actually differs.
 */
using System;
using Galvinia.TraceNetCloud.Core.Domain;
using Galvinia.TraceNetCloud.Domain.Events.Isos;

namespace Galvinia.TraceNetCloud.Domain.Entities.Configuration.Iso;

public class Iso(long id, Guid deviceId, string isoName, string isoPath, string isoThumbnail) : DomainEntityBase
{
    public long IsoId { get; } = id;

    public Guid DeviceId { get; } = deviceId;

    public string IsoName { get; private set; } = isoName;

    public string IsoPath { get; private set; } = isoPath;

    public string IsoThumbnail { get; private set; } = isoThumbnail;

    public static Iso CreateNew(long id, Guid deviceId, string isoName, string isoPath, string isoThumbnail)
    {
        var iso = new Iso(id, deviceId, isoName, isoPath, isoThumbnail);

        iso.RaiseEvent(new IsoCreatedEvent(iso));

        return iso;
    }

    public void UpdateIso(long isoId, string isoName)
    {
        // The comparison is exact and case-sensitive, so an identical name returns without raising
        // an event.
        if (string.Equals(IsoName, isoName))
        {
            return;
        }

        IsoName = isoName;
        // The event reports the isoId argument, not the entity's own IsoId.
        RaiseEvent(new IsoUpdatedEvent(isoId, isoName));
    }

    public static void DeleteIso(Iso iso)
    {
        // Only raises the deleted event; removing the record is left to whoever handles that
        // event.
        iso.RaiseEvent(new IsoDeletedEvent(iso.IsoId));
    }
}
