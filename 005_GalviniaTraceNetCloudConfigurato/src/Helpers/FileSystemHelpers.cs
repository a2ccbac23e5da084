/*
 * Static path and file helpers: an upward folder search, a full-path test, and wildcard file
 * searches where FolderHasAllFiles calls FolderHasFile, which calls GetFileMatches.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Galvinia.TraceNetCloud.Configurator.Helpers;

public static class FileSystemHelpers
{
    public static string GetFolderInPath(string path, string folderName)
    {
        if (path == null || folderName == null)
        {
            return null;
        }

        // Reaching the drive or share root ends the upward walk with null.
        if (Directory.GetDirectoryRoot(path) == path)
        {
            return null;
        }

        // Returns path as soon as its parent path, as given by Path.GetDirectoryName, equals
        // folderName.
        if (Path.GetDirectoryName(path) == folderName)
        {
            return path;
        }

        // Otherwise tries again one level up, e.g. C:\a\b\c, then C:\a\b, then C:\a, then C:\
        // which yields null.
        return GetFolderInPath(Directory.GetParent(path).FullName, folderName);
    }

    /// <summary>
    /// Path.IsPathFullyQualified, which .NET Framework lacks: the path names its root in full (a
    /// drive with its separator or a UNC share; on Unix a leading '/'), so it does not depend on
    /// the current drive or folder.
    /// </summary>
    public static bool IsPathFullyQualified(string path)
    {
        if (Path.DirectorySeparatorChar == '/')
        {
            return path.StartsWith("/");
        }

        bool IsSeparator(char c) => c == '\\' || c == '/';
        // Two leading separators mark a UNC or device path such as \\server\share.
        if (path.Length >= 2 && IsSeparator(path[0]) && IsSeparator(path[1]))
        {
            return true;
        }

        // A drive letter counts only with a separator after it: C:\x is true, while C:x, which is
        // relative to that drive's current folder, is false.
        return path.Length >= 3 && char.IsLetter(path[0]) && path[1] == ':' && IsSeparator(path[2]);
    }

    public static bool FolderHasAllFiles(string folderPath, IEnumerable<string> fileMatchPatterns,
        SearchOption searchOption = SearchOption.AllDirectories)
    {
        // All returns true for an empty pattern list and stops at the first pattern with no match.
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
        return Directory.GetFiles(folderPath, fileMatchPattern, searchOption);
    }
}
