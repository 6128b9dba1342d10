// Stands in for two asset-store packages: the in-game log viewer (Reporter) and the parallax scroller (FreeParallax).
using UnityEngine;

public class Reporter : MonoBehaviour
{
    internal int draws;

    /// <summary>Draws the log overlay; there is no drawing here, only a count of the calls.</summary>
    public void OnGUIDraw()
    {
        draws++;
    }
}

public class FreeParallax : MonoBehaviour
{
}

public class FreeParallaxElement
{
}
