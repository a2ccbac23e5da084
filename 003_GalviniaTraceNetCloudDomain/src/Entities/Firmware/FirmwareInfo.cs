/*
 * Immutable record of one firmware file, holding an id, the file name, a version string and its
 * MD5 and SHA-1 hashes, all set once through the constructor.
 */
using System;

namespace Galvinia.TraceNetCloud.Domain.Entities.Firmware;

public class FirmwareInfo
{
    public FirmwareInfo(Guid firmwareInfoId, string fileName, string version, string md5Hash, string sha1Hash)
    {
        FirmwareInfoId = firmwareInfoId;
        FileName = fileName;
        Version = version;
        MD5Hash = md5Hash;
        SHA1Hash = sha1Hash;
    }

    public Guid FirmwareInfoId { get; }
    public string FileName { get; }
    public string Version { get; }
    public string MD5Hash { get; }
    public string SHA1Hash { get; }
}
