/*
 * Single asynchronous data refresh entry point.
 */
namespace Galvinia.TraceNetCloud.BlazorUI.Services;

public interface IRefreshingServiceBase
{
    Task RefreshDataAsync();
}
