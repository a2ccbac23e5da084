/*
 * Declares CreateController with an optional panel id and a DeviceCreationSettings-to-object
 * options map. Its signature is identical to the HTC3 creation contract.
 */
using System;
using System.Collections.Generic;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;

namespace Galvinia.TraceNetCloud.Domain.Services.Controllers.Definitions
{
	public interface ICreateHtcService
	{
		/// <summary>
		/// Creates a HTC controller
		/// </summary>
		void CreateController(Guid controllerId, Guid? panelId, Guid networkDeviceId, string controllerName, Dictionary<DeviceCreationSettings, object> creationSettings);
	}
}
