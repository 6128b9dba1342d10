// Stands in for Unity's Standard Assets image effects: components that hold their settings and draw nothing.
namespace UnityStandardAssets.ImageEffects
{
    public class ColorCorrectionCurves : UnityEngine.MonoBehaviour
    {
        public float saturation = 1f;
    }

    public class MotionBlur : UnityEngine.MonoBehaviour
    {
    }
}
