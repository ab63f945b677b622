/*
 * The Swamp world map does the same camera restore as the Inferno map, keyed on level S2S2, and
 * shows the gate only once S4EF1 is unlocked.
 */
using UnityEngine;


public class GameScene_WorldMap_Swamp : GameScene_WorldMap
{
	public override void OnEnable()
	{
		base.OnEnable();
		// The gate is hidden first so it stays hidden when no save is loaded and the method
		// returns early.
		this.m_gate.SetActive(false);
		GameData instance = GameData.GetInstance();
		if (instance == null || !instance.IsGameSaveLoaded())
		{
			return;
		}
		GameDataLevel levelData = instance.LevelData;
		if (levelData.IsLevelUnlocked("S2S2", 1))
		{
			Vector3 cameraPosition = levelData.GetCameraPosition();
			cameraPosition.y = this.m_cameraPosition.y;
			this.m_camera.transform.position = cameraPosition;
		}
		if (levelData.IsLevelUnlocked("S4EF1", 1))
		{
			this.m_gate.SetActive(true);
		}
	}

	[SerializeField]
	private GameObject m_gate;
}
