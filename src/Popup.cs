

public class Popup : SGScene
{
	public override void OnEnable()
	{
		base.OnEnable();
		// World map input stays blocked for as long as any popup is enabled, and OnDisable of the
		// last one turns it back on.
		GameScene_WorldMap.SetMapInputEnabled(false);
	}

	public override void OnDisable()
	{
		base.OnDisable();
		// Only once no other popup is still shown.
		if(FindObjectOfType<Popup>() == null)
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
