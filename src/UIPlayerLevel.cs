/*
 * Shows the player's level and tweens the experience label and fill bar from one experience value
 * to another.
 */
using UnityEngine;

public class UIPlayerLevel : MonoBehaviour 
{
	//=====================================================================================
	// Serialized Fields.
	//=====================================================================================
	[SerializeField]
	private UILabel m_levelLabel = null;
	[SerializeField]
	private UILabel m_expLabel	 = null;
	[SerializeField]
	private UISprite m_expBar	 = null;

	//=====================================================================================
	// Methods.
	//=====================================================================================
	public void AnimateExperience( int currentLevel, int nextLevelExperience, float currentExperience, float newExperience )
	{
		// The level is written at once; only the experience display is animated.
		m_levelLabel.text = currentLevel.ToString();
		// Counts the experience label and fills the bar from the current to the new amount.
		LeanTween.value(gameObject, currentExperience, newExperience, 0.5f).setIgnoreTimeScale(true).setOnUpdate((float val) =>
		{
			// Runs every tween step for 0.5 seconds, ignoring time scale so it also plays while
			// paused. val is a float, so 100 of 400 gives a fill of 0.25, and the label truncates
			// it, for example 150.6 shows as "150/400".
			m_expLabel.text = string.Format("{0}/{1}", (int)val, nextLevelExperience);
			m_expBar.fillAmount = val / nextLevelExperience;
		});
	}
}
