/*
 * Declares the contracts for the receiver's message processors and for two in-memory caches:
 * registration statuses keyed by device id, and Genesis Duo external ids with a confirmed flag.
 */
using System;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Model;

namespace Galvinia.TraceNetCloud.DeviceReceiver.Definitions
{
    public interface IConfigMessageProcessor
    {
        void ProcessMessage(EmbryxMessage message);
    }

    public interface IConfigStatusCache
    {
        bool AddOrUpdate(EmbryxMessage message);
    }

    public interface IConfigStatusMessageProcessor
    {
        void ProcessMessage(EmbryxMessage message);
    }

    public interface IDeviceRegistrationCache
    {
        void AddOrUpdateDeviceRegistration(Guid deviceId, DeviceRegistrationStatus registrationStatus);
        bool TryGetDeviceRegistration(Guid deviceId, out DeviceRegistrationStatus registrationStatus);
        bool TryRemoveDeviceRegistration(Guid deviceId);
        void ForceRefresh();
    }

    public interface IGenesisDuoCache
    {
        /// <summary>
        /// With the default confirmed = false, an added id is provisional until confirmed and can
        /// still be rejected.
        /// </summary>
        bool AddGenesisDuoId(string externalId, bool confirmed = false);
        void ConfirmGenesisDuoId(string externalId);
        void RejectGenesisDuoId(string externalId);
        void DuoDeleted(string externalId);
    }

    public interface IHeartbeatMessageProcessor
    {
        void ProcessMessage(EmbryxMessage message);
    }
}
