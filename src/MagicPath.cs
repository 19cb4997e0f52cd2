/*
 * Splits path strings into directory, file name and extension using one compiled regex. The
 * directory runs up to the last slash or backslash. The file name is the shortest run with no
 * separator or dot, and the extension is everything from the next dot on, so "a/b.tar.gz" yields
 * "a/", "b" and ".tar.gz". A string without a separator after its first character does not match.
 */
using System.Text.RegularExpressions;
using UnityEngine;

public static class MagicPath
{
    private const string K_DIRECTORY = "directory";
    private const string K_FILENAME  = "filename";
    private const string K_EXTENSION = "extension";
    
    /// <summary>
    /// A file name may be empty, so "a/.cfg" gives file name "" and extension ".cfg"; with no dot
    /// the extension group is "".
    /// </summary>
    private static readonly Regex PATH_REGEX =
        new Regex($@"^(?<{K_DIRECTORY}>.+(\\|\/))(?<{K_FILENAME}>[^\\\/\.]*?)(?<{K_EXTENSION}>(\.(.+))*)$",
            RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.Singleline);

    
    
    public static PathResult AnalyzePath(string path)
    {
        Match match = PATH_REGEX.Match(path);
        
        if (match.Success)
            return new PathResult(
                folder: match.Groups[K_DIRECTORY].Value, 
                filename: match.Groups[K_FILENAME].Value, 
                extension: match.Groups[K_EXTENSION].Value);
        
        // When the regex does not match, the whole input becomes the file name, and match is false
        // with folder and extension null.
        return new PathResult(filename: path);
    }

    
    
    public static string GetExtenstion(string path)
    {
        Match match = PATH_REGEX.Match(path);
        // Returns null when the regex does not match, and "" for a matched path without a dot.
        return match.Success ? match.Groups[K_EXTENSION].Value : null;
    }
    
    

    public static string GetFolder(string path)
    {
        Match match = PATH_REGEX.Match(path);
        // With no extension, the file name is treated as a last folder, so "a/b" gives "a/b" while
        // "a/b.txt" gives "a/".
        if(match.Success)
            return string.IsNullOrEmpty(match.Groups[K_EXTENSION].Value) ? match.Groups[K_DIRECTORY].Value + match.Groups[K_FILENAME].Value : match.Groups[K_DIRECTORY].Value;
        return null;
    }
    
    

    public static string GetFileName(string path)
    {
        Match match = PATH_REGEX.Match(path);
        return match.Success ? match.Groups[K_FILENAME].Value : null;
    }
    
    

    public struct PathResult
    {
        public string folder;
        public string filename;
        public string extension;

        public bool match;

        public string combinedPath => folder + filename + extension;

        public PathResult(string folder, string filename, string extension)
        {
            // Same rule as GetFolder: with no extension the file name is appended to the folder.
            this.folder = string.IsNullOrEmpty(extension) ? folder + filename : folder;
            this.filename = filename;
            
            this.extension = extension;
            match = true;
        }

        public PathResult(string filename)
        {
            folder = null;
            this.filename = filename;
            extension = null;
            match = false;
        }

        public override string ToString()
        {
            return $"Folder: {folder}\nFilename: {filename}\nExtension: {extension}\nIsPath: {match}";
        }
    }
}
