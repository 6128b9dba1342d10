/*
 * Native ad formats; CustomTemplate is the only member, fixed at 0.
 */
namespace GoogleMobileAds.Api
{
    public enum NativeAdType
    {
        CustomTemplate = 0
    }
}
