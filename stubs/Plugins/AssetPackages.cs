// Stands in for two asset-store packages: the in-game log viewer (Reporter) and the parallax scroller (FreeParallax).
using UnityEngine;

public class Reporter : MonoBehaviour
{
    /// <summary>Draws the log overlay; there is no drawing here.</summary>
    public void OnGUIDraw()
    {
    }
}

public class FreeParallax : MonoBehaviour
{
}

public class FreeParallaxElement
{
}
