/*
 * Declares CreateController with a DeviceType flag and an address. Unlike most of the creation
 * contracts here, it takes no panel id.
 */
using System;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;

namespace Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions
{
    public interface ICreateECMService
    {
        void CreateController(Guid controllerId, Guid networkDeviceId, string controllerName,
            DeviceType controllerTypeFlag, int address);
    }
}
