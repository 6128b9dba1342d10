// Stand-in for the engine's UnityEngine.SocialPlatforms interfaces (scores and user profiles).
namespace UnityEngine.SocialPlatforms
{
    public interface IScore
    {
        long value { get; set; }
    }

    public interface IUserProfile
    {
        string userName { get; }
    }
}
