using System;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Galvinia.TraceNetCloud.Data.EntityFramework.Entities;
using Galvinia.TraceNetCloud.Data.EntityFramework.Repository.Definitions;
using Galvinia.TraceNetCloud.Data.EntityFramework.UnitOfWork.Definitions;
using Galvinia.TraceNetCloud.Domain.Entities.Firmware;
using static Galvinia.TraceNetCloud.Dalrevik.EmbryxEnums;

namespace Galvinia.TraceNetCloud.Data.EntityFramework.Repository;

/// <summary>
/// Works out a device's running firmware version and the progress of its latest firmware update
/// from the update progress rows.
/// </summary>
public class FirmwareInfoRepositoryEF : QueryableRepositoryBase<FirmwareInfoEF>, IFirmwareInfoRepositoryEF
{
	private readonly IEfContextProvider _contextProvider;

	public FirmwareInfoRepositoryEF(IEfContextProvider contextProvider) : base(contextProvider)
	{
		_contextProvider = contextProvider;
	}

	/// <summary>
	/// Returns (null, null) when the device is unknown or has no progress rows. With no
	/// current-version row but an uncompleted update, only the progress half is set.
	/// </summary>
	public (string FirmwareVersion, FirmwareUpdateProgress UpdateProgress) GetDeviceFirmwareInformation(string externalId, bool withCompleteFirmware = false)
	{
		// The lookup compares against the lowered id, so callers may pass any casing; a null id
		// stays null.
		externalId = externalId?.ToLower();
		var context = _contextProvider.CurrentContext;

		//	Remmeber that a device can neiter have a FirmwareRepresentation or FirmwareProgress. It would be perfectly valid for a new device
		//	out of the factory to have no progress and no representation. 
		var device = context.Device.FirstOrDefault(d => d.ExternalId.Equals(externalId));

		if (device == null)
		{
			return (null, null);
		}

		// This query is re-run against the database by each operator below, since it is never
		// materialised.
		var allProgress = context.FirmwareUpdateProgress.Where(f => f.DeviceId.Equals(device.DeviceId)).OrderBy(o => o.UpdateStartedDate);

		if (!allProgress.Any())
		{
			return (null, null);
		}

		// A version counts as completed once any of its rows has a completion date, so later
		// retries of that version drop out of the uncompleted list.
		var completedVersions = allProgress.Where(i => i.UpdateCompletedDate != null).Select(j => j.VersionNumber).ToHashSet();

		// Newest start first, so the first element is the most recently started uncompleted
		// update.
		var uncompletedUpdates = allProgress.Where(k => !completedVersions.Contains(k.VersionNumber)).OrderByDescending(i => i.UpdateStartedDate);

		var currentVersion = allProgress.Where(o => o.UpdateCompletedDate != null).OrderByDescending(o => o.UpdateCompletedDate).FirstOrDefault()?.VersionNumber; // NB: The version currently being run by the DEVICE.

		var currentUpdate = uncompletedUpdates.FirstOrDefault(); //	NB: Represents the ongoing update.

		//	On the other hand, update conflicts can occur where two updates are running at the same time or, in cases of some catastrophic issue, 
		//	the update could be multi-stage, being interrupted by a factory reset, and waking as if it were an entirely new firmware update. This has 
		//  been noted in the GRS panels when the power is lost during a firmware update.

		if (withCompleteFirmware)
		{
			//	If we're just updating the device api version, we use whatever is integrated, independently of whether there was an uncompleted update or not.
			//	We wouldn't want this to reveal the status of an uncompleted update to someone using this for version 1 of the service since there's no mechanism
			//	to get notified about the conclusion of the update. 
			currentUpdate = allProgress.FirstOrDefault(i => i.VersionNumber.Equals(currentVersion) && i.UpdateCompletedDate != null);
		}

		// Captured before the branch so the date of the completed row can be passed on when
		// withCompleteFirmware is set.
		var currentUpdateStartDate = currentUpdate?.UpdateStartedDate;
		
		if (currentUpdate == null)
		{
			return (currentVersion, null);
		}
		else
		{
			// Earliest row for the chosen version, whose start date is used whenever
			// withCompleteFirmware is false or the chosen update has no start date.
			var latestUpdateStep = allProgress.Where(k => k.VersionNumber == currentUpdate.VersionNumber).OrderBy(i => i.UpdateStartedDate).First();

			//	In the code smell above, we were finding the first update step for said version. Even if there's no update in course, there will be an update progress for the current version because the device must
			//	go through a series of modules in order to get start up, even if the firmware file contains no updates.
			//	These firmware updates which are simply restarts of the embedded OS are used to clear errors, restart services and all manner of things like that.

			return (currentVersion, currentUpdate.ToDomainObject(withCompleteFirmware && currentUpdateStartDate.HasValue ? currentUpdateStartDate.Value : latestUpdateStep.UpdateStartedDate));
		}
	}
}
