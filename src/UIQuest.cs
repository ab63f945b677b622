using UnityEngine;

/// <summary>
/// A quest entry: the achievement's title, description and sprite, and a progress bar with a collect
/// button shown once it is completed.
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
	private SGAchievementDefinition	m_definition	= null;
	
	//=====================================================================================
	// Methods
	//=====================================================================================
	public void Populate( SGAchievementDefinition achievementDefinition )
	{
		m_definition = achievementDefinition;
		m_title.text = SGLocalisation.GetLocalisedString(m_definition.GetTitle());
		// Descriptions take the target count as {0} and a time limit as {1}, as on the achievements screen.
		m_description.text = string.Format(SGLocalisation.GetLocalisedString(m_definition.GetDescription()), m_definition.GetCount().ToString("n0"), m_definition.GetTimeLimit());
		m_populated = true;
		UpdateProgress();
	}
	
	public void UpdateProgress()
	{
		// Cannot update something that is not populated
		if(!m_populated) return;

		SGAchievementCounter achievement = SGAchievementsManager.Instance.GetAchievement(m_definition.GetID()) as SGAchievementCounter;
		m_progressBar.value = (float)achievement.GetCurrentCount() / Mathf.Max(1, m_definition.GetCount());
		m_sprite.spriteName = achievement.IsCompleted ? m_definition.GetSpriteUnlockedID() : m_definition.GetSpriteLockedID();
		m_collectButton.SetActive(achievement.IsCompleted);
	}
}
