using UnityEngine;

/// <summary>
/// The player's Google Play Games sign-in, for builds that use it (deploy tag "GooglePlay").
/// </summary>
public class GooglePlayManager : MonoBehaviour
{
	public bool UseGooglePlay
	{
		get { return DeployManager.ValidateTag("GooglePlay"); }
	}

	public bool IsAuthenticated
	{
		get { return UseGooglePlay && PlayGameServices.isSignedIn(); }
	}

	/// <summary>
	/// The signed-in player's name and id: the sign-in plug-in tells none, so they stay empty.
	/// </summary>
	public string PlayerAlias
	{
		get { return string.Empty; }
	}

	public string PlayerId
	{
		get { return string.Empty; }
	}
}
