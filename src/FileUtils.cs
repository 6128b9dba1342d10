using System;
using System.IO;

/// <summary>
/// Paths of data files shipped beside the game (the build copies src/DBF to DBF/).
/// </summary>
public static class FileUtils
{
    public static string GetAssetPath(string relativePath)
    {
        return Path.Combine(AppContext.BaseDirectory, relativePath);
    }
}
