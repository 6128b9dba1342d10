using System.IO;
using UnityEngine;

public class ApplicationMgr : MonoBehaviour
{
    /// <summary>
    /// Combines the standalone local data path with the given sub path.
    /// </summary>
    /// <returns>true if a local data path is available</returns>
    public static bool TryGetStandaloneLocalDataPath(string subPath, out string outPath)
    {
        string localDataPath = GetStandaloneLocalDataPath();
        // A null or empty base path counts as unavailable, and outPath is then null.
        if (!string.IsNullOrEmpty(localDataPath))
        {
            outPath = Path.Combine(localDataPath, subPath);
            return true;
        }
        outPath = null;
        return false;
    }

    private static string GetStandaloneLocalDataPath()
    {
        // With this return, no local data path is reported.
        return string.Empty;
    }
}
