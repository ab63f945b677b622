using UnityEngine;

/// <summary>
/// Placed on a tent on the world map, to allow player to travel wourld's outside of the map.
///
/// The gate will only be unlocked if player has finished campaign (Hellheim)
/// </summary>
public class GateToNextRegion : MonoBehaviour 
{
    /// <summary>
    /// Maximum distance in screen pixels between press and release for the gesture to count as a
    /// tap rather than a map drag.
    /// </summary>
    private const float TAP_RADIUS = 5.0f;

    [SerializeField] private string m_messageEnterMap;
    [SerializeField] private string m_worldID;
    [SerializeField] private bool m_isEnabled = true;

    private Vector3 m_tapPosition;

    private void OnMouseDown()
    {
        m_tapPosition = Input.mousePosition;
    }

    private void OnMouseUp()
    {
		// OnMouseUp fires for the collider that was pressed, even if the release happens somewhere
		// else. The distance check decides whether it counts as a tap.
		if ((Vector3.Distance(m_tapPosition, Input.mousePosition)) <= TAP_RADIUS)
		{
			OpenPopup ();
		}
    }

	private void OpenPopup() 
	{
		GameSceneManager gameSceneManager = GameSceneManager.GetInstance();
		// Not opened while another popup, an intervention or a hidden HUD owns the input.
		if (gameSceneManager.IsAnyPopUpActive() || InterventionManager.GetInstance().IsIntereventionActive() || !GameScene_WorldMap.IsHUDShown())
		{
			return;
		}

        // if the gate is enabled
	    if (m_isEnabled)
	    {
	        DisplayGoToNextRegionInfo();
	    }
        // enter is disabled
        else
	    {
	        // Popup_Base is configured through static fields, so these values must be set before
	        // ShowPopup is called.
	        Popup_Base.Title = SGLocalisation.GetLocalisedString("GATE_TO_NEXT_REGION_NEXT_UPDATE_TITLE");
	        Popup_Base.Message = SGLocalisation.GetLocalisedString("GATE_TO_NEXT_REGION_NEXT_UPDATE_MESSAGE");
	        Popup_Base.SingleButton = true;
	        gameSceneManager.ShowPopup("Popup_Simple");
	    }
	}

    private void DisplayGoToNextRegionInfo()
    {
        Popup_Base.Title = SGLocalisation.GetLocalisedString("GATE_TO_NEXT_REGION_ENTER_TITLE");
        Popup_Base.Message = SGLocalisation.GetLocalisedString(m_messageEnterMap);
        Popup_Base.OnClickPositive = GoToNextMap;
        GameSceneManager.GetInstance().ShowPopup("Popup_Simple");
    }

    private void GoToNextMap()
    {
        GameData gameData = GameData.GetInstance();
        GameDataLevel levelData = gameData.LevelData;
        // The world ID must be set before the scene switch, which reads it.
        levelData.SetCurrentWorldID(m_worldID);
        
        GameScene_WorldMap.SetMapInputEnabled(true);

        GameSceneManager.GetInstance().GoToWorldScene();
    }
}
