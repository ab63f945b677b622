/// <summary>
/// Sets SGScene's shared global-loaded flag, then runs the base Awake.
/// </summary>
public class GlobalScene : SGScene
{
	public override void Awake()
	{
		SGScene.s_globalLoaded = true;
		base.Awake();
	}
}
