/*
 * Current-value reading entity, created by copying seven fields from an IOpcReading; ReadingId is
 * left at 0 for the identity column.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Galvinia.TraceNetCloud.OpcServer.Domain.Interfaces;

namespace Galvinia.TraceNetCloud.OpcServer.Data.EF.Entities
{
	public class CurrentReading : BaseReading
	{
		/// <summary>
		/// A null Units on the source overwrites the empty-string default.
		/// </summary>
		public static CurrentReading FromIOpcReading(IOpcReading reading) => new CurrentReading()
					{
						DeviceId = reading.DeviceId,
						ReadingTypeId = reading.ReadingTypeId,
						DeviceIndex = reading.DeviceIndex,
						TagName = reading.TagName,
						Value = reading.Value,
						Units = reading.Units,
						Timestamp = reading.Timestamp,
					};
	}
}
