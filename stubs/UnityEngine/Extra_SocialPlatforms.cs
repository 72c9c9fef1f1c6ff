// Stand-in for the Unity engine: UnityEngine.SocialPlatforms.ILocalUser, the signed-in player of a
// social platform (Google Play Games answers with its own).
namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
	}
}
