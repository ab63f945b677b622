// Stand-in for Stan's Android ImmersiveMode: there is no system UI to hide, so EnableImmersiveMode does nothing.
public class ImmersiveMode : SA_Singleton<ImmersiveMode>
{
	public void EnableImmersiveMode()
	{
	}
}
