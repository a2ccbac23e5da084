/*
 * Watches the backlog of the broker queues named in configuration. Each run collects queue names
 * from every receiver-service settings object in the configuration and calls the broker's
 * management HTTP API for all queues with Basic authentication. It keeps only the configured
 * queues and records a backed-up alert for each. Ready counts are remembered per queue in this
 * instance between runs, so severity can depend on whether a backlog is shrinking.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.Enumerations.SystemAlerts;
using Galvinia.TraceNetCloud.Core.Extensions;


namespace Galvinia.TraceNetCloud.HealthMonitor.Monitors;

public class BrokerQueueHealthMonitor : HealthMonitorBase
{
    private readonly IGenesisServerSettingsProvider _genesisServerSettingsProvider;
    /// <summary>
    /// Maps queue name to the messages_ready count seen on the previous run; each evaluation reads
    /// it, then overwrites it.
    /// </summary>
    private readonly ConcurrentDictionary<string, int> _queueReadyMessages = new();
    /// <summary>
    /// One client shared by all instances; its default Authorization header is replaced on every
    /// run.
    /// </summary>
    private static readonly HttpClient client = new();

    public class QueueInfo
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("messages_ready")]
        public int MessagesReady { get; set; }
    }

    public BrokerQueueHealthMonitor(
        ILogHelper logHelper,
        IServiceScopeFactory serviceScopeFactory,
        IGenesisServerSettingsProvider genesisServerSettingsProvider)
        : base(logHelper, serviceScopeFactory)
    {
        _genesisServerSettingsProvider = genesisServerSettingsProvider;
    }

    protected override Task RunHealthCheckInternal()
    {
        try
        {

          var queueData =  GetConfiguredQueueData();
          var queueNames = queueData.Select(q => q.QueueName).ToHashSet();
          var appSettings =  _genesisServerSettingsProvider.GetAppSettings();
          var messageBroker = appSettings.MessageBrokerSettings;

          var authToken = Encoding.ASCII.GetBytes($"{messageBroker.UserName.Decrypt()}:{messageBroker.Password.Decrypt()}");
          var protocol = $"http{(messageBroker.UseTls ? "s" : "")}";
          // The management API port is the broker port plus 10000, so broker port 5672 gives
          // 15672.
          var port = 10000 + messageBroker.Port;
          
          client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(authToken));


          GetRabbitMQConnectionsAsync<QueueInfo>($"{protocol}://{messageBroker.HostName}:{port}/api/queues").Result
              .Where(q => queueNames.Contains(q.Name)).ToList()
              .ForEach(EvaluateGatewayConnectionToRabbit);


        }
        catch (Exception e)
        {
            Console.WriteLine(e);
            throw;
        }
        return  Task.CompletedTask;
    }

    /// <summary>
    /// Uses reflection to yield each property of the config object whose type implements
    /// IReceiverServiceSettings and whose value is not null. It runs lazily, when ToHashSet
    /// enumerates it.
    /// </summary>
    private IEnumerable<IReceiverServiceSettings> GetConfiguredQueueData()
    {
        var config = _genesisServerSettingsProvider.GetConfigSettings();

        var properties = config.GetType().GetProperties();

        foreach (var prop in properties)
        {
            if (typeof(IReceiverServiceSettings).IsAssignableFrom(prop.PropertyType))
            {
                var settings = prop.GetValue(config) as IReceiverServiceSettings;
                if (settings != null)
                {
                    
                    yield return settings;
                }
            }
        }

    }

    private void EvaluateGatewayConnectionToRabbit(QueueInfo queueInfo)
    {
        var alertType = $"Queue Backed Up: {queueInfo.Name}";

        // No ready messages clears the alert. A count lower than last run's means the queue is
        // draining and gives Medium; a first sighting or a steady or rising count gives High.
        // Previous 50 and now 30 is Active/Medium; previous 30 and now 50, or no previous, is
        // Active/High.
        if (queueInfo.MessagesReady == 0 )
        {
            RecordAlertResult(alertType, SystemAlertState.Inactive, SystemAlertSeverity.None);
        }
        else if (_queueReadyMessages.TryGetValue(queueInfo.Name, out var existingReadyCount) &&  existingReadyCount > queueInfo.MessagesReady  )
        {
            RecordAlertResult(alertType, SystemAlertState.Active, SystemAlertSeverity.Medium);
        }
        else
        {
            RecordAlertResult(alertType, SystemAlertState.Active, SystemAlertSeverity.High);
        }

        // Stored after the evaluation so the next run compares against this run's count.
        _queueReadyMessages.AddOrUpdate(queueInfo.Name, _ => queueInfo.MessagesReady,
                                                  (_, _) => queueInfo.MessagesReady);
    }

    private void RecordAlertResult(string queueName, SystemAlertState state, SystemAlertSeverity severity)
    {
        // The associated item is "Queue " plus the alert text, for example "Queue Queue Backed Up:
        // orders".
        RecordSystemAlertState("Queue " + queueName, SystemAlertType.BackedUpMessageBroker, state, severity);
    }





    private static Task<List<T>?> GetRabbitMQConnectionsAsync<T>(string uri)
    {
        try
        {

            List<T>? deserializedObject = null;
            // Send the GET request to the API
            HttpResponseMessage? response = client.GetAsync(uri).Result;

            // A non-success status leaves the result null; a successful body is parsed as a JSON
            // array of T.
            if (response.IsSuccessStatusCode)
            {
                // Read and deserialize the response content
                deserializedObject = JsonConvert.DeserializeObject<List<T>>(response.Content.ReadAsStringAsync().Result);
            }


            return Task.FromResult(deserializedObject?.Distinct().ToList());
        }
        catch (Exception e)
        {
            Console.WriteLine(e);
            throw;
        }
    }
}
