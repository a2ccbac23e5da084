/*
 * Lists the CAN bus addresses in a panel's slots that no current setting claims as a hardware ID,
 * ordered by slot number, using one Dapper query per call.
 */
using Dapper;
using ServiceStack;
using Microsoft.Data.SqlClient;
using Galvinia.TraceNetCloud.Core;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.Core.Exceptions;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Panels.Views;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Panels.Models;
using Galvinia.TraceNetCloud.Query.QueryHandlers.Panels.Queries;

namespace Galvinia.TraceNetCloud.Query.QueryHandlers.Panels;

public class GetAvailableNgc40CanbusAddressesQueryHandler : IQueryHandler<GetAvailableNgc40CanbusAddressesQuery, List<AvailableCanbusAddress>>
{
	private readonly IConnectionStringProvider _connectionStringProvider;

	/// <summary>
	/// Each current InstalledDevice setting of the panel gives a slot and a value. Characters 3 to
	/// 10 are taken, left-padded with zeros to eight and upper-cased, so 'ab1a2b' becomes
	/// '00001A2B'. An address is dropped when a current HardwareId setting equals the padded form,
	/// or when its hex value, read through varbinary, is 592 or less. 0x1A2B is 6699, so that
	/// address is kept.
	/// </summary>
	private const string AvailableCanbusAddressesSql =
		"""

		SELECT SlotNumber, UPPER(CanbusAddress) AS CanbusAddress
		FROM
			(
				SELECT panelSetting.DeviceIndex AS SlotNumber, RIGHT('00000000' + SUBSTRING(panelSetting.CurrentValue, 3, 8), 8) AS CanbusAddress
				FROM dbo.DeviceSetting panelSetting
				WHERE panelSetting.DeviceId = @panelId AND panelSetting.SettingType = 'InstalledDevice' AND panelSetting.EndDate IS NULL
			) canbusAddresses
			LEFT JOIN dbo.DeviceSetting circuitSetting ON circuitSetting.CurrentValue = canbusAddresses.CanbusAddress AND circuitSetting.SettingType = 'HardwareId' AND circuitSetting.EndDate IS NULL
		WHERE circuitSetting.SettingId IS NULL AND convert(int, convert(varbinary, '0x'+CanbusAddress, 1)) > 592
		ORDER BY SlotNumber

		""";

	public GetAvailableNgc40CanbusAddressesQueryHandler(IConnectionStringProvider connectionStringProvider)
	{
		_connectionStringProvider = connectionStringProvider;
	}
	public List<AvailableCanbusAddress> Handle(GetAvailableNgc40CanbusAddressesQuery query)
	{
		using var connection = new SqlConnection(_connectionStringProvider.DecryptedGenesisServerConnectionString);
		// The query is buffered, so all rows are read before the connection is disposed; no
		// matches give an empty list.
		return connection.Query<AvailableCanbusAddress>(AvailableCanbusAddressesSql, new { panelId = query.PanelId }, buffered: true).ToList();
	}
}
