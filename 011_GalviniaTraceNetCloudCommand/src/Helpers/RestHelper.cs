using Galvinia.Logging.Interface;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using System;
using System.Threading.Tasks;
using System.Timers;
using Timer = System.Timers.Timer;
using RestSharp;

namespace Galvinia.TraceNetCloud.Command.Helpers;

/// <summary>
/// Sent a JSON message on a POST API endpoint.
/// </summary>
internal static class RestHelper
{
    /// <summary>
    /// One-shot timer that ends the thirty-second pause on sending after a failed post.
    /// </summary>
    private static readonly Timer SkipTryingTimer = new();
    private static readonly object Lock = new();
    private static bool _skipTrying;

    /// <summary>
    /// AutoReset is false so the pause ends once per failure; a fresh failure must start the timer
    /// again.
    /// </summary>
    static RestHelper()
    {
        SkipTryingTimer.AutoReset = false;
        SkipTryingTimer.Interval = 30000;
        SkipTryingTimer.Enabled = false;
        // Only clears the flag; the timer stays stopped until the next failure starts it.
        SkipTryingTimer.Elapsed += (_, _) => { _skipTrying = false; };
    }

    /// <summary>
    /// Send a JSON message using a POST method to the API endpoint.
    /// </summary>
    /// <param name="genesisServerAppSettings">Application settings.</param>
    /// <param name="receiverServiceSettings">Service settings.</param>
    /// <param name="logHelper">Log helper.</param>
    /// <param name="resource">Resource path.</param>
    /// <param name="jsonBody">JSON body of the message to send.</param>
    public static async Task SendRestMessageAsync(IAppSettings genesisServerAppSettings,
        IReceiverServiceSettings receiverServiceSettings, ILogHelper logHelper, string resource, object jsonBody)
    {
        //Disabled or in cooldown
        if (_skipTrying || !receiverServiceSettings.SendRestMessages) return;

        // Reached only when sending is enabled and no pause is active.
        await AlwaysSendRestMessageAsync(genesisServerAppSettings.RestUrl, logHelper, resource, jsonBody);
    }

    /// <summary>
    /// Send a JSON message using a POST method to the URL API endpoint.
    /// This will always attempt to post the message event if there was recently a failure.
    /// </summary>
    /// <param name="restUrl">Rest URL or null/empty.</param>
    /// <param name="logHelper">Log helper.</param>
    /// <param name="resource">Resource path.</param>
    /// <param name="jsonBody">JSON body of the message to send.</param>
    public static async Task AlwaysSendRestMessageAsync(string restUrl, ILogHelper logHelper, string resource,
        object jsonBody)
    {
        // Failures are logged rather than thrown, so callers that do not await this task still see
        // no exception.
        try
        {
            //Create RestSharp client.
            var client = new RestClient(restUrl);
            logHelper.LogTrace($"Created client: {client}");

            //Create RestSharp POST request with a resource.
            var request = new RestRequest(resource, Method.Post);
            request.AddJsonBody(jsonBody);
            logHelper.LogTrace($"Created request: {request}");


            //Check the results of the POST message.
            logHelper.LogTrace($"Executing request at {resource} ...");

            var restResponse = await client.ExecuteAsync(request);
            // A non-success status falls through to the same pause as a thrown exception.
            if (restResponse.IsSuccessful)
            {
                logHelper.LogTrace($"Request succeeded without exception.{Environment.NewLine}Response: {restResponse}");
                return;
            }

            logHelper.LogException(
                $"An error calling the endpoint occurred.{Environment.NewLine}*** JSON:{Environment.NewLine}{jsonBody}{Environment.NewLine}*** Response:{Environment.NewLine}{restResponse.ErrorMessage}{Environment.NewLine}",
                restResponse.ErrorException);
        }
        catch (Exception ex)
        {
            logHelper.LogException("An error calling the endpoint occurred", ex);
        }

        //Couldn't send the event/error to web server URL.
        lock (Lock)
        {
            // The lock and the Enabled check keep concurrent failures from restarting the timer,
            // so the pause runs thirty seconds from the first failure, not the last.
            if (!SkipTryingTimer.Enabled)
            {
                //Skip sending anymore messages until thirty seconds have elapsed.
                _skipTrying = true;
                // Even this method starts the pause, which makes SendRestMessageAsync skip; this
                // method itself keeps posting during it.
                SkipTryingTimer.Start();
            }
        }
    }
}
