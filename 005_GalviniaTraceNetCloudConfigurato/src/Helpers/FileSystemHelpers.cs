using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Galvinia.TraceNetCloud.Configurator.Helpers;

public static class FileSystemHelpers
{
    /// <summary>
    /// Walks up from the path until the parent directory name equals folderName; returns null at
    /// the drive root or when either argument is null.
    /// </summary>
    public static string GetFolderInPath(string path, string folderName)
    {
        if (path == null || folderName == null)
        {
            return null;
        }

        if (Directory.GetDirectoryRoot(path) == path)
        {
            return null;
        }

        // Compares the whole parent path string, so folderName has to be a full directory path,
        // not a bare name.
        if (Path.GetDirectoryName(path) == folderName)
        {
            return path;
        }

        return GetFolderInPath(Directory.GetParent(path).FullName, folderName);
    }

    public static bool FolderHasAllFiles(string folderPath, IEnumerable<string> fileMatchPatterns,
        SearchOption searchOption = SearchOption.AllDirectories)
    {
        // An empty pattern list yields true.
        return fileMatchPatterns.All(fileMatchPattern =>
            FolderHasFile(folderPath, fileMatchPattern, searchOption));
    }

    public static bool FolderHasFile(string folderPath, string fileMatchPattern,
        SearchOption searchOption = SearchOption.AllDirectories)
    {
        return GetFileMatches(folderPath, fileMatchPattern, searchOption).Any();
    }

    public static string[] GetFileMatches(string folderPath, string fileMatchPattern,
        SearchOption searchOption = SearchOption.AllDirectories)
    {
        // Searches subfolders by default and throws if the folder does not exist.
        return Directory.GetFiles(folderPath, fileMatchPattern, searchOption);
    }
}
