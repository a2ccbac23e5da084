/*
 * Holds an uploaded firmware file's name, its content stream and whether to publish the file right
 * after upload.
 */
using System.IO;
using Galvinia.TraceNetCloud.Core.Cqrs;

namespace Galvinia.TraceNetCloud.Command.CommandHandlers.Firmware.Commands;

public class UploadFirmwareCommand : ICommand
{
    /// <summary>
    /// Auto-publish defaults to false, and the stream is stored as given without being read here.
    /// </summary>
    public UploadFirmwareCommand(string fileName, Stream data, bool autoPublishFirmware = false)
    {
        Filename = fileName;
        DataStream = data;
        AutoPublishFirmware = autoPublishFirmware;
    }

    public string Filename { get; }

    public Stream DataStream {get;}
    
    public bool AutoPublishFirmware { get; }
}
