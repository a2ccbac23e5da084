using ServiceStack;
using System;
using System.IO;

namespace Galvinia.TraceNetCloud.Domain.ValueObjects;

/// <summary>
/// Transient file wrapper that deletes its backing temp file when disposed.
/// </summary>
public class TempFile : IDisposable
{
    /// <summary>
    /// Read-only access to the temp file name.
    /// </summary>
    public string TempFileName { get; } = Path.GetTempFileName();

    /// <summary>
    /// The whole source stream is copied to disk before any read handle is opened.
    /// </summary>
    public TempFile(Stream stream)
    {
        // The write handle is closed by this block first, so the read-only handle opened below can
        // take the file with FileShare.None.
        using (var writeStream = new FileStream(TempFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
        {
            stream.WriteTo(writeStream);
            writeStream.Flush();
        }

        // FileShare.None keeps other processes from opening the temp file while this instance
        // holds it.
        FileStream = new FileStream(TempFileName, FileMode.Open, FileAccess.Read, FileShare.None);
    }

    /// <summary>
    /// Access to the file stream containing the file contents.
    /// </summary>
    public FileStream FileStream { get; }

    public void Dispose()
    {
        if (FileStream != null && FileStream.CanRead)
        {
            FileStream.Close();
        }

        // The file is deleted only after the stream is closed, since an open handle would block
        // the delete.
        FileInfo file = new FileInfo(TempFileName);

        if (file.Exists)
        {
            file.Delete();
        }
    }
}
