/*
 * Extends the world map's enable. The gate starts hidden, the saved camera position is restored
 * once S4EF2A or S4EF2B is unlocked, and the gate appears once S5DF1 is unlocked.
 */
using UnityEngine;

public class GameScene_WorldMap_ElvenForest : GameScene_WorldMap 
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
        if (levelData.IsLevelUnlocked("S4EF2A", 1) || levelData.IsLevelUnlocked("S4EF2B", 1))
        {
            Vector3 position = levelData.GetCameraPosition();
            // Runs after the base enable, so it replaces the configured position but keeps its
            // height.
            position.y = m_cameraPosition.y;

            m_camera.transform.position = position;
        }

        if (levelData.IsLevelUnlocked("S5DF1", 1))
        {
            m_gate.SetActive(true);
        }
    }
	
    // EndUI EVENTS ///////////////////////

    ///////////////////////////////////////
    // PRIVATE API
}
