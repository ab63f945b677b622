/*
 * Extends the world map's enable. The gate starts hidden, the saved camera position is restored
 * once S5DF2A or S5DF2B is unlocked, and the gate appears once S6I1 is unlocked.
 */
using UnityEngine;

public class GameScene_WorldMap_DeadForest : GameScene_WorldMap 
{
	[SerializeField]
	private GameObject m_gate;

    // UI EVENTS //////////////////////////

	public override void OnEnable()
	{
		base.OnEnable();

        m_gate.SetActive(false);

        GameData gameData = GameData.GetInstance();
        if (gameData == null || !gameData.IsGameSaveLoaded())
        {
            return;
        }

        GameDataLevel levelData = gameData.LevelData;
        if (levelData.IsLevelUnlocked("S5DF2A", 1) || levelData.IsLevelUnlocked("S5DF2B", 1))
        {
            Vector3 position = levelData.GetCameraPosition();
            // Only the saved x and z are used; the height stays at the configured camera height.
            position.y = m_cameraPosition.y;

            m_camera.transform.position = position;
        }

        if (levelData.IsLevelUnlocked("S6I1", 1))
        {
            m_gate.SetActive(true);
        }
    }
	
    // EndUI EVENTS ///////////////////////

    ///////////////////////////////////////
    // PRIVATE API
}
