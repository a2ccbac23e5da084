/*
 * Sends JSON POST requests through one shared HttpClient. Non-success responses and exceptions,
 * including serialization failures, are logged through the given log helper, so callers never see
 * a failure.
 */
using System.Text;
using Galvinia.Logging.Interface;
using Newtonsoft.Json;

namespace Galvinia.TraceNetCloud.Core.Utilities;

public static class RestUtility
{
    /// <summary>
    /// One client serves every call; with no Timeout set, the HttpClient default of 100 seconds
    /// applies.
    /// </summary>
    private static readonly HttpClient HttpClient = new();

    /// <summary>
    /// POSTs the body as JSON to restUrl/resource. Failures are logged, never thrown.
    /// </summary>
    public static async Task SendRestMessageAsync(string restUrl, ILogHelper logHelper, string resource, object body)
    {
        // Exactly one slash joins the parts: "api/" and "/readings" give "api/readings".
        var url = restUrl.TrimEnd('/') + "/" + resource.TrimStart('/');
        try
        {
            using var content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            using var response = await HttpClient.PostAsync(url, content).ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                logHelper.LogError($"REST call to {url} returned {(int)response.StatusCode} {response.ReasonPhrase}");
            }
        }
        catch (Exception ex)
        {
            logHelper.LogException($"REST call to {url} failed", ex);
        }
    }
}
