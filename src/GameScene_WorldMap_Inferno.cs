/*
 * Once a save is loaded and level S6I2 is unlocked for tier 1, the Inferno world map moves its
 * camera to the saved map position.
 */
using UnityEngine;


public class GameScene_WorldMap_Inferno : GameScene_WorldMap
{
	public override void OnEnable()
	{
		base.OnEnable();
		GameData instance = GameData.GetInstance();
		if (instance == null || !instance.IsGameSaveLoaded())
		{
			return;
		}
		GameDataLevel levelData = instance.LevelData;
		if (levelData.IsLevelUnlocked("S6I2", 1))
		{
			Vector3 cameraPosition = levelData.GetCameraPosition();
			// Only x and z come from the saved position; y keeps this scene's own camera height.
			cameraPosition.y = this.m_cameraPosition.y;
			this.m_camera.transform.position = cameraPosition;
		}
	}
}
