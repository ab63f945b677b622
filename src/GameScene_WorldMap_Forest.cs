/*
 * Extends the world map's enable for this forest. It restores the saved camera once S1F2 is
 * unlocked and shows the swamp gate when S2S1 is unlocked and S1F7A is completed. It then prepares
 * the shop tutorial sequences.
 */
using UnityEngine;

public class GameScene_WorldMap_Forest : GameScene_WorldMap
{
    [SerializeField]
    private GameObject m_gateSwamp;

    // UI EVENTS //////////////////////////

    public override void OnEnable()
    {
        base.OnEnable();

        m_gateSwamp.SetActive(false);

        GameData gameData = GameData.GetInstance();
        if (gameData == null || !gameData.IsGameSaveLoaded())
        {
            return;
        }

        GameDataLevel levelData = gameData.LevelData;
        if (levelData.IsLevelUnlocked("S1F2", 1))
        {
            Vector3 position = levelData.GetCameraPosition();
            // The saved height is replaced by the configured one, so only x and z carry over.
            position.y = m_cameraPosition.y;

            m_camera.transform.position = position;
        }

        if (levelData.IsLevelUnlocked("S2S1", 1) && levelData.IsLevelCompleted("S1F7A"))
        {
            m_gateSwamp.SetActive(true);
        }

        TutorialManager tutorialManager = TutorialManager.GetInstance();

        // Until the first spell is bought, the skills-shop entry sequence is reset on each enable.
        // After that, until the first bow is bought, the weapons-shop entry sequence is reset, or
        // marked completed if the inventory already holds bow_simple.
        if (!tutorialManager.IsTutorialCompleted("tutorial8_forest1_buy_first_spell"))
        {
            TutorialSequence tutorialSequence = tutorialManager.GetTutorialSequence("tutorial5_forest1_enter_skills");
            tutorialSequence.Reset();
        }
        else if (!tutorialManager.IsTutorialCompleted("tutorial12_forest3_buy_first_bow"))
        {
            TutorialSequence tutorialSequence = tutorialManager.GetTutorialSequence("tutorial11_forest3_enter_weapons_shop");

            // IF PLAYER ALREADY HAS THE FIRST WEAPON, SKIP THIS TUTORIAL
            if (!GameData.GetInstance().GetInventory().HasWeapon("bow_simple"))
            {
                tutorialSequence.Reset();
            }
            else
            {
                tutorialManager.SetTutorialCompleted("tutorial11_forest3_enter_weapons_shop");
            }
        }
    }
    // EndUI EVENTS ///////////////////////

    ///////////////////////////////////////
    // PRIVATE API
}
