// Stand-in for Stan's SPFacebook and its results: there is no Facebook here; no request is ever sent, so no result ever arrives.
using System;
using System.Collections.Generic;

public class SPFacebook : SA_Singleton<SPFacebook>
{
	public static event Action<FB_AppRequestResult> OnAppRequestCompleteAction = delegate { };

	public void AppRequest(string message)
	{
		UnityEngine.Debug.Log("SPFacebook: app request not sent (\"" + message + "\")");
	}
}

public class FB_AppRequestResult
{
	public bool IsSucceeded { get; private set; }
	public string ReuqestId { get; private set; }
	public List<string> Recipients { get; private set; }
}
