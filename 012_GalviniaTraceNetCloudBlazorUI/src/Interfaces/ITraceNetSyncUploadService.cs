/*
 * Uploads one named file held in a MemoryStream for a device, asynchronously.
 */
namespace Galvinia.TraceNetCloud.BlazorUI.Interfaces;

public interface ITraceNetSyncUploadService
{
    Task UploadTraceNetSyncFileAsync(Guid deviceId, string fileName, MemoryStream memoryStream);
}
