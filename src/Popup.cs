

public class Popup : SGScene
{
	public override void OnEnable()
	{
		base.OnEnable();
		// World map input stays blocked for as long as any popup is enabled, and OnDisable turns
		// it back on.
		GameScene_WorldMap.SetMapInputEnabled(false);
	}

	public override void OnDisable()
	{
		base.OnDisable();
		GameScene_WorldMap.SetMapInputEnabled(true);
	}

	public override void OnSet(object data)
	{
		base.OnSet(data);
	}

	public override void OnShow()
	{
		base.OnShow();
	}

	public override void OnHide()
	{
		base.OnHide();
	}

	public override void Close()
	{
		GameSceneManager.GetInstance().ClosePopup(null);
	}

	public override void OnKeyBack()
	{
		GameSceneManager.GetInstance().ClosePopup(null);
	}
}
