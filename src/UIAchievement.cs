/*
 * Fills one achievement row from an SGAchievement and its definition: a localised title, a
 * description formatted by the achievement's type, a progress bar and label for Count
 * achievements, and a locked or unlocked sprite. Populate has to run first, because it caches the
 * achievement and definition and then sets m_populated. UpdateProgress does nothing until then,
 * and afterwards re-reads the same cached objects to refresh the text, progress and sprite. Only
 * Populate decides per type whether the bar is shown; UpdateProgress can hide it on completion but
 * never shows it again.
 */
using UnityEngine;

public class UIAchievement : MonoBehaviour
{
	//=====================================================================================
	// SerializedMembers
	//=====================================================================================
	[SerializeField]
	private UILabel 			m_title 			= null;
	[SerializeField]
	private UILabel				m_description 		= null;
	[SerializeField]
	private UISprite			m_sprite			= null; // Slot
	[SerializeField]
	private UISlider			m_progressBar		= null;
	[SerializeField]
	private UILabel				m_progressLabel		= null;

	private SGAchievement 					m_achievement 			= null;
	private SGAchievementDefinition			m_achievementDefinition = null;
	private bool				m_populated			= false;


	//=====================================================================================
	// Methods
	//=====================================================================================
	public void Populate(SGAchievement achievement)
	{
		m_achievement = achievement;
		// The definition is fetched once here and reused by every later UpdateProgress call.
		m_achievementDefinition = m_achievement.GetDefinition();

		m_title.text = SGLocalisation.GetLocalisedString(m_achievementDefinition.GetTitle());

		if(m_achievementDefinition.GetAchievementType() == SGAchievementDefinition.AchievementType.Task)
		{
			m_description.text = SGLocalisation.GetLocalisedString(m_achievementDefinition.GetDescription());
			m_progressBar.gameObject.SetActive(false);
		}
		else if(m_achievementDefinition.GetAchievementType() == SGAchievementDefinition.AchievementType.Count)
		{
			// Count descriptions take the target count as {0}, formatted with "n0" so it gets
			// group separators and no decimals.
			m_description.text = string.Format(SGLocalisation.GetLocalisedString(m_achievementDefinition.GetDescription()), m_achievementDefinition.GetCount().ToString("n0"));
			// The current count comes only from the SGAchievementCounter type, so a Count
			// achievement is read through this cast.
			SGAchievementCounter achievementCounter = m_achievement as SGAchievementCounter;
			int count = achievementCounter.GetCurrentCount();
			int max = m_achievementDefinition.GetCount();
			// Both operands are cast to float, so a count of 3 out of 10 gives 0.3 rather than
			// integer division's 0.
			float progressBarValue = (float)count/(float)max;

			// The label reads current over target, for example "3/10", with both numbers formatted
			// with "n0".
			m_progressLabel.text = string.Format("{0}/{1}", count.ToString("n0"), max.ToString("n0"));
			m_progressBar.value = progressBarValue;
			m_progressBar.gameObject.SetActive(true);
		}
		else if(m_achievementDefinition.GetAchievementType() == SGAchievementDefinition.AchievementType.Timed)
		{
			// Timed descriptions get the raw count as {0} and the time limit as {1}, without
			// number formatting.
			m_description.text = string.Format(SGLocalisation.GetLocalisedString(m_achievementDefinition.GetDescription()), m_achievementDefinition.GetCount(), m_achievementDefinition.GetTimeLimit());
			m_progressBar.gameObject.SetActive(false);
		}

		// This runs after the type branch, so for a completed Count achievement it hides the bar
		// that the branch has just shown.
		if(m_achievement.IsCompleted)
		{
			m_sprite.spriteName = m_achievementDefinition.GetSpriteUnlockedID();
			m_progressBar.gameObject.SetActive(false);
		}
		else
		{
			m_sprite.spriteName = m_achievementDefinition.GetSpriteLockedID();
		}

		// The flag is set only at the end, so UpdateProgress works only after a full Populate.
		m_populated = true;
	}

	public void UpdateProgress()
	{
		// Cannot update something that is not populated
		if(!m_populated) return;
		
		// The same type branches as Populate, except that the progress bar is never set active
		// here.
		m_title.text = SGLocalisation.GetLocalisedString(m_achievementDefinition.GetTitle());

		if(m_achievementDefinition.GetAchievementType() == SGAchievementDefinition.AchievementType.Task)
		{
			m_description.text = SGLocalisation.GetLocalisedString(m_achievementDefinition.GetDescription());
		}
		else if(m_achievementDefinition.GetAchievementType() == SGAchievementDefinition.AchievementType.Count)
		{
			m_description.text = string.Format(SGLocalisation.GetLocalisedString(m_achievementDefinition.GetDescription()), m_achievementDefinition.GetCount().ToString("n0"));

			SGAchievementCounter achievementCounter = m_achievement as SGAchievementCounter;
			int count = achievementCounter.GetCurrentCount();
			int max = m_achievementDefinition.GetCount();
			float progressBarValue = (float)count/(float)max;
			
			m_progressLabel.text = string.Format("{0}/{1}", count.ToString("n0"), max.ToString("n0"));
			// The slider value is written even while the bar is hidden.
			m_progressBar.value = progressBarValue;
		}
		else if(m_achievementDefinition.GetAchievementType() == SGAchievementDefinition.AchievementType.Timed)
		{
			m_description.text = string.Format(SGLocalisation.GetLocalisedString(m_achievementDefinition.GetDescription()), m_achievementDefinition.GetCount(), m_achievementDefinition.GetTimeLimit());
		}

		if(m_achievement.IsCompleted)
		{
			m_sprite.spriteName = m_achievementDefinition.GetSpriteUnlockedID();
			// Once hidden here on completion, the bar stays hidden, because this method has no
			// path that shows it.
			m_progressBar.gameObject.SetActive(false);
		}
		else
		{
			m_sprite.spriteName = m_achievementDefinition.GetSpriteLockedID();
		}
	}
}
