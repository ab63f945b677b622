using UnityEngine;

/// <summary>
/// A quest entry whose Populate does nothing, so m_populated never becomes true and UpdateProgress
/// always returns early.
/// </summary>
public class UIQuest : MonoBehaviour
{
	//=====================================================================================
	// SerializedMembers
	//=====================================================================================
	[SerializeField]
	private UILabel 			m_title 			= null;
	[SerializeField]
	private UILabel				m_description 		= null;
	[SerializeField]
	private UILabel				m_reward 			= null;
	[SerializeField]
	private UISprite			m_sprite			= null; // Slot
	[SerializeField]
	private GameObject			m_collectButton		= null;
	[SerializeField]
	private UISlider			m_progressBar		= null;

	private bool				m_populated			= false;
	
	//=====================================================================================
	// Methods
	//=====================================================================================
	public void Populate( SGAchievementDefinition achievementDefinition )
	{
	}
	
	public void UpdateProgress()
	{
		// Cannot update something that is not populated
		if(!m_populated) return;
	}
}
