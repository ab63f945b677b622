// Stand-in for Stan's AndroidSocialGate: no share sheet here; StartShareIntent prints what it was given.
using UnityEngine;

public class AndroidSocialGate : MonoBehaviour
{
	public static void StartShareIntent(string caption, string message, string packageNamePattern = "")
	{
		Debug.Log("AndroidSocialGate: share intent not opened (caption \"" + caption + "\", message \"" + message + "\", package \"" + packageNamePattern + "\")");
	}
}
