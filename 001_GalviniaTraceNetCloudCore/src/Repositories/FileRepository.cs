/*
 * Keeps files in one folder, starting at the firmware location from the app settings.
 * SetIsoFilePath repoints the shared folder field at the ISO location under the application base
 * directory, and that choice holds for every later call on the same instance. Upload checks the
 * name, makes sure the folder exists through CreateFolderIfNotExists and writes the stream with
 * SaveToFile. Download, Delete and GetFirmwareFiles read or remove what is already there.
 * WriteWindowsServicesStatsToFile does not use the folder field and writes a timestamped text file
 * into a path the caller gives.
 */
using Galvinia.Logging.Interface;
using ServiceStack;
using System.Linq;
using System.Text;
using Galvinia.TraceNetCloud.Core.Configuration.Interfaces;
using Galvinia.TraceNetCloud.Core.Exceptions;
using Galvinia.TraceNetCloud.Core.Extensions;
using Galvinia.TraceNetCloud.Core.Interface;
using Galvinia.TraceNetCloud.Core.Utilities;

namespace Galvinia.TraceNetCloud.Core.Repositories;

public class FileRepository : IFileRepository
{
    private readonly ILogHelper _logHelper;
    /// <summary>
    /// Not readonly because SetIsoFilePath replaces it, and each file method combines names with
    /// whatever value it holds at call time.
    /// </summary>
    private string _remoteFolderLocation;
    private readonly IAppSettings _genesisServerAppSettings;

    public FileRepository(IGenesisServerSettingsProvider genesisServerSettingsProvider,
        ILogHelper logHelper)
    {
        _logHelper = logHelper;
        _genesisServerAppSettings = genesisServerSettingsProvider.GetAppSettings();
        _remoteFolderLocation = _genesisServerAppSettings.RemoteFileLocation.FirmwareFileLocation;
    }

    public void SetIsoFilePath()
    {
        _remoteFolderLocation = Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
            _genesisServerAppSettings.RemoteFileLocation.IsoFileLocation);
    }

    /// <summary>
    /// A file that is not there is ignored, so deleting the same name twice does not throw.
    /// </summary>
    public void Delete(string filename)
    {
        var tPath = Path.Combine(_remoteFolderLocation, filename);
        if (File.Exists(tPath))
        {
            File.Delete(tPath);
        }
    }

    /// <summary>
    /// Returns null when the file is missing, so callers must check. The file stream is closed once
    /// its content has been copied into the returned memory stream.
    /// </summary>
    public MemoryStream Download(string filename)
    {
        var tPath = Path.Combine(_remoteFolderLocation, filename);
        if (!File.Exists(tPath))
        {
            return null;
        }

        using (var memoryStream =
               new FileStream(tPath, FileMode.Open, FileAccess.Read))
        {
            return memoryStream.CopyToNewMemoryStream();
        }
    }

    public string Upload(string filename, Stream dataStream)
    {
        if (!filename.IsValidFilename())
        {
            throw new ArgumentException("Invalid file name " + filename, nameof(filename));
        }

        CreateFolderIfNotExists();

        // Path.GetFileName keeps only the last part of the name, so sub/a.bin is saved as a.bin
        // directly in the folder.
        var statics = Path.Combine(_remoteFolderLocation, Path.GetFileName(filename));
        SaveToFile(statics, dataStream);
        return statics;
    }

    public List<FileInfo> GetFirmwareFiles()
    {
        // When the folder is missing, this tries to create it, ignores any failure and returns an
        // empty list. Otherwise only the top-level files are returned, newest creation time first.
        if (!Directory.Exists(_remoteFolderLocation))
        {
            try
            {
                Directory.CreateDirectory(_remoteFolderLocation);
            }
            // ReSharper disable once EmptyGeneralCatchClause
            catch
            {
            }

            return new List<FileInfo>();
        }

        var directoryInfo = new DirectoryInfo(_remoteFolderLocation);
        return directoryInfo.EnumerateFiles().OrderByDescending(f => f.CreationTime).ToList();
    }

    public void WriteWindowsServicesStatsToFile(string json, string path)
    {
        var stringBuilder = new StringBuilder();
        var statsTextWriter = new StringWriter(stringBuilder);

        statsTextWriter.WriteLine(DateTimeOffset.UtcNow);
        statsTextWriter.WriteLine(json);

        // The name comes from the culture-dependent default text of the current UTC time, with
        // slashes, colons and spaces turned into underscores.
        var fileName = "WindowsServicesStats_" + DateTimeOffset.UtcNow.DateTime.ToString()
            .Replace("/", "_")
            .Replace(":", "_")
            .Replace(" ", "_") + ".json";

        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        File.WriteAllText(path + "\\" + fileName, stringBuilder.ToString());
    }

    private void SaveToFile(string targetFilePath, Stream dataStream)
    {
        if (dataStream == null || !dataStream.CanRead || !dataStream.CanSeek)
        {
            throw new ArgumentException("Invalid data stream", nameof(dataStream));
        }

        using (new StreamRewinder(dataStream))
        using (var targetStream = new FileStream(targetFilePath, FileMode.Create, FileAccess.Write, FileShare.None))
        {
            dataStream.CopyTo(targetStream);
            // Flush(true) pushes the data through to disk before Upload hands back the path.
            targetStream.Flush(true);
        }
    }

    private void CreateFolderIfNotExists()
    {
        try
        {
            if (!Directory.Exists(_remoteFolderLocation))
            {
                Directory.CreateDirectory(_remoteFolderLocation);
            }
        }
        catch (Exception ex)
        {
            _logHelper.LogException("Cannot create folder " + _remoteFolderLocation, ex);
            throw new TraceNetCloudException("Cannot create folder " + _remoteFolderLocation, ex);
        }
    }
}
