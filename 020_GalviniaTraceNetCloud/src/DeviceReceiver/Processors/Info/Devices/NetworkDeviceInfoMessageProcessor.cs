using Dapper;
using Microsoft.Data.SqlClient;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Command.CommandHandlers.Controllers.Commands;
using Galvinia.TraceNetCloud.Core.Cqrs;
using Galvinia.TraceNetCloud.Core.Database;
using Galvinia.TraceNetCloud.DeviceReceiver.Definitions;
using Galvinia.TraceNetCloud.Dalrevik;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations;
using Galvinia.TraceNetCloud.Dalrevik.Enumerations.Settings;
using Galvinia.TraceNetCloud.Dalrevik.Extensions;
using Galvinia.TraceNetCloud.Dalrevik.Model;
using Galvinia.Util.Interfaces.Processors;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Core.Extensions;

namespace Galvinia.TraceNetCloud.DeviceReceiver.Processors.Info.Devices;

/// <summary>
/// On a DeviceType info from a Duo bridge id, adds a Duo or SoloBackup controller under the active
/// network device whose id is found through ToBonefishId.
/// </summary>
public class NetworkDeviceInfoMessageProcessor : INetworkDeviceInfoMessageProcessor
{
	private readonly ILogHelper _logHelper;
	private readonly IConnectionStringProvider _connectionStringProvider;
	private readonly IIdentityGenerationService _identityGenerationService;
	private readonly ICommandHandler<AddNewControllerCommand> _addNewControllerCommandHandler;
	private readonly IGenesisDuoCache _genesisDuoCache;

	public NetworkDeviceInfoMessageProcessor(
		ILogHelper logHelper,
		IConnectionStringProvider connectionStringProvider,
		IIdentityGenerationService identityGenerationService,
		ICommandHandler<AddNewControllerCommand> addNewControllerCommandHandler,
		IGenesisDuoCache genesisDuoCache)
	{
		_logHelper = logHelper;
		_connectionStringProvider = connectionStringProvider;
		_identityGenerationService = identityGenerationService;
		_addNewControllerCommandHandler = addNewControllerCommandHandler;
		_genesisDuoCache = genesisDuoCache;
	}

	public void ProcessMessage(EmbryxMessage message)
	{
		// The null-conditional also drops a null message.
		if (message?.ObjectGroup != EmbryxObjectGroup.devices)
		{
			// This couldn't be an 'Info' message.
			return;
		}
		
		if (!Enum.TryParse(message.Properties.RemoveChars(new[] { '.', '/' }), true, out EmbryxNetworkDeviceSetting networkDeviceSetting))
		{
			_logHelper.Log($"Received unknown Info, or known Info in an unexpected format: [{message.Properties}]");
			return;
		}
            
		// AddGenesisDuoId must return true for the work to run, which stops the same id being
		// handled twice. Every path after it ends in Confirm or Reject.
		if (networkDeviceSetting == EmbryxNetworkDeviceSetting.ModelCode &&
			EmbryxIdHelper.IsDuoBridgeId(message.ExternalId) &&
			_genesisDuoCache.AddGenesisDuoId(message.ExternalId))
		{
			try
			{
				// Determine if we're aware of the T2000 that manages this Duo

				// The Bonefish we're looking for will have an PortId we'll find by adding zeroes to
				// the current PortId - all the potential upstream IOPbs will have different ContextIds and
				// ThreadIds
				var bonefishExternalId = new EmbryxId(message.ExternalId).ToBonefishId();

				Guid t2000Id;

				// Find the T2000 that manages this Duo.
				using (var connection = new SqlConnection(_connectionStringProvider.DecryptedGenesisServerConnectionString))
				{
					// EndDate IS NULL limits the match to active records. If no row matches,
					// FirstOrDefault gives Guid.Empty.
					const string sqlQuery = @"SELECT DeviceId
                                    FROM dbo.Device device JOIN dbo.NetworkDevice networkdevice ON networkdevice.NetworkDeviceId = device.DeviceId
                                    WHERE ExternalId = @externalid AND EndDate IS NULL";
              
					// Query returns an iterable sequence of Guid, which we can extract the (hopefully only) item from
					t2000Id = connection.Query<Guid>(sqlQuery,
							new
							{
								externalid = bonefishExternalId.ExternalId,
							})
						.FirstOrDefault();
				}

				// If we're not aware of the T2000, don't add the Duo - otherwise, we add it.
				// Since we don't yet have an event queue to throw an error up the chain, if the T2000
				// doesn't exist by the time we get here, we probably don't care. Just need to be aware that
				// we might add a Duo that's not valid...might need to decide to add an error there.

				if (t2000Id == Guid.Empty)
				{
					_genesisDuoCache.RejectGenesisDuoId(message.ExternalId);
					return;
				}
				
				// Add the Duo
				var duoId = _identityGenerationService.GenerateNewGuid();
				// The found device id is passed as both parent ids.
				var command = new AddNewControllerCommand(
					duoId,
					t2000Id,
					t2000Id,
					null, // No MAC or firmware version info at this point
					(DeviceType)(((Convert.ToUInt32(message.Value) & 0x0C) == 0x04 ? DeviceDefinition.T2000SoloBackup : DeviceDefinition.T2000Duo)));
				_addNewControllerCommandHandler.Handle(command);
				_genesisDuoCache.ConfirmGenesisDuoId(message.ExternalId);
			}
			catch (Exception)
			{
				// Any failure, including a non-numeric value in Convert, rejects the id so a later
				// message can try it again.
				_genesisDuoCache.RejectGenesisDuoId(message.ExternalId);
			}
		}
	}
}
