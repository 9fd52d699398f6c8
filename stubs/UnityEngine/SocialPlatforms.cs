// Stand-in for UnityEngine.SocialPlatforms: Matchmaker names it in a using-directive; nothing it uses lives in it.
namespace UnityEngine.SocialPlatforms
{
}
