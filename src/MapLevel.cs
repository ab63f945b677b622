/*
 * Drives one level marker on the world map. It shows the lock, the earned-stars badge and the fog
 * from saved level progress, and opens the level preview popup when the marker is tapped. A tap
 * only counts if the pointer moved at most TAP_RADIUS pixels between press and release, so camera
 * drags do not open levels. CanEnterLevel gates each tap on save state, camera motion, popups,
 * HUD, tutorial steps and running interventions. m_isPopupDisplayed blocks a second preview until
 * the popup's close callback clears it.
 */
using UnityEngine;

using DarkTonic.MasterAudio;

public class MapLevel : MonoBehaviour
{
    /// <summary>
    /// Maximum pointer travel in pixels between press and release. A 5-pixel drift still opens the
    /// level; a 20-pixel drift does not.
    /// </summary>
    private const float TAP_RADIUS = 8.0f;

    [SerializeField]
    private LevelDef m_levelDef;

    [SerializeField]
    private GameObject[] m_earnedStarsNumber;

    [SerializeField]
    private GameObject m_progressPanel;

    [SerializeField]
    private GameObject m_lock;

    [SerializeField]
    private GameObject m_fowParent;

    [SerializeField]
    private BaseTutorial m_tutorial;
    
    /// <summary>
    /// Set when the preview opens and cleared by its close callback.
    /// </summary>
    private bool m_isPopupDisplayed;
    private CameraMovement m_cameraMovement;
    private Vector3 m_tapPosition;
    private GameScene_WorldMap m_worldMap;

    private void Awake()
    {
    }

    private void OnEnable()
    {
        m_cameraMovement = Camera.main.GetComponent<CameraMovement>();
    }
    
    private void OnMouseDown()
    {
        m_tapPosition = Input.mousePosition;
    }

    private void OnMouseUp()
    {
        if (Vector3.Distance(m_tapPosition, Input.mousePosition) <= TAP_RADIUS)
        {
            if (CanEnterLevel())
            {
                OpenPopup();

                // Finish tutorial if there are any.
                if (m_tutorial != null)
                {
                    m_tutorial.FinishTutorial();
                }
            }
        }
    }

    /// <summary>
    /// Refreshes the visuals from saved progress and does nothing without a level asset or game
    /// data. An unlocked level hides the lock, calls SetFOWActive(false), and shows exactly one
    /// stars badge. A locked level shows the lock and hides the progress panel.
    /// </summary>
    public void UpdateState()
    {
        if (m_levelDef != null)
        {
            GameData gameData = GameData.GetInstance();
            if (gameData == null)
            {
                return;
            }

		    GameDataLevel levelData = gameData.LevelData;
			int levelStars = 0;
			bool isLevelUnlocked = false;
			if( levelData == null ) {
				// Level data is not ready yet; the first level stays unlocked.
				if(m_levelDef.name == "S1F1") {
					isLevelUnlocked = true;
				}
			} else {
				levelStars = levelData.GetLevelTotalEarnedStars(m_levelDef.GetID());
				isLevelUnlocked = levelData.IsLevelUnlocked(m_levelDef.GetID(), 1);
			}

            if (isLevelUnlocked)
            {
                m_lock.SetActive(false);
                if (levelStars > 0)
                {
                    m_progressPanel.SetActive(true);
                }
                else
                {
                    m_progressPanel.SetActive(false);
                }

                SetFOWActive(false);
                for (int index = 0; index < m_earnedStarsNumber.Length; index++)
                {
                    m_earnedStarsNumber[index].SetActive(false);
                }
                // The star count indexes the badge array, so 2 stars shows element 2. The array
                // therefore needs one entry for each possible count, starting at zero.
                m_earnedStarsNumber[levelStars].SetActive(true);
            }
            else
            {
                m_lock.SetActive(true);
                m_progressPanel.SetActive(false);
            }
        }
    }

    public void SetWorldMap(GameScene_WorldMap worldMap)
    {
        m_worldMap = worldMap;
    }

    /// <summary>
    /// The fog object is switched to the opposite of isActive, so passing false turns m_fowParent
    /// on.
    /// </summary>
    public void SetFOWActive(bool isActive)
    {
        if(m_fowParent != null)
        {
            m_fowParent.SetActive(!isActive);
        }
    }

    private bool CanEnterLevel()
    {
        SGSceneManager sceneManager = SGSceneManager.GetInstance();
        TutorialManager tutorialManager = TutorialManager.GetInstance();
        InterventionManager interventionManager = InterventionManager.GetInstance();
        GameData gameData = GameData.GetInstance();
        GameDataLevel gameDataLevel = GameData.GetInstance().LevelData;
        if (!gameData.IsGameSaveLoaded())
        {
            return false;
        }

        if (m_cameraMovement != null && m_cameraMovement.IsMoving())
        {
            return false;
        }

        if (sceneManager.IsAnyPopUpActive())
        {
            return false;
        }

        if (sceneManager.IsMainMenuActive())
        {
            return false;
        }

        if (!GameScene_WorldMap.IsHUDShown())
        {
            return false;
        }

        // Before S1F1 is completed and with tutorials on, entry is only allowed while the first
        // enter-village tutorial step is active. Otherwise, while the second step is active, only
        // S1F1_2 can be entered.
        if(!gameDataLevel.IsLevelCompleted("S1F1") && tutorialManager.IsEnabled)
        {
            if(!tutorialManager.IsTutorialActive("Tutorial_Scene_Forest_EnterVillage1"))
            {
                return false;
            }
        }
        else
        {
            if(m_levelDef.GetID() != "S1F1_2" && tutorialManager.IsEnabled && tutorialManager.IsTutorialActive("Tutorial_Scene_Forest_EnterVillage2"))
            {
                return false;
            }
        }

        if(tutorialManager.IsTutorialActive("Tutorial_UIScreen_World_PressButton_WeaponsShop") || tutorialManager.IsTutorialActive("Tutorial_UIScreen_World_PressButton_SkillsShop"))
        {
            // Levels can't be entered while a shop button is highlighted.
            return false;
        }

        if(interventionManager.IsIntereventionActive())
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Moves the camera first. It then opens the preview, handing it the level asset, unless a
    /// preview is already open or pending, and only if the level is unlocked.
    /// </summary>
    private void OpenPopup()
    {
        if(m_worldMap != null)
        {
            m_worldMap.UpdateCameraPosition();
        }

        GameSceneManager sceneManager = GameSceneManager.GetInstance();
        if(!sceneManager.IsPopUpActive("Popup_LevelPreview") && !m_isPopupDisplayed)
        {
            GameData gameData = GameData.GetInstance();
            GameDataLevel dataLevel = gameData.LevelData;
            if (dataLevel.IsLevelUnlocked(m_levelDef.GetID(), 1))
            {
                MasterAudio.PlaySound("button_click");
                sceneManager.ShowPopup("Popup_LevelPreview", m_levelDef, null, OnPopupClosed);
                m_isPopupDisplayed = true;
            }
        }
    }

    /// <summary>
    /// Close callback for the preview; clearing the flag lets the next tap open it again.
    /// </summary>
    private void OnPopupClosed(SSController ctrl)
    {
        m_isPopupDisplayed = false;
    }
}
